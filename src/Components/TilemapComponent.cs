/*
 * Holds a tilemap, the shader that draws it and the mesh built from it. Initialize requires a
 * shader, and it builds the mesh only when the owner already has a CullingComponent.
 */
using Cube.Core.Logging;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.BaseAssets;
using Cube.GameSystems.Game.Tilemaps;
using Cube.GameSystems.Game.Tilemaps.Models;

namespace Cube.Framework.Worlds.Components;

public class TilemapComponent : IInitializableComponent
{
    public IEntity Owner { get; set; } = null!;
    public Shader Shader { get; set; } = null!;
    public Tilemap Tilemap { get; set; } = null!;

    internal TilemapMesh TilemapMesh { get; private set; } = null!;

    public void Initialize()
    {
        if (Shader == null)
        {
            throw new InvalidOperationException("Shader is not set");
        }
        CullingComponent? cullingComponent = Owner.GetComponent<CullingComponent>();
        if (cullingComponent == null)
        {
            Log.LogWarning<TilemapComponent>("CullingComponent is not registered", this);
            // The mesh stays unbuilt here, so the CullingComponent has to be added before
            // Initialize runs.
            return;
        }
        
        this.TilemapMesh = new TilemapMesh(this.Tilemap);
    }

    /// <summary>
    /// Delegates to the mesh built by Initialize.
    /// </summary>
    public void RefreshTilemap() => this.TilemapMesh.Refresh();
}
