namespace Cube.Core.Driver.Graphics.Enums;

/// <summary>How vertices are assembled into primitives.</summary>
public enum PrimitiveType
{
    /// <summary>Every three indices make a triangle.</summary>
    Triangles,

    /// <summary>Vertices are grouped into patches for a tessellation stage.</summary>
    Patch
}
