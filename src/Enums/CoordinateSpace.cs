namespace Cube.Framework.Worlds.Enums;

/// <summary>Defines the coordinate space of the entity.</summary>
public enum CoordinateSpace
{
    /// <summary>Represents the world space of the entity.</summary>
    World,

    /// <summary>Represents the local coordinate space of the entity.</summary>
    Local
}
