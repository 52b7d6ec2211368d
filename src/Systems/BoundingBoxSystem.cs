using Cube.Core.Driver.Graphics;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles the bounding box functionality for entities
/// </summary>
public class BoundingBoxSystem : SystemBase<BoundingBoxComponent>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BoundingBoxSystem" /> class
    /// </summary>
    public BoundingBoxSystem() : base(false, true)
    {
    }

    /// <inheritdoc />
    public override void Update(IEntity entity, double deltaTime)
    {
        // Entities lacking either a transform or a bounding box are skipped without logging,
        // unlike the camera and mesh systems.
        TransformComponent? transform = entity.GetComponent<TransformComponent>();
        BoundingBoxComponent? bbox = entity.GetComponent<BoundingBoxComponent>();

        if (transform == null || bbox == null)
        {
            return;
        }

        // The box position is carried from model space into world space through the transform's
        // model matrix.
        Vector3 position = Vector3.TransformPosition(bbox.BoundingBox.Position, transform.ModelMatrix);
    }
}
