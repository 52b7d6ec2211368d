namespace Cube.Core.Driver.Graphics.LowLevel.Buffers;

/// <summary>The elements of a buffer, in order.</summary>
public sealed class BufferLayout(IReadOnlyList<BufferElement> elements)
{
    public IReadOnlyList<BufferElement> Elements { get; } = elements;
}
