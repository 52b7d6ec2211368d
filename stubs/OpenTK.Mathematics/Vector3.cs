// Stand-in replacement of OpenTK.Mathematics's Vector3 written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>A three-component single-precision vector.</summary>
public struct Vector3
{
    public float X;
    public float Y;
    public float Z;

    public static readonly Vector3 Zero = new Vector3(0f, 0f, 0f);
    public static readonly Vector3 One = new Vector3(1f, 1f, 1f);
    public static readonly Vector3 UnitX = new Vector3(1f, 0f, 0f);
    public static readonly Vector3 UnitY = new Vector3(0f, 1f, 0f);
    public static readonly Vector3 UnitZ = new Vector3(0f, 0f, 1f);

    public Vector3(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>Euclidean distance between two points.</summary>
    public static float Distance(Vector3 vec1, Vector3 vec2)
    {
        float dx = vec1.X - vec2.X;
        float dy = vec1.Y - vec2.Y;
        float dz = vec1.Z - vec2.Z;
        return MathF.Sqrt((dx * dx) + (dy * dy) + (dz * dz));
    }

    /// <summary>Rotates a vector by a quaternion.</summary>
    public static Vector3 Transform(Vector3 vec, Quaternion rotation)
    {
        System.Numerics.Vector3 r = System.Numerics.Vector3.Transform(
            new System.Numerics.Vector3(vec.X, vec.Y, vec.Z),
            new System.Numerics.Quaternion(rotation.X, rotation.Y, rotation.Z, rotation.W));
        return new Vector3(r.X, r.Y, r.Z);
    }

    /// <summary>Transforms a position as the row vector (vec, 1) * mat, keeping xyz (no w divide).</summary>
    public static Vector3 TransformPosition(Vector3 vec, Matrix4 mat)
    {
        return Vector4.TransformRow(new Vector4(vec, 1f), mat).Xyz;
    }

    public void Deconstruct(out float x, out float y, out float z)
    {
        x = X;
        y = Y;
        z = Z;
    }

    public static Vector3 operator +(Vector3 left, Vector3 right)
    {
        return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
    }

    public static Vector3 operator -(Vector3 left, Vector3 right)
    {
        return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    }

    public static Vector3 operator -(Vector3 vec)
    {
        return new Vector3(-vec.X, -vec.Y, -vec.Z);
    }

    public static Vector3 operator /(Vector3 vec, float scale)
    {
        return new Vector3(vec.X / scale, vec.Y / scale, vec.Z / scale);
    }

    public static bool operator ==(Vector3 left, Vector3 right)
    {
        return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
    }

    public static bool operator !=(Vector3 left, Vector3 right)
    {
        return !(left == right);
    }

    public override bool Equals(object? obj)
    {
        return obj is Vector3 other && X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(X, Y, Z);
    }
}
