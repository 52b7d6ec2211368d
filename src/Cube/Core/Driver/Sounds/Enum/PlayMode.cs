namespace Cube.Core.Driver.Sounds.Enum;

/// <summary>Whether an emitter stops or starts again at the end.</summary>
public enum PlayMode
{
    /// <summary>The emitter plays once and stops.</summary>
    Once,

    /// <summary>The emitter starts again at the end.</summary>
    Loop
}
