using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles the sound emitter functionality for entities
/// </summary>
public class SoundEmitterSystem : SystemBase<SoundEmitterComponent>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="SoundEmitterSystem" /> class
    /// </summary>
    public SoundEmitterSystem() : base(false, true)
    {
    }

    /// <inheritdoc />
    public override void Update(IEntity entity, double deltaTime)
    {
        // An emitter component without a sound emitter is skipped.
        SoundEmitterComponent? emitter = entity.GetComponent<SoundEmitterComponent>();
        if (emitter?.SoundEmitter == null)
        {
            return;
        }

        TransformComponent? transform = entity.GetComponent<TransformComponent>();
        if (transform is null)
        {
            return;
        }

        // The camera must carry both a transform and a listener, or the sound state is left
        // unchanged.
        IEntity? cameraEntity = entity.World.GetCamera();
        if (cameraEntity == null)
        {
            return;
        }

        TransformComponent? cameraTransform = cameraEntity.GetComponent<TransformComponent>();
        SoundListenerComponent? cameraListener = cameraEntity.GetComponent<SoundListenerComponent>();

        if (cameraTransform == null || cameraListener == null)
        {
            return;
        }

        // The emitter is given the negated entity position, while the distance below uses the
        // positions as they are.
        emitter.SoundEmitter.Position = -transform.Position;
        float distance = Vector3.Distance(transform.Position, cameraTransform.Position);

        // Auto play the sound if close enough
        if (distance < emitter.MaxPlayDistance && emitter.AutoPlay)
        {
            // When AutoPlay is on, play starts within range even for background sounds.
            emitter.SoundEmitter.Play();
        }

        // If the sound is a background sound, abort
        if (emitter.BackgroundSound)
        {
            // Background sounds are never stopped by distance.
            return;
        }

        // A distance exactly equal to MaxPlayDistance counts as in range and plays.
        if (distance > emitter.MaxPlayDistance)
        {
            emitter.SoundEmitter.Stop();
        }
        else
        {
            emitter.SoundEmitter.Play();
        }
    }
}
