/*
 * Marks whether the owning entity is culled and how far it may render.
 */
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Components;

public class CullingComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    public bool IsCulled { get; set; } = true;
    public float MaxRenderDistance { get; set; } = 1000f;
}
