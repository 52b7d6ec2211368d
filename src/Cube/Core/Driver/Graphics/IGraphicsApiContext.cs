using Cube.Core.Driver.Graphics.Enums;
using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Core.Driver.Graphics.LowLevel.Texture;
using OpenTK.Mathematics;

namespace Cube.Core.Driver.Graphics;

/// <summary>
/// The state machine of a graphics API: it creates GPU objects, binds them and draws.
/// </summary>
public interface IGraphicsApiContext
{
    /// <summary>Starts a frame.</summary>
    void BeginFrame();

    /// <summary>Ends a frame and presents it.</summary>
    void EndFrame();

    /// <summary>Sets the colour the screen is cleared with.</summary>
    void SetClearColor(Color4 color);

    /// <summary>Creates a uniform buffer with the given layout, bound at <paramref name="binding"/>.</summary>
    IUniformBuffer CreateUniformBuffer(string name, BufferLayout layout, int binding);

    /// <summary>Makes the buffer available to every shader program.</summary>
    void RegisterUniformBuffer(IUniformBuffer uniformBuffer);

    /// <summary>Makes the buffer the active one.</summary>
    void BindUniformBuffer(IUniformBuffer uniformBuffer);

    /// <summary>The buffer last bound, if any.</summary>
    IUniformBuffer? GetActiveUniformBuffer();

    /// <summary>Compiles a shader program from its vertex and fragment sources.</summary>
    IShaderProgram CreateShaderProgram(string vertexSource, string fragmentSource);

    /// <summary>Makes the program the one draws use.</summary>
    void BindShaderProgram(IShaderProgram shaderProgram);

    /// <summary>Creates a texture of the given size in pixels.</summary>
    ITexture CreateTexture(int width, int height);

    /// <summary>Binds the texture to a texture unit.</summary>
    void BindTexture(ITexture texture, int unit);

    /// <summary>Creates a vertex array of vertices, indices and per-instance data.</summary>
    IBufferArray CreateBufferArray(float[] vertices, uint[] indices, float[] instances);

    /// <summary>Sets the primitive the next draws assemble.</summary>
    void SetPrimitiveType(PrimitiveType primitiveType);

    /// <summary>Makes the vertex array the one draws read.</summary>
    void BindBufferArray(IBufferArray bufferArray);

    /// <summary>Sets how many indices the next draws read.</summary>
    void SetIndexCount(int indexCount);

    /// <summary>Sets how many instances the next instanced draws make.</summary>
    void SetInstanceCount(int instanceCount);

    /// <summary>Draws the bound vertex array once.</summary>
    void DrawElements();

    /// <summary>Draws the bound vertex array once per instance.</summary>
    void DrawElementsInstanced();
}
