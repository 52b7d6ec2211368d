namespace Cube.GameSystems.Game.BaseAssets.Animations;

/// <summary>
/// Tiles of a sprite sheet shown one after another, each for the same time, then again from the first.
/// </summary>
public sealed class Animation2DSequence(int[] tileIndices, double frameMilliseconds)
{
    private int _frame;
    private double? _frameStart;

    /// <summary>The sheet's tile shown now, counted along rows from the top left.</summary>
    public int CurrentTileIndex => tileIndices[_frame];

    internal void Restart()
    {
        _frame = 0;
        _frameStart = null;
    }

    internal void Update(double millisecs)
    {
        _frameStart ??= millisecs;
        if (millisecs - _frameStart < frameMilliseconds) { return; }

        _frame = (_frame + 1) % tileIndices.Length;
        _frameStart = millisecs;
    }
}
