using System.Diagnostics;

namespace Cube.Driver.OpenGL.Services;

/// <summary>
/// Frame time, read from a clock that starts with the program. Whatever runs the frame loop calls
/// <see cref="Update"/> once a frame.
/// </summary>
public static class Time
{
    private static readonly Stopwatch _clock = Stopwatch.StartNew();

    /// <summary>Seconds between the two latest frames.</summary>
    public static double DeltaTime { get; private set; }

    /// <summary>Milliseconds from the start to the latest frame.</summary>
    public static double Millisecs { get; private set; }

    /// <summary>Marks a new frame.</summary>
    public static void Update()
    {
        double now = _clock.Elapsed.TotalMilliseconds;
        DeltaTime = (now - Millisecs) / 1000.0;
        Millisecs = now;
    }
}
