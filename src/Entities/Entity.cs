/*
 * A concrete entity that uses all of EntityBase's behavior unchanged.
 */
namespace Cube.Framework.Worlds.Entities;

public sealed class Entity : EntityBase
{
    public Entity(
        IWorld world, 
        string name, 
        IEntity? parent = null) : base(world, name, parent)
    { }
}
