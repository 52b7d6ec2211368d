using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Graphics.Driver;

namespace Cube.Graphics.Models.Shapes;

/// <summary>
/// A unit square from (0, 0) to (1, 1), drawn as two triangles.
/// </summary>
public sealed class QuadMesh : IMesh, IPrimitive
{
    // Position x, y, z, then texture coordinate u, v.
    internal static readonly float[] Vertices =
    [
        0, 0, 0, 0, 0,
        1, 0, 0, 1, 0,
        1, 1, 0, 1, 1,
        0, 1, 0, 0, 1
    ];

    internal static readonly uint[] Indices = [0, 1, 2, 2, 3, 0];

    public int IndexCount => Indices.Length;

    public IBufferArray BufferArray { get; } = GraphicsApi.Context.CreateBufferArray(Vertices, Indices, []);
}
