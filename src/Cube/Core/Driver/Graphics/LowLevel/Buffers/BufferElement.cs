namespace Cube.Core.Driver.Graphics.LowLevel.Buffers;

/// <summary>One named element of a buffer layout.</summary>
public sealed class BufferElement(int index, string name, BufferDataType dataType)
{
    public int Index { get; } = index;
    public string Name { get; } = name;
    public BufferDataType DataType { get; } = dataType;
}
