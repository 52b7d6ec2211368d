namespace Cube.GameSystems.Game.Tilemaps;

/// <summary>
/// Layers of tiles drawn from tilesets.
/// </summary>
public sealed class Tilemap
{
    public List<Tileset> Tilesets { get; } = [];

    /// <summary>The layers, drawn in order.</summary>
    public List<TilemapLayer> Layers { get; } = [];
}
