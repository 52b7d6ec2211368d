using OpenTK.Mathematics;

namespace Cube.Core.Driver.Graphics.LowLevel.Uniforms;

/// <summary>One uniform of a shader program.</summary>
public interface IUniform
{
    void SetValue(int value);
    void SetValue(int[] values);
    void SetValue(Vector2 value);
    void SetValue(Color4 value);
}
