namespace Cube.Core.Math.Base;

/// <summary>
/// A width and height in whole pixels.
/// </summary>
public readonly struct Size(int width, int height)
{
    public int Width { get; } = width;
    public int Height { get; } = height;
}
