using Cube.Core.Math.Base;
using Cube.GameSystems.Game.BaseAssets;

namespace Cube.GameSystems.Game.Tilemaps;

/// <summary>
/// A texture cut into tiles of one size.
/// </summary>
public sealed class Tileset(Texture2D texture, Size tileSize)
{
    public Texture2D Texture { get; } = texture;
    public Size TileSize { get; } = tileSize;
}
