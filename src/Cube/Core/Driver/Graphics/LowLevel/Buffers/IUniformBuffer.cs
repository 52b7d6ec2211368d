using OpenTK.Mathematics;

namespace Cube.Core.Driver.Graphics.LowLevel.Buffers;

/// <summary>A buffer of uniform values shared by shader programs.</summary>
public interface IUniformBuffer
{
    /// <summary>Writes the matrix into the element of that name; a name the layout lacks has no slot.</summary>
    void SetUniformData(string elementName, Matrix4 data);
}
