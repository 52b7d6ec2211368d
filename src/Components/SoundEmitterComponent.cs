/*
 * Wraps a driver sound emitter for an entity. The emitter is created at construction, so a sound
 * driver must already exist. CueMode and PlayMode are write-only and pass straight through to the
 * emitter. Initialize stops any playback and restarts it only when AutoPlay is set.
 */
using Cube.Core.Driver.Sounds.Enum;
using Cube.Core.Driver.Sounds.LowLevel;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.Sounds;
using Cube.Sounds.Driver;

namespace Cube.Framework.Worlds.Components;

public sealed class SoundEmitterComponent : IInitializableComponent
{
    public IEntity Owner { get; set; } = null!;
    
    public bool AutoPlay { get; set; } = false;
    public bool BackgroundSound { get; set; } = false;
    public float MaxPlayDistance { get; set; } = 30.0f;
    public CueMode CueMode { set { this.SoundEmitter?.SetCueMode(value); } }
    public PlayMode PlayMode { set { this.SoundEmitter?.SetPlayMode(value); } }
    public readonly ISoundEmitter? SoundEmitter;

    public SoundEmitterComponent()
    {
        ISoundDriver? soundDriver = SoundApi.SoundDriver 
                                    ?? throw new InvalidOperationException("Sound driver is not initialized.");
        this.SoundEmitter = soundDriver.CreateEmitter();
    }
    
    public void Initialize()
    {
        this.SoundEmitter?.Stop();
        if (this.AutoPlay) { this.SoundEmitter?.Play(); }
    }

    public void AddSound(Sound sound)
    {
        // Queues the sound's internal driver handle on the emitter.
        this.SoundEmitter?.CueSound(sound.Internal);
    }

    public void AddSound(ISoundGroup soundGroup)
    {
        this.SoundEmitter?.CueSound(soundGroup);
    }
}
