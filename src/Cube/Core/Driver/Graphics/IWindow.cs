using Cube.Core.Math.Base;

namespace Cube.Core.Driver.Graphics;

/// <summary>
/// A window that a graphics driver draws into.
/// </summary>
public interface IWindow
{
    /// <summary>The window's drawable area.</summary>
    Viewport Viewport { get; }
}
