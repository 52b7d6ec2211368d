// Stand-in replacement of OpenTK.Mathematics's Quaternion written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>A single-precision quaternion representing a rotation.</summary>
public struct Quaternion
{
    public float X;
    public float Y;
    public float Z;
    public float W;

    public static readonly Quaternion Identity = new Quaternion(0f, 0f, 0f, 1f);

    public Quaternion(float x, float y, float z, float w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }

    public static bool operator ==(Quaternion left, Quaternion right)
    {
        return left.X == right.X && left.Y == right.Y && left.Z == right.Z && left.W == right.W;
    }

    public static bool operator !=(Quaternion left, Quaternion right)
    {
        return !(left == right);
    }

    public override bool Equals(object? obj)
    {
        return obj is Quaternion other
            && X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z) && W.Equals(other.W);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(X, Y, Z, W);
    }
}
