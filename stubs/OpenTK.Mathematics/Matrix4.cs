// Stand-in replacement of OpenTK.Mathematics's Matrix4 written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
using System.Numerics;

namespace OpenTK.Mathematics;

/// <summary>
/// A 4x4 single-precision matrix using row vectors (v * M), left-to-right composition and
/// translation in row 3; stored as a System.Numerics.Matrix4x4, which shares that layout.
/// </summary>
public struct Matrix4
{
    private Matrix4x4 m;

    public static readonly Matrix4 Identity = new Matrix4(Matrix4x4.Identity);

    private Matrix4(Matrix4x4 value)
    {
        m = value;
    }

    /// <summary>Column 0: (M11, M21, M31, M41).</summary>
    public readonly Vector4 Column0
    {
        get { return Col(m.M11, m.M21, m.M31, m.M41); }
    }

    /// <summary>Column 1: (M12, M22, M32, M42).</summary>
    public readonly Vector4 Column1
    {
        get { return Col(m.M12, m.M22, m.M32, m.M42); }
    }

    /// <summary>Column 2: (M13, M23, M33, M43).</summary>
    public readonly Vector4 Column2
    {
        get { return Col(m.M13, m.M23, m.M33, m.M43); }
    }

    /// <summary>Column 3: (M14, M24, M34, M44).</summary>
    public readonly Vector4 Column3
    {
        get { return Col(m.M14, m.M24, m.M34, m.M44); }
    }

    internal readonly Matrix4x4 ToNumerics()
    {
        return m;
    }

    private static Vector4 Col(float a, float b, float c, float d)
    {
        Vector4 v;
        v.X = a;
        v.Y = b;
        v.Z = c;
        v.W = d;
        return v;
    }

    /// <summary>Translation matrix (translation in row 3).</summary>
    public static Matrix4 CreateTranslation(Vector3 vector)
    {
        return new Matrix4(Matrix4x4.CreateTranslation(vector.X, vector.Y, vector.Z));
    }

    /// <summary>Scale matrix.</summary>
    public static Matrix4 CreateScale(Vector3 scale)
    {
        return new Matrix4(Matrix4x4.CreateScale(scale.X, scale.Y, scale.Z));
    }

    /// <summary>Rotation matrix matching Vector3.Transform(v, q).</summary>
    public static Matrix4 CreateFromQuaternion(Quaternion q)
    {
        return new Matrix4(Matrix4x4.CreateFromQuaternion(
            new System.Numerics.Quaternion(q.X, q.Y, q.Z, q.W)));
    }

    /// <summary>OpenGL-style perspective projection (clip depth -1..1), row-vector layout.</summary>
    public static Matrix4 CreatePerspectiveFieldOfView(float fovy, float aspect, float depthNear, float depthFar)
    {
        float f = 1f / MathF.Tan(fovy * 0.5f);
        float range = depthFar - depthNear;
        Matrix4x4 r = default;
        r.M11 = f / aspect;
        r.M22 = f;
        r.M33 = -(depthFar + depthNear) / range;
        r.M34 = -1f;
        r.M43 = -2f * depthFar * depthNear / range;
        r.M44 = 0f;
        return new Matrix4(r);
    }

    /// <summary>OpenGL-style off-center orthographic projection (clip depth -1..1), row-vector layout.</summary>
    public static Matrix4 CreateOrthographicOffCenter(float left, float right, float bottom, float top, float depthNear, float depthFar)
    {
        Matrix4x4 r = default;
        r.M11 = 2f / (right - left);
        r.M22 = 2f / (top - bottom);
        r.M33 = -2f / (depthFar - depthNear);
        r.M41 = -(right + left) / (right - left);
        r.M42 = -(top + bottom) / (top - bottom);
        r.M43 = -(depthFar + depthNear) / (depthFar - depthNear);
        r.M44 = 1f;
        return new Matrix4(r);
    }

    /// <summary>Inverse of a matrix; throws InvalidOperationException if it is singular.</summary>
    public static Matrix4 Invert(Matrix4 mat)
    {
        if (!Matrix4x4.Invert(mat.m, out Matrix4x4 inverse))
        {
            throw new InvalidOperationException("Matrix is singular and cannot be inverted.");
        }

        return new Matrix4(inverse);
    }

    /// <summary>Inverse of this matrix; throws InvalidOperationException if it is singular.</summary>
    public readonly Matrix4 Inverted()
    {
        return Invert(this);
    }

    /// <summary>Translation part (row 3 xyz).</summary>
    public readonly Vector3 ExtractTranslation()
    {
        return new Vector3(m.M41, m.M42, m.M43);
    }

    /// <summary>Scale part (lengths of rows 0, 1, 2 xyz).</summary>
    public readonly Vector3 ExtractScale()
    {
        return new Vector3(
            MathF.Sqrt((m.M11 * m.M11) + (m.M12 * m.M12) + (m.M13 * m.M13)),
            MathF.Sqrt((m.M21 * m.M21) + (m.M22 * m.M22) + (m.M23 * m.M23)),
            MathF.Sqrt((m.M31 * m.M31) + (m.M32 * m.M32) + (m.M33 * m.M33)));
    }

    /// <summary>Rotation part: rows 0..2 normalized to remove scale, converted to a normalized quaternion.</summary>
    public readonly Quaternion ExtractRotation()
    {
        System.Numerics.Vector3 row0 = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(m.M11, m.M12, m.M13));
        System.Numerics.Vector3 row1 = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(m.M21, m.M22, m.M23));
        System.Numerics.Vector3 row2 = System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(m.M31, m.M32, m.M33));
        Matrix4x4 rot = new Matrix4x4(
            row0.X, row0.Y, row0.Z, 0f,
            row1.X, row1.Y, row1.Z, 0f,
            row2.X, row2.Y, row2.Z, 0f,
            0f, 0f, 0f, 1f);
        System.Numerics.Quaternion q = System.Numerics.Quaternion.Normalize(
            System.Numerics.Quaternion.CreateFromRotationMatrix(rot));
        return new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    /// <summary>Matrix product; left is applied first, then right.</summary>
    public static Matrix4 operator *(Matrix4 left, Matrix4 right)
    {
        return new Matrix4(left.m * right.m);
    }

    public static bool operator ==(Matrix4 left, Matrix4 right)
    {
        return left.m == right.m;
    }

    public static bool operator !=(Matrix4 left, Matrix4 right)
    {
        return left.m != right.m;
    }

    public override bool Equals(object? obj)
    {
        return obj is Matrix4 other && m.Equals(other.m);
    }

    public override int GetHashCode()
    {
        return m.GetHashCode();
    }
}
