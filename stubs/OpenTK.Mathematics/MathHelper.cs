// Stand-in replacement of OpenTK.Mathematics's MathHelper written for this project (the registry serves no OpenTK.Mathematics); holds only the members the project calls.
namespace OpenTK.Mathematics;

/// <summary>Scalar math helpers.</summary>
public static class MathHelper
{
    /// <summary>Converts degrees to radians.</summary>
    public static float DegreesToRadians(float degrees)
    {
        return degrees * (MathF.PI / 180f);
    }
}
