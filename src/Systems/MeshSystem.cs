using System;
using Cube.Core.Driver.Graphics;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Graphics.Models;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles mesh functionality for entities
/// </summary>
public sealed class MeshSystem : SystemBase<MeshComponent>
{
    /// <summary>
    ///     The graphics context for this mesh system
    /// </summary>
    private readonly IGraphicsApiContext _context;

    /// <summary>
    ///     Initializes a new instance of the <see cref="MeshSystem" /> class
    /// </summary>
    public MeshSystem(IGraphicsApiContext context) : base(true, false)
    {
        // Rendering depends on the context, so a null one is rejected at construction.
        ArgumentNullException.ThrowIfNull(context);
        _context = context;
    }

    /// <inheritdoc />
    public override void Render(IEntity entity)
    {
        // A missing mesh component is logged and nothing is drawn.
        MeshComponent? meshComponent = entity.GetComponent<MeshComponent>();
        if (meshComponent == null)
        {
            Log.LogError("RenderEntity: " + entity.Label + " should have a mesh component to render.", this);
            return;
        }

        // The primitive type and index count must be set before DrawElements, which draws from the
        // bound buffer array.
        _context.SetPrimitiveType(meshComponent.PrimitiveType);
        // The cast assumes the mesh also implements IPrimitive, and it throws otherwise.
        _context.BindBufferArray(((IPrimitive)meshComponent.Mesh).BufferArray);
        _context.SetIndexCount(meshComponent.Mesh.IndexCount);
        _context.DrawElements();
    }
}
