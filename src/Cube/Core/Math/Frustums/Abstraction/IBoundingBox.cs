using OpenTK.Mathematics;

namespace Cube.Core.Math.Frustums.Abstraction;

/// <summary>
/// A box around a model, placed in model space.
/// </summary>
public interface IBoundingBox
{
    /// <summary>The box's position in model space.</summary>
    Vector3 Position { get; }
}
