namespace Cube.Framework.Worlds.Enums;

/// <summary>Specifies the projection type for
/// rendering the scene from a camera's perspective.</summary>
public enum ProjectionMode
{
    /// <summary>Perspective projection simulates the natural human vision,
    /// perspective projection creates objects that appear smaller as they
    /// move away from the camera, giving a sense of depth.
    /// This mode is ideal for 3D games, simulations, and virtual environments
    /// where you want realistic depth perception and distance scaling.</summary>
    Perspective,

    /// <summary>Orthographic projection maintains the size and the parallelism of objects regardless
    /// they are closer to the camera or far away. Good for 2D games and
    /// technical drawings (CAD). In short: Size doesn't change less the object is moved.</summary>
    Orthographic
}
