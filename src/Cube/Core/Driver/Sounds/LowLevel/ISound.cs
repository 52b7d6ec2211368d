namespace Cube.Core.Driver.Sounds.LowLevel;

/// <summary>A sound loaded by the sound driver.</summary>
public interface ISound
{
}
