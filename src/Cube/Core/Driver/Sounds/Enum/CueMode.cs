namespace Cube.Core.Driver.Sounds.Enum;

/// <summary>Which of an emitter's cued sounds plays next.</summary>
public enum CueMode
{
    /// <summary>The sounds play in the order they were cued.</summary>
    Sequential,

    /// <summary>A cued sound is picked at random.</summary>
    Random
}
