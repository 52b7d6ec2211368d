using Cube.Core.Driver.Sounds.Enum;
using OpenTK.Mathematics;

namespace Cube.Core.Driver.Sounds.LowLevel;

/// <summary>A source of sound placed in the scene that plays its cued sounds.</summary>
public interface ISoundEmitter
{
    /// <summary>The emitter's position in the scene.</summary>
    Vector3 Position { set; }

    void Play();
    void Stop();
    void SetCueMode(CueMode cueMode);
    void SetPlayMode(PlayMode playMode);

    /// <summary>Adds a sound to the emitter's cue.</summary>
    void CueSound(ISound sound);

    /// <summary>Adds a group of sounds to the emitter's cue.</summary>
    void CueSound(ISoundGroup soundGroup);
}
