using Cube.Core.Driver.Graphics;

namespace Cube.Graphics.Driver;

/// <summary>
/// Holds the graphics driver the engine draws through. It must be set before a World is made.
/// </summary>
public static class GraphicsApi
{
    public static IGraphicsDriver? GraphicsDriver { get; private set; }

    /// <summary>The driver's context, which assets create their GPU objects with.</summary>
    internal static IGraphicsApiContext Context => GraphicsDriver?.Context
        ?? throw new InvalidOperationException("Graphics driver is not set please set by calling GraphicsApi.SetDriver()");

    public static void SetDriver(IGraphicsDriver graphicsDriver) => GraphicsDriver = graphicsDriver;
}
