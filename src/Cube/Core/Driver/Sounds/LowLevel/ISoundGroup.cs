namespace Cube.Core.Driver.Sounds.LowLevel;

/// <summary>Sounds the driver plays as one cue.</summary>
public interface ISoundGroup
{
}
