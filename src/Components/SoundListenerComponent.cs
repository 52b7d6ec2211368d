/*
 * Creates a driver sound listener when the component is built and keeps it for the component's
 * lifetime; the sound driver must already be initialized.
 */
using Cube.Core.Driver.Sounds.LowLevel;
using Cube.Framework.Worlds.Entities;
using Cube.Sounds.Driver;

namespace Cube.Framework.Worlds.Components;

public sealed class SoundListenerComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    private readonly ISoundListener _soundListener;

    public SoundListenerComponent()
    {
        ISoundDriver? soundDriver = SoundApi.SoundDriver 
                                    ?? throw new InvalidOperationException("Sound driver is not initialized.");
        this._soundListener = soundDriver.CreateListener();
    }
}
