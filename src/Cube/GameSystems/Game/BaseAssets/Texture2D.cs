using Cube.Core.Driver.Graphics.LowLevel.Texture;
using Cube.Core.Math.Base;
using Cube.Graphics.Driver;

namespace Cube.GameSystems.Game.BaseAssets;

/// <summary>
/// A two-dimensional texture of a given size in pixels.
/// </summary>
public sealed class Texture2D(int width, int height)
{
    public int Width { get; } = width;
    public int Height { get; } = height;
    public Size Size => new(Width, Height);

    /// <summary>The texture the graphics driver created.</summary>
    public ITexture Internal { get; } = GraphicsApi.Context.CreateTexture(width, height);
}
