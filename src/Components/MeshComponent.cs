/*
 * Attaches an optional mesh and the primitive type used to draw it, defaulting to triangles.
 */
using Cube.Framework.Worlds.Entities;
using Cube.Core.Driver.Graphics.Enums;
using Cube.Graphics.Models;

namespace Cube.Framework.Worlds.Components;

public sealed class MeshComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    public IMesh? Mesh { get; set; }
    public PrimitiveType PrimitiveType { get; set; } = PrimitiveType.Triangles;
}
