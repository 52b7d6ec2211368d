namespace Cube.GameSystems.Game.BaseAssets;

/// <summary>
/// A texture drawn at a size in pixels.
/// </summary>
public sealed class Sprite(Texture2D texture, int width, int height)
{
    public Texture2D Texture { get; } = texture;
    public int Width { get; } = width;
    public int Height { get; } = height;
}
