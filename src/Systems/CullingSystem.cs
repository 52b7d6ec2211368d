using System;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles frustum/depth culling
/// </summary>
public class CullingSystem : SystemBase<CullingComponent>
{
    /// <summary>
    ///     The world for this culling system
    /// </summary>
    private readonly World _world;

    /// <summary>
    ///     The camera component for this culling system
    /// </summary>
    private CameraComponent? _cameraComponent;

    /// <summary>
    ///     Initializes a new instance of the <see cref="CullingSystem" /> class
    /// </summary>
    public CullingSystem(World world) : base(false, true)
    {
        // The world is stored but never read.
        ArgumentNullException.ThrowIfNull(world);
        _world = world;
        // With no camera assigned, CheckDistance returns false and InFrustum returns false, except
        // for entities with no transform or with a tilemap.
        _cameraComponent = null;
    }

    /// <inheritdoc />
    public override void Update(IEntity entity, double deltaTime)
    {
        // Update only resets the flag to not culled each frame, and nothing in this system sets it
        // back to true.
        CullingComponent? culling = entity.GetComponent<CullingComponent>();
        if (culling == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a culling component.", this);
            return;
        }

        // Mark the entity as not culled
        culling.IsCulled = false;
    }

    /// <summary>
    ///     Checks the distance of an entity to the camera
    /// </summary>
    private bool CheckDistance(IEntity entity)
    {
        // Missing components or a missing camera count as out of range, so such entities fail the
        // distance check.
        CullingComponent? culling = entity.GetComponent<CullingComponent>();
        if (culling == null)
        {
            return false;
        }

        TransformComponent? transform = entity.GetComponent<TransformComponent>();
        if (transform == null)
        {
            return false;
        }

        TransformComponent? cameraTransform = _cameraComponent?.Owner.GetComponent<TransformComponent>();
        if (cameraTransform == null)
        {
            return false;
        }

        // This is a strict comparison, so an entity exactly at MaxRenderDistance fails the check.
        // For example, with a distance of 10 and a maximum of 10 the result is false.
        float distance = Vector3.Distance(cameraTransform.Position, transform.Position);
        return distance < culling.MaxRenderDistance;
    }

    /// <summary>
    ///     Checks if an entity is in the camera frustum
    /// </summary>
    private bool InFrustum(IEntity entity)
    {
        // Tilemaps and entities without a transform are always treated as visible.
        TransformComponent? entityTransform = entity.GetComponent<TransformComponent>();
        if (entityTransform == null || entity.HasComponent<TilemapComponent>())
        {
            return true;
        }

        // A null camera or any other projection mode falls through to false.
        switch (_cameraComponent?.ProjectionMode)
        {
            case Enums.ProjectionMode.Perspective:
                return _cameraComponent.Frustum.PointInFrustum(entityTransform.Position);
            case Enums.ProjectionMode.Orthographic:
                // The camera position is the viewport origin, as the view is its inverse. The
                // null-forgiving operator throws if the camera owner has no transform.
                Vector3 viewportPosition = _cameraComponent.Owner.GetComponent<TransformComponent>()!.Position;
                Vector2 viewportSize = _cameraComponent.Viewport.Size;
                return IsRectangleVisible(viewportPosition, viewportSize, entityTransform);
        }

        return false;
    }

    /// <summary>
    ///     Checks if a given rectangle is visible within the camera's frustum
    /// </summary>
    private bool IsRectangleVisible(Vector3 viewportPosition, Vector2 viewportSize, TransformComponent transform)
    {
        // The rectangle spans from the position to position plus scale on X and Y; Z is ignored.
        Vector3 scale = transform.Scale;
        (float x, float y, float z) = transform.Position;

        // Get the 4 points of the rectangle
        Vector2 topLeft = new Vector2(x, y);
        // With a position of (2,3) and a scale of (4,5), the corners are (2,3), (6,3), (2,8) and
        // (6,8).
        Vector2 topRight = new Vector2(x + scale.X, y);
        Vector2 bottomLeft = new Vector2(x, y + scale.Y);
        Vector2 bottomRight = new Vector2(x + scale.X, y + scale.Y);

        // If all the points are not in the viewport, don't draw
        return !(IsPointOutside(viewportPosition, viewportSize, topLeft) &&
                 IsPointOutside(viewportPosition, viewportSize, topRight) &&
                 IsPointOutside(viewportPosition, viewportSize, bottomLeft) &&
                 IsPointOutside(viewportPosition, viewportSize, bottomRight));
    }

    /// <summary>
    ///     Checks if a given point is not within the camera's viewport
    /// </summary>
    private static bool IsPointOutside(Vector3 viewportPosition, Vector2 viewportSize, Vector2 point) =>
        point.X < viewportPosition.X || point.X > viewportPosition.X + viewportSize.X ||
        point.Y < viewportPosition.Y || point.Y > viewportPosition.Y + viewportSize.Y;
}
