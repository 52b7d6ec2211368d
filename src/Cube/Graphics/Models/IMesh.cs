namespace Cube.Graphics.Models;

/// <summary>A mesh drawn by index.</summary>
public interface IMesh
{
    /// <summary>How many indices one draw of the mesh reads.</summary>
    int IndexCount { get; }
}
