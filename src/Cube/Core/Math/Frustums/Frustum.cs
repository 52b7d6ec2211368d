using OpenTK.Mathematics;

namespace Cube.Core.Math.Frustums;

/// <summary>
/// The six planes of a view volume, extracted from a view-projection matrix.
/// </summary>
public sealed class Frustum
{
    // Each plane is (a, b, c, d): a point p is on the inner side when a*x + b*y + c*z + d >= 0.
    private readonly Vector4[] _planes = new Vector4[6];

    /// <summary>
    /// Extracts the left, right, bottom, top, near and far planes. With row vectors a clip
    /// coordinate is a dot product with a column, so each plane is the w column plus or minus one
    /// of the x, y and z columns.
    /// </summary>
    public void CalculatePlanes(Matrix4 viewProjection)
    {
        Vector4 w = viewProjection.Column3;
        _planes[0] = w + viewProjection.Column0;
        _planes[1] = w - viewProjection.Column0;
        _planes[2] = w + viewProjection.Column1;
        _planes[3] = w - viewProjection.Column1;
        _planes[4] = w + viewProjection.Column2;
        _planes[5] = w - viewProjection.Column2;
    }

    /// <summary>Whether the point lies inside all six planes.</summary>
    public bool PointInFrustum(Vector3 point) =>
        _planes.All(plane => plane.X * point.X + plane.Y * point.Y + plane.Z * point.Z + plane.W >= 0);
}
