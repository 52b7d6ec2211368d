// Stand-in for the renderer's graphics driver and window: no GPU or window exists here, so this
// driver only hands out the recording context and a window whose viewport can be resized.
using Cube.Core.Driver.Graphics;
using Cube.Core.Events;
using Cube.Core.Math.Base;
using Cube.Driver.OpenGL.Windows.Events;

namespace Cube.Drivers.StandIn;

/// <summary>A graphics driver with a recording context and a window of the given size.</summary>
public sealed class StandInGraphicsDriver(int width, int height) : IGraphicsDriver
{
    public StandInGraphicsContext Context { get; } = new();
    public StandInWindow Window { get; } = new(width, height);

    IGraphicsApiContext IGraphicsDriver.Context => Context;
    IWindow? IGraphicsDriver.CurrentWindow => Window;
}

/// <summary>A window that is only a viewport; resizing it publishes ViewportResized.</summary>
public sealed class StandInWindow(int width, int height) : IWindow
{
    public Viewport Viewport { get; private set; } = new(width, height);

    public void Resize(int width, int height)
    {
        Viewport = new Viewport(width, height);
        EventBus.Publish(new ViewportResized(Viewport));
    }
}
