/*
 * Uploads the model matrix of each rendered entity into a shared "Model" uniform buffer, which the
 * context registers once at construction. The buffer holds a single matrix, so each Render call
 * overwrites the value left by the previous entity.
 */
using System.Diagnostics.CodeAnalysis;
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

public sealed class TransformSystem : SystemBase<TransformComponent>
{
    private readonly IGraphicsApiContext _context;
    private readonly IUniformBuffer _modelUniformBuffer;

    public TransformSystem(
        [DisallowNull] IGraphicsApiContext context) : base(true, false)
    {
        ArgumentNullException.ThrowIfNull(context);
        this._context = context;
        
        // Layout with one Matrix4 element named m_ModelMatrix at index 0, and a count of one.
        this._modelUniformBuffer = context.CreateUniformBuffer(
            "Model",
            new BufferLayout([
                new BufferElement(0, "m_ModelMatrix", BufferDataType.Matrix4)
            ]), 1);
        
        this._context.RegisterUniformBuffer(this._modelUniformBuffer);
    }

    public override void Render(IEntity entity)
    {
        TransformComponent? transformComponent = entity.GetComponent<TransformComponent>();
        // An entity without a transform logs an error and uploads nothing.
        if (transformComponent is null)
        {
            Log.LogError<TransformSystem>(
                $"UpdateEntity: {entity.Label} should have a transform component.", 
                this);
            return;
        }

        // Binding first makes this buffer the active one that the next call returns.
        this._context.BindUniformBuffer(this._modelUniformBuffer);
        IUniformBuffer? uniformBuffer = _context.GetActiveUniformBuffer();
        uniformBuffer?.SetUniformData("m_ModelMatrix", transformComponent.ModelMatrix);
    }
}
