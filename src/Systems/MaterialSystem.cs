using System;
using Cube.Assets;
using Cube.Core.Driver.Graphics;
using Cube.Core.Driver.Graphics.LowLevel.Texture;
using Cube.Core.Driver.Graphics.LowLevel.Uniforms;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.BaseAssets;
using Cube.GameSystems.Game.Enums;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A system that handles material functionality for entities
/// </summary>
public sealed class MaterialSystem : SystemBase<MaterialComponent>
{
    /// <summary>
    ///     The max amount of texture slots available
    /// </summary>
    private const int MaxTextureUnits = 16;

    /// <summary>
    ///     The graphics context for this material system
    /// </summary>
    private readonly IGraphicsApiContext _context;

    /// <summary>
    ///     The amount of texture units bound to materials
    /// </summary>
    private readonly int[] _boundTextures;

    /// <summary>
    ///     The texture units for this material system
    /// </summary>
    private readonly int[] _textureUnits;

    /// <summary>
    ///     The default material for this material system
    /// </summary>
    private readonly Material _defaultMaterial;

    /// <summary>
    ///     Initializes a new instance of the <see cref="MaterialSystem" /> class
    /// </summary>
    public MaterialSystem(IGraphicsApiContext context) : base(true, false)
    {
        // The context is used in every Render call, so a null one is rejected at construction.
        ArgumentNullException.ThrowIfNull(context);
        _context = context;

        // Create the bound textures
        _boundTextures = new int[MaxTextureUnits];
        // Both arrays have MaxTextureUnits entries, so a texture type cast to an int must stay
        // below 16 or the uniform arrays overflow.
        _textureUnits = new int[MaxTextureUnits];

        // Create the default material
        _defaultMaterial = new Material(AssetManager.DefaultShader, null);
        _defaultMaterial.SetTexture(MaterialTextureType.Diffuse, AssetManager.DefaultTexture);
        _defaultMaterial.Color = Color4.White;
        _defaultMaterial.Filter = TextureFilter.Linear;
        _defaultMaterial.Tiling = new Vector2(1.0f, 1.0f);

        // Initialize the bound textures to 0's
        for (int textureUnit = 0; textureUnit < _boundTextures.Length; textureUnit++)
        {
            // New int arrays already hold zeros, so this loop restates that default.
            _boundTextures[textureUnit] = 0;
            _textureUnits[textureUnit] = 0;
        }
    }

    /// <inheritdoc />
    public override void Render(IEntity entity)
    {
        // Entities without a material component render with the default material.
        MaterialComponent? materialComponent = entity.GetComponent<MaterialComponent>();
        Material material = materialComponent?.Material ?? _defaultMaterial;

        // Bind the material's shader for rendering
        _context.BindShaderProgram(material.Shader.Internal);

        // Set shader uniforms
        material.Shader.Internal["u_TextureUnits"]?.SetValue(DetermineMaterialTextureUnits(material));
        // u_TextureUnits maps slots to themselves, and u_TexturesBound flags each used slot with
        // 1. The "?." skips uniforms that the shader does not declare.
        material.Shader.Internal["u_TexturesBound"]?.SetValue(DetermineBoundMaterialTextureUnits(material));
        material.Shader.Internal["u_MaterialColor"]?.SetValue(material.Color);
        material.Shader.Internal["v_MaterialTextureTiling"]?.SetValue(material.Tiling);
        material.Shader.Internal["v_MaterialUVOffset"]?.SetValue(material.UvOffset);

        // Each texture is bound to the unit equal to its type's integer value, matching the slot
        // indices sent above.
        foreach ((MaterialTextureType type, Texture2D texture) in material.Textures)
        {
            _context.BindTexture(texture.Internal, (int)type);
        }
    }

    /// <summary>
    ///     Determines which of the processed textures to a material is bound
    /// </summary>
    private int[] DetermineMaterialTextureUnits(Material material)
    {
        // The result is a fresh copy per call, so the shared _textureUnits array is never altered.
        int[] textureUnits = new int[MaxTextureUnits];
        Array.Copy(_textureUnits, textureUnits, MaxTextureUnits);

        foreach ((MaterialTextureType type, Texture2D _) in material.Textures)
        {
            // The texture type value serves directly as both index and unit number. For example, a
            // type with value 2 sets entry 2 to 2.
            int textureUnit = (int)type;
            textureUnits[textureUnit] = textureUnit;
        }
        
        return textureUnits;
    }

    /// <summary>
    ///     Determines which of the processed textures to a material is bound
    /// </summary>
    private int[] DetermineBoundMaterialTextureUnits(Material material)
    {
        // The returned array starts all zeros and gets 1 at each texture type index.
        int[] boundTextureUnits = new int[MaxTextureUnits];
        // This copies _textureUnits into _boundTextures and does not touch the returned array.
        Array.Copy(_textureUnits, _boundTextures, MaxTextureUnits);

        foreach ((MaterialTextureType type, Texture2D _) in material.Textures)
        {
            boundTextureUnits[(int)type] = 1;
        }
        
        return boundTextureUnits;
    }
}
