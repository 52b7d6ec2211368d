namespace Cube.GameSystems.Game.Tilemaps;

/// <summary>
/// A grid of tile indices, Tiles[row, column]; a negative index leaves the cell empty.
/// </summary>
public sealed class TilemapLayer(int[,] tiles)
{
    public int[,] Tiles { get; } = tiles;
}
