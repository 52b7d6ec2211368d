using System;
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles camera functionality for entities
/// </summary>
public sealed class CameraSystem : SystemBase<CameraComponent>
{
    /// <summary>
    ///     The graphics API context for this camera system
    /// </summary>
    private readonly IGraphicsApiContext _context;

    /// <summary>
    ///     The camera uniform buffer for this camera system
    /// </summary>
    private readonly IUniformBuffer _cameraUniformBuffer;

    /// <summary>
    ///     Initializes a new instance of the <see cref="CameraSystem" /> class
    /// </summary>
    public CameraSystem(IGraphicsApiContext context) : base(true, true)
    {
        // The context is kept for the system's lifetime, so a null one fails here rather than on
        // the first render.
        ArgumentNullException.ThrowIfNull(context);
        _context = context;

        // Create the camera uniform buffers
        _cameraUniformBuffer = _context.CreateUniformBuffer("Matrices", new BufferLayout([
            new BufferElement(0, "m_ViewMatrix", BufferDataType.Mat4),
            new BufferElement(1, "m_ProjectionMatrix", BufferDataType.Mat4),
        ]), 0);

        // Add to shader registry for automatic binding
        _context.RegisterUniformBuffer(_cameraUniformBuffer);
    }

    /// <inheritdoc />
    public override void Update(IEntity entity, double deltaTime)
    {
        // Update only refreshes the frustum; uniform upload and the clear colour are handled in
        // Render.
        CameraComponent? camera = entity.GetComponent<CameraComponent>();
        if (camera == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a camera component.", this);
            return;
        }

        // The frustum depends on the transform, so a camera without one keeps its previous
        // frustum.
        TransformComponent? transform = entity.GetComponent<TransformComponent>();
        if (transform == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a transform component.", this);
            return;
        }

        // Update the frustum of the camera
        camera.UpdateFrustum(transform);
    }

    /// <inheritdoc />
    public override void Render(IEntity entity)
    {
        // Both view and projection matrices go to the "Matrices" buffer, whose element names must
        // match those passed to SetUniformData below.
        CameraComponent? camera = entity.GetComponent<CameraComponent>();
        if (camera == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a camera component.", this);
            return;
        }

        // Set the color to clear the screen with before rendering
        _context.SetClearColor(camera.ClearColor);

        // Set active uniform buffer to the camera buffer
        _context.BindUniformBuffer(_cameraUniformBuffer);

        // The buffer is read back from the context after binding, and the matrices are written to
        // whatever it reports as active. If nothing is active, the clear colour is still set but
        // the matrices are not uploaded.
        IUniformBuffer? activeUniformBuffer = _context.GetActiveUniformBuffer();
        if (activeUniformBuffer == null)
        {
            return;
        }

        // Set the camera buffer properties
        activeUniformBuffer.SetUniformData("m_ViewMatrix", camera.ViewMatrix);
        // The names here must match the layout given in the constructor, or the data has no slot
        // to land in.
        activeUniformBuffer.SetUniformData("m_ProjectionMatrix", camera.ProjectionMatrix);
    }
}
