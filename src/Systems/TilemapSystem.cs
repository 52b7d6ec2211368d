/*
 * Draws a tilemap entity by binding its shader and the texture of its first tileset. It passes the
 * tile size to the shader as a fraction of that texture, then issues one instanced draw per layer
 * mesh. Only the first tileset is read, and each instance draws a six-index quad.
 */
using System.Diagnostics.CodeAnalysis;
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.Enums;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

public sealed class TilemapSystem : SystemBase<TilemapComponent>
{
    private readonly IGraphicsApiContext _context;

    public TilemapSystem(
        [DisallowNull] IGraphicsApiContext context) 
        : base(true, false)
    {
        _context = context;
    }

    public override void Render(IEntity entity)
    {
        TilemapComponent? tilemapComponent = entity.GetComponent<TilemapComponent>();
        if (tilemapComponent is null)
        {
            Log.LogInfo<TilemapSystem>("TilemapComponent is not found", this);
            return;
        }

        // Set up tileset texture and uniforms
        GameSystems.Game.BaseAssets.Texture2D tilesetTexture = tilemapComponent.Tilemap.Tilesets[0].Texture;
        // Tile size in texture-coordinate units: a 16-pixel tile in a 256-pixel-wide tileset gives
        // 0.0625.
        float normalizedTileSizeX = (float)tilemapComponent.Tilemap.Tilesets[0].TileSize.Width / tilesetTexture.Width;
        float normalizedTileSizeY = (float)tilemapComponent.Tilemap.Tilesets[0].TileSize.Height / tilesetTexture.Height;
        var normalizedTileSize = new OpenTK.Mathematics.Vector2(normalizedTileSizeX, normalizedTileSizeY);

        _context.BindShaderProgram(tilemapComponent.Shader.Internal);
        // The sampler points at unit 0 to match the texture bind below, and a uniform the shader
        // lacks is skipped by the null check.
        tilemapComponent.Shader.Internal["u_TilesetTexture"]?.SetValue(0);
        tilemapComponent.Shader.Internal["v_TileSize"]?.SetValue(normalizedTileSize);
        _context.BindTexture(tilesetTexture.Internal, 0);

        // Set context properties
        _context.SetIndexCount(6);

        // Render each tilemap layerMeshList
        foreach (GameSystems.Game.Tilemaps.Models.TilemapLayerMesh layerMesh in tilemapComponent.TilemapMesh.LayerMeshList)
        {
            // The layer mesh supplies its instance count, so each layer is drawn in a single call.
            _context.SetInstanceCount(layerMesh.InstanceCount);
            _context.SetPrimitiveType(PrimitiveType.Triangles);
            _context.BindBufferArray(layerMesh.BufferArray);
            _context.DrawElementsInstanced();
        }
    }
}
