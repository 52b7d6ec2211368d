namespace Cube.Framework.Worlds.Enums;

/// <summary>Defines culling layers for selective object visibility rendering determination.</summary>
public enum CullingLayer
{
    /// <summary>Standard renderable objects.</summary>
    Default,

    /// <summary>World geometry and static scenery.</summary>
    Environment,

    /// <summary>Terrain and aquatic surfaces.</summary>
    Water,

    /// <summary>Atmospheric and celestial background elements.</summary>
    Sky,

    /// <summary>User-controlled character representations.</summary>
    Player,

    /// <summary>Hostile entity representations.</summary>
    Enemies,

    /// <summary>Graphical interface components.</summary>
    Ui,

    /// <summary>Development visualization aids and markers.</summary>
    Debug,

    /// <summary>User-defined rendering categories.</summary>
    Custom
}
