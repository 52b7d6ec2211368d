namespace Cube.GameSystems.Game.Tilemaps.Models;

/// <summary>
/// One instanced mesh per layer of a tilemap.
/// </summary>
public sealed class TilemapMesh
{
    private readonly Tilemap _tilemap;

    public List<TilemapLayerMesh> LayerMeshList { get; } = [];

    public TilemapMesh(Tilemap tilemap)
    {
        _tilemap = tilemap;
        Refresh();
    }

    /// <summary>Rebuilds the layer meshes from the tilemap's tiles as they are now.</summary>
    public void Refresh()
    {
        LayerMeshList.Clear();
        LayerMeshList.AddRange(_tilemap.Layers.Select(layer => new TilemapLayerMesh(layer)));
    }
}
