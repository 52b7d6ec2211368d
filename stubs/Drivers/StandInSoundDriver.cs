// Stand-in for the sound device and its driver: no sound card exists here, so emitters only keep
// their state (playing, position, cued sounds, modes) and listeners only exist.
using Cube.Core.Driver.Sounds.Enum;
using Cube.Core.Driver.Sounds.LowLevel;
using Cube.Sounds.Driver;
using OpenTK.Mathematics;

namespace Cube.Drivers.StandIn;

/// <summary>A sound driver that keeps every emitter and listener it made.</summary>
public sealed class StandInSoundDriver : ISoundDriver
{
    public List<StandInSoundEmitter> Emitters { get; } = [];
    public List<StandInSoundListener> Listeners { get; } = [];

    public ISoundEmitter CreateEmitter()
    {
        StandInSoundEmitter emitter = new();
        Emitters.Add(emitter);
        return emitter;
    }

    public ISoundListener CreateListener()
    {
        StandInSoundListener listener = new();
        Listeners.Add(listener);
        return listener;
    }
}

/// <summary>An emitter that keeps its state.</summary>
public sealed class StandInSoundEmitter : ISoundEmitter
{
    public bool IsPlaying { get; private set; }
    public Vector3 Position { get; set; }
    public CueMode CueMode { get; private set; }
    public PlayMode PlayMode { get; private set; }

    /// <summary>The sounds and sound groups cued, in order.</summary>
    public List<object> Cue { get; } = [];

    public void Play() => IsPlaying = true;
    public void Stop() => IsPlaying = false;
    public void SetCueMode(CueMode cueMode) => CueMode = cueMode;
    public void SetPlayMode(PlayMode playMode) => PlayMode = playMode;
    public void CueSound(ISound sound) => Cue.Add(sound);
    public void CueSound(ISoundGroup soundGroup) => Cue.Add(soundGroup);
}

/// <summary>A listener, which only exists.</summary>
public sealed class StandInSoundListener : ISoundListener;

/// <summary>A loaded sound, which is only its name.</summary>
public sealed class StandInSound(string name) : ISound
{
    public string Name { get; } = name;
}

/// <summary>A group of loaded sounds.</summary>
public sealed class StandInSoundGroup(params StandInSound[] sounds) : ISoundGroup
{
    public StandInSound[] Sounds { get; } = sounds;
}
