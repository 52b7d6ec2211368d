namespace Cube.Core.Driver.Graphics.LowLevel.Buffers;

/// <summary>The type of one element of a buffer.</summary>
public enum BufferDataType
{
    /// <summary>A 4x4 float matrix.</summary>
    Mat4,

    /// <summary>Another name of <see cref="Mat4"/>.</summary>
    Matrix4 = Mat4
}
