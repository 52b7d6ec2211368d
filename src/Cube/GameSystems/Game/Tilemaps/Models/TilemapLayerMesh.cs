using Cube.Core.Driver.Graphics.LowLevel.Buffers;
using Cube.Graphics.Driver;
using Cube.Graphics.Models.Shapes;

namespace Cube.GameSystems.Game.Tilemaps.Models;

/// <summary>
/// The quad drawn once per tile of a layer; each instance holds the tile's column, row and index.
/// </summary>
public sealed class TilemapLayerMesh
{
    public int InstanceCount { get; }
    public IBufferArray BufferArray { get; }

    public TilemapLayerMesh(TilemapLayer layer)
    {
        List<float> instances = [];
        for (int row = 0; row < layer.Tiles.GetLength(0); row++)
        {
            for (int column = 0; column < layer.Tiles.GetLength(1); column++)
            {
                if (layer.Tiles[row, column] < 0) { continue; }
                instances.AddRange([column, row, layer.Tiles[row, column]]);
            }
        }

        InstanceCount = instances.Count / 3;
        BufferArray = GraphicsApi.Context.CreateBufferArray(QuadMesh.Vertices, QuadMesh.Indices, instances.ToArray());
    }
}
