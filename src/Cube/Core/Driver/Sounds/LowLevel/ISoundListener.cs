namespace Cube.Core.Driver.Sounds.LowLevel;

/// <summary>The ears of the scene: what emitters are heard from.</summary>
public interface ISoundListener
{
}
