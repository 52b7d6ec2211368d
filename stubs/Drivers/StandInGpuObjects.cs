// Stand-ins for the renderer's GPU objects: shader programs, uniforms, uniform buffers, textures and
// vertex arrays. Each keeps what it was given or told; none of them compiles or uploads anything.
using System.Text.RegularExpressions;
using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Core.Driver.Graphics.LowLevel.Shaders;
using Cube.Core.Driver.Graphics.LowLevel.Texture;
using Cube.Core.Driver.Graphics.LowLevel.Uniforms;
using OpenTK.Mathematics;

namespace Cube.Drivers.StandIn;

/// <summary>A shader program with a uniform for each plain uniform its sources declare.</summary>
public sealed partial class StandInShaderProgram : IShaderProgram
{
    private readonly Dictionary<string, StandInUniform> _uniforms;

    public StandInShaderProgram(string vertexSource, string fragmentSource)
    {
        _uniforms = UniformDeclaration().Matches(vertexSource + "\n" + fragmentSource)
            .Select(match => match.Groups[1].Value)
            .Distinct()
            .ToDictionary(name => name, _ => new StandInUniform());
    }

    public IUniform? this[string name] => _uniforms.GetValueOrDefault(name);

    /// <summary>The value last set on the uniform of that name, or null.</summary>
    public object? ValueOf(string name) => _uniforms.GetValueOrDefault(name)?.Value;

    [GeneratedRegex(@"\buniform\s+\w+\s+(\w+)\s*(?:\[\s*\d+\s*\])?\s*;")]
    private static partial Regex UniformDeclaration();
}

/// <summary>A uniform that keeps the value last set on it.</summary>
public sealed class StandInUniform : IUniform
{
    public object? Value { get; private set; }

    public void SetValue(int value) => Value = value;
    public void SetValue(int[] values) => Value = values.ToArray();
    public void SetValue(Vector2 value) => Value = value;
    public void SetValue(Color4 value) => Value = value;
}

/// <summary>A uniform buffer that keeps the matrix written to each element of its layout.</summary>
public sealed class StandInUniformBuffer(string name, BufferLayout layout, int binding) : IUniformBuffer
{
    public string Name { get; } = name;
    public int Binding { get; } = binding;
    public Dictionary<string, Matrix4> Data { get; } = new();

    public void SetUniformData(string elementName, Matrix4 data)
    {
        if (layout.Elements.Any(element => element.Name == elementName))
        {
            Data[elementName] = data;
        }
    }
}

/// <summary>A texture that is only its size.</summary>
public sealed class StandInTexture(int width, int height) : ITexture
{
    public int Width { get; } = width;
    public int Height { get; } = height;
}

/// <summary>A vertex array that keeps the data it was created with.</summary>
public sealed class StandInBufferArray(float[] vertices, uint[] indices, float[] instances) : IBufferArray
{
    public float[] Vertices { get; } = vertices;
    public uint[] Indices { get; } = indices;
    public float[] Instances { get; } = instances;
}
