using Cube.Core.Driver.Sounds.LowLevel;

namespace Cube.GameSystems.Game.Sounds;

/// <summary>
/// A sound the game plays through emitters.
/// </summary>
public sealed class Sound(ISound @internal)
{
    /// <summary>The sound driver's sound.</summary>
    public ISound Internal { get; } = @internal;
}
