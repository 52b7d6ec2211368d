using OpenTK.Mathematics;

namespace Cube.Core.Math.Base;

/// <summary>
/// The drawable area of a window, in pixels.
/// </summary>
public readonly struct Viewport(int width, int height)
{
    public int Width { get; } = width;
    public int Height { get; } = height;

    /// <summary>Width and height as a vector.</summary>
    public Vector2 Size => new(Width, Height);
}
