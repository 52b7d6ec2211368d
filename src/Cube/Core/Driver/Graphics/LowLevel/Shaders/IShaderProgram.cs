using Cube.Core.Driver.Graphics.LowLevel.Uniforms;

namespace Cube.Core.Driver.Graphics.LowLevel.Shaders;

/// <summary>A compiled shader program.</summary>
public interface IShaderProgram
{
    /// <summary>The uniform of that name, or null where the program does not declare it.</summary>
    IUniform? this[string name] { get; }
}
