using System;
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.Enums;
using Cube.Core.Logging;
using Cube.Core.Math.Base;
using Cube.Driver.OpenGL.Services;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Graphics.Models;
using Cube.Graphics.Models.Shapes;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles sprite functionality for entities
/// </summary>
public sealed class SpriteSystem : SystemBase<SpriteComponent>
{
    /// <summary>
    ///     The graphics API context for this sprite system
    /// </summary>
    private readonly IGraphicsApiContext _context;
    
    /// <summary>
    ///     The default mesh for this sprite component system
    /// </summary>
    private readonly IMesh _defaultMesh;

    /// <summary>
    ///     The cached origin of this sprite component system
    /// </summary>
    private Vector3 _cacheOrigin = Vector3.Zero;

    /// <summary>
    ///     Initializes a new instance of the <see cref="SpriteSystem" /> class
    /// </summary>
    public SpriteSystem(IGraphicsApiContext context) : base(true, true)
    {
        // The context is stored for drawing, so a null one is rejected at construction.
        ArgumentNullException.ThrowIfNull(context);
        _context = context;
        // One shared quad is drawn for every sprite, and only the material's tiling and offset
        // vary.
        _defaultMesh = new QuadMesh();
    }

    /// <inheritdoc />
    public override void Update(IEntity entity, double deltaTime)
    {
        TransformComponent? transform = entity.GetComponent<TransformComponent>();
        if (transform == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a transform component to update.", this);
            return;
        }

        // The origin is centred on the local scale. For example, a scale of (4,2) gives an origin
        // of (2,1,0). The cached vector's Z stays 0.
        _cacheOrigin.X = transform.LocalScale.X * 0.5f;
        _cacheOrigin.Y = transform.LocalScale.Y * 0.5f;
        // The origin is set before the sprite checks, so it applies even to entities that return
        // early.
        transform.Origin = _cacheOrigin;

        SpriteComponent? sprite = entity.GetComponent<SpriteComponent>();
        if (sprite == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a sprite component to update.", this);
            return;
        }

        // Sprites without an animation keep their material tiling untouched.
        if (sprite.Animation is not {} spriteSheet)
        {
            return;
        }

        MaterialComponent? materialComponent = entity.GetComponent<MaterialComponent>();
        if (materialComponent == null)
        {
            Log.LogError("UpdateEntity: " + entity.Label + " should have a material component to update.",
                this);
            return;
        }

        // With no current frame there is no tile to show, and the animation is not advanced.
        if (spriteSheet.Current == null)
        {
            return;
        }

        // Skip if the sprite is null
        if (sprite.Sprite == null)
        {
            return;
        }

        // Get texture size from texture directly
        Size textureSize = sprite.Sprite.Texture.Size;
        // Integer division drops partial tiles. For example, a width of 100 with a frame width of
        // 32 gives 3 across. A frame size of 0 throws.
        int tilesAcross = textureSize.Width / spriteSheet.FrameWidth;
        int tilesDown = textureSize.Height / spriteSheet.FrameHeight;

        // Calculate tile position in the spritesheet
        int xOffset = spriteSheet.Current.CurrentTileIndex % tilesAcross * spriteSheet.FrameWidth;
        // Rows are counted from the bottom of the texture, so tile index 0 maps to the top row.
        // For example, with 4 rows and 3 across, index 4 gives yOffset = 2 × FrameHeight.
        int yOffset = (tilesDown - 1 - spriteSheet.Current.CurrentTileIndex / tilesAcross) * spriteSheet.FrameHeight;

        // Calculate normalized tile scale and offset
        Vector2 texCoordScale = new Vector2(
            (float)spriteSheet.FrameWidth / textureSize.Width,
            (float)spriteSheet.FrameHeight / textureSize.Height
        );
        // For example, a frame width of 32 on a 128-wide texture gives a scale of 0.25, and
        // xOffset 64 gives an offset of 0.5.
        Vector2 texCoordOffset = new Vector2(
            (float)xOffset / textureSize.Width,
            (float)yOffset / textureSize.Height
        );

        // Update the material with the calculated tiling and offset
        if (materialComponent.Material != null)
        {
            // These values are later sent to the shader as v_MaterialTextureTiling and
            // v_MaterialUVOffset by MaterialSystem.
            materialComponent.Material.Tiling = texCoordScale;
            materialComponent.Material.UvOffset = texCoordOffset;
        }

        // Update the sprite animation
        spriteSheet.Update(Time.Millisecs);
    }

    /// <inheritdoc />
    public override void Render(IEntity entity)
    {
        // Rendering does not read the sprite's data. It always draws the shared quad as triangles.
        SpriteComponent? sprite = entity.GetComponent<SpriteComponent>();
        if (sprite == null)
        {
            Log.LogError("RenderEntity: " + entity.Label + " should have a sprite component to render.", this);
            return;
        }

        // Triangles, as the material's shader has only vertex and fragment stages.
        _context.SetPrimitiveType(PrimitiveType.Triangles);
        _context.BindBufferArray(((IPrimitive)_defaultMesh).BufferArray);
        _context.SetIndexCount(_defaultMesh.IndexCount);
        _context.DrawElements();
    }
}
