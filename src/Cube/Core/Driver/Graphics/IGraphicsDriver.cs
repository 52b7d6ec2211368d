namespace Cube.Core.Driver.Graphics;

/// <summary>
/// A graphics back end: the context that draws and the window it draws into.
/// </summary>
public interface IGraphicsDriver
{
    /// <summary>The context every rendering system draws through.</summary>
    IGraphicsApiContext Context { get; }

    /// <summary>The window being drawn into, if one is open.</summary>
    IWindow? CurrentWindow { get; }
}
