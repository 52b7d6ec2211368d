using System.Collections.Generic;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     Represents a collection of entities
/// </summary>
public class EntityList : List<IEntity>
{
    /// <summary>
    ///     Attempts to add an entity to the list
    /// </summary>
    /// <param name="entity">The entity to add</param>
    public bool TryAdd(IEntity entity)
    {
        // Duplicates are rejected by reference or Equals, and Contains makes each add a linear
        // scan.
        if (Contains(entity))
        {
            return false;
        }

        // Insertion order is kept, and the result is false only when the entity was already
        // present.
        Add(entity);
        return true;
    }
}
