// Stand-in replacement of OpenTK.Mathematics's Vector4 written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>A four-component single-precision vector.</summary>
public struct Vector4
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    public Vector4(Vector3 v, float w)
    {
        X = v.X;
        Y = v.Y;
        Z = v.Z;
        W = w;
    }

    /// <summary>The X, Y and Z components.</summary>
    public readonly Vector3 Xyz
    {
        get { return new Vector3(X, Y, Z); }
    }

    /// <summary>Transforms a row vector: vec * mat.</summary>
    public static Vector4 TransformRow(Vector4 vec, Matrix4 mat)
    {
        System.Numerics.Vector4 r = System.Numerics.Vector4.Transform(
            new System.Numerics.Vector4(vec.X, vec.Y, vec.Z, vec.W),
            mat.ToNumerics());
        Vector4 result;
        result.X = r.X;
        result.Y = r.Y;
        result.Z = r.Z;
        result.W = r.W;
        return result;
    }

    public static Vector4 operator +(Vector4 left, Vector4 right)
    {
        Vector4 result;
        result.X = left.X + right.X;
        result.Y = left.Y + right.Y;
        result.Z = left.Z + right.Z;
        result.W = left.W + right.W;
        return result;
    }

    public static Vector4 operator -(Vector4 left, Vector4 right)
    {
        Vector4 result;
        result.X = left.X - right.X;
        result.Y = left.Y - right.Y;
        result.Z = left.Z - right.Z;
        result.W = left.W - right.W;
        return result;
    }
}
