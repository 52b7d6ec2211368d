// Stand-in for the renderer's graphics API context: it records what the engine tells it (frames,
// clear colour, bound program, textures and buffers, counts and draws) and computes nothing a GPU would.
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.Enums;
using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Core.Driver.Graphics.LowLevel.Texture;
using OpenTK.Mathematics;

namespace Cube.Drivers.StandIn;

/// <summary>One draw call with the state it was made in.</summary>
public sealed record StandInDraw(
    PrimitiveType PrimitiveType,
    int IndexCount,
    int? InstanceCount,
    IShaderProgram? ShaderProgram,
    IBufferArray? BufferArray,
    IReadOnlyDictionary<int, ITexture> Textures,
    IReadOnlyDictionary<string, Matrix4> UniformBufferData);

/// <summary>A graphics context that records what it is told.</summary>
public sealed class StandInGraphicsContext : IGraphicsApiContext
{
    private IUniformBuffer? _activeUniformBuffer;
    private readonly Dictionary<int, StandInUniformBuffer> _boundUniformBuffers = new();
    private PrimitiveType _primitiveType;
    private IBufferArray? _bufferArray;
    private int _indexCount;
    private int _instanceCount;

    public int FramesBegun { get; private set; }
    public int FramesEnded { get; private set; }
    public Color4? ClearColor { get; private set; }
    public List<StandInUniformBuffer> UniformBuffers { get; } = [];
    public List<IUniformBuffer> RegisteredUniformBuffers { get; } = [];
    public IShaderProgram? BoundShaderProgram { get; private set; }
    public Dictionary<int, ITexture> BoundTextures { get; } = new();
    public List<StandInDraw> Draws { get; } = [];

    public void BeginFrame() => FramesBegun++;
    public void EndFrame() => FramesEnded++;
    public void SetClearColor(Color4 color) => ClearColor = color;

    public IUniformBuffer CreateUniformBuffer(string name, BufferLayout layout, int binding)
    {
        StandInUniformBuffer buffer = new(name, layout, binding);
        UniformBuffers.Add(buffer);
        return buffer;
    }

    public void RegisterUniformBuffer(IUniformBuffer uniformBuffer) => RegisteredUniformBuffers.Add(uniformBuffer);

    /// <summary>Makes the buffer the active one and the one bound at its binding point.</summary>
    public void BindUniformBuffer(IUniformBuffer uniformBuffer)
    {
        _activeUniformBuffer = uniformBuffer;
        StandInUniformBuffer buffer = (StandInUniformBuffer)uniformBuffer;
        _boundUniformBuffers[buffer.Binding] = buffer;
    }

    public IUniformBuffer? GetActiveUniformBuffer() => _activeUniformBuffer;

    public IShaderProgram CreateShaderProgram(string vertexSource, string fragmentSource) =>
        new StandInShaderProgram(vertexSource, fragmentSource);

    public void BindShaderProgram(IShaderProgram shaderProgram) => BoundShaderProgram = shaderProgram;
    public ITexture CreateTexture(int width, int height) => new StandInTexture(width, height);
    public void BindTexture(ITexture texture, int unit) => BoundTextures[unit] = texture;

    public IBufferArray CreateBufferArray(float[] vertices, uint[] indices, float[] instances) =>
        new StandInBufferArray(vertices, indices, instances);

    public void SetPrimitiveType(PrimitiveType primitiveType) => _primitiveType = primitiveType;
    public void BindBufferArray(IBufferArray bufferArray) => _bufferArray = bufferArray;
    public void SetIndexCount(int indexCount) => _indexCount = indexCount;
    public void SetInstanceCount(int instanceCount) => _instanceCount = instanceCount;
    /// <summary>
    /// Neither draw call draws anything. Each only appends a StandInDraw snapshot of the current
    /// state. The bound textures and uniform data are copied, so later binds don't alter earlier
    /// records.
    /// </summary>
    public void DrawElements() => Record(null);
    public void DrawElementsInstanced() => Record(_instanceCount);

    /// <summary>
    /// A non-instanced draw records a null instance count. Data from every bound uniform buffer is
    /// merged into one dictionary keyed by element name.
    /// </summary>
    private void Record(int? instanceCount) => Draws.Add(new StandInDraw(
        _primitiveType,
        _indexCount,
        instanceCount,
        BoundShaderProgram,
        _bufferArray,
        new Dictionary<int, ITexture>(BoundTextures),
        _boundUniformBuffers.Values.SelectMany(buffer => buffer.Data).ToDictionary()));
}
