namespace Cube.Sounds.Driver;

/// <summary>
/// Holds the sound driver the engine plays through. It must be set before sound components are made.
/// </summary>
public static class SoundApi
{
    public static ISoundDriver? SoundDriver { get; private set; }

    public static void SetDriver(ISoundDriver soundDriver) => SoundDriver = soundDriver;
}
