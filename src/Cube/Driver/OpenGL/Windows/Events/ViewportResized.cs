using Cube.Core.Math.Base;

namespace Cube.Driver.OpenGL.Windows.Events;

/// <summary>
/// Published through the EventBus when a window is resized.
/// </summary>
public sealed class ViewportResized(Viewport data)
{
    /// <summary>The window's new viewport.</summary>
    public Viewport Data { get; } = data;
}
