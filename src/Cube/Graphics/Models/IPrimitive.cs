using Cube.Core.Driver.Graphics.LowLevel.Buffers;

namespace Cube.Graphics.Models;

/// <summary>A shape held in a vertex array of the graphics API.</summary>
public interface IPrimitive
{
    IBufferArray BufferArray { get; }
}
