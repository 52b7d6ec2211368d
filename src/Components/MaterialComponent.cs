/*
 * Attaches a rendering material to the entity that owns this component.
 */
using Cube.GameSystems.Game.BaseAssets;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Components;

public sealed class MaterialComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    public Material Material { get; set; } = null!;
}
