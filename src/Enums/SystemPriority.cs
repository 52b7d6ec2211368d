namespace Cube.Framework.Worlds.Enums;

/// <summary>Defines execution priority tiers for entity processing systems.</summary>
internal enum SystemPriority
{
    /// <summary>Executes before all other processing stages to establish state foundations.</summary>
    BeforeAll = 0,

    /// <summary>Executes environmental entity filtering processing.</summary>
    Culling = 200,

    /// <summary>Executes spatial transformation processing calculations.</summary>
    Transform = 400,

    /// <summary>Executes material shader application processing.</summary>
    Shader = 800,

    /// <summary>Executes pre-rendering setup operations.</summary>
    BeforeRendering = 1600,

    /// <summary>Executes visual representation generation processing.</summary>
    Rendering = 3200,

    /// <summary>Executes acoustic generation and playback operations.</summary>
    Audio = 6400
}
