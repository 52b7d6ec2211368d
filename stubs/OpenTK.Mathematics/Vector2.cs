// Stand-in replacement of OpenTK.Mathematics's Vector2 written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>A two-component single-precision vector.</summary>
public struct Vector2
{
    public float X;
    public float Y;

    public Vector2(float x, float y)
    {
        X = x;
        Y = y;
    }
}
