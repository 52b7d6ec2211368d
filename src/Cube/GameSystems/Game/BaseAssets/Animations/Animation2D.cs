namespace Cube.GameSystems.Game.BaseAssets.Animations;

/// <summary>
/// Plays sequences of tiles from a sprite sheet whose frames are all one size.
/// </summary>
public sealed class Animation2D(int frameWidth, int frameHeight)
{
    public int FrameWidth { get; } = frameWidth;
    public int FrameHeight { get; } = frameHeight;

    /// <summary>The sequence playing, or null until one is played.</summary>
    public Animation2DSequence? Current { get; private set; }

    /// <summary>Starts the sequence from its first tile.</summary>
    public void Play(Animation2DSequence sequence)
    {
        sequence.Restart();
        Current = sequence;
    }

    /// <summary>Moves the sequence on to its next tile once a frame's time has passed.</summary>
    public void Update(double millisecs) => Current?.Update(millisecs);
}
