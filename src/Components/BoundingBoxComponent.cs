/*
 * Holds a bounding box volume for the entity that owns this component.
 */
using Cube.Core.Math.Frustums.Abstraction;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Components;

public sealed class BoundingBoxComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    public IBoundingBox BoundingBox { get; set; } = null!;
}
