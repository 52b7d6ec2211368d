// Stand-in replacement of OpenTK.Mathematics's Color4 written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>An RGBA color with single-precision components.</summary>
public struct Color4
{
    public float R;
    public float G;
    public float B;
    public float A;

    public static readonly Color4 Black = new Color4(0f, 0f, 0f, 1f);
    public static readonly Color4 White = new Color4(1f, 1f, 1f, 1f);

    public Color4(float r, float g, float b, float a)
    {
        R = r;
        G = g;
        B = b;
        A = a;
    }
}
