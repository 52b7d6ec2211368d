namespace Cube.Core.Driver.Graphics.LowLevel.Buffers;

/// <summary>A vertex array held by the graphics API: vertices, indices and instance data.</summary>
public interface IBufferArray
{
}
