using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Graphics.Driver;

namespace Cube.GameSystems.Game.BaseAssets;

/// <summary>
/// A shader program compiled from its vertex and fragment sources.
/// </summary>
public sealed class Shader(string vertexSource, string fragmentSource)
{
    /// <summary>The program the graphics driver compiled.</summary>
    public IShaderProgram Internal { get; } = GraphicsApi.Context.CreateShaderProgram(vertexSource, fragmentSource);
}
