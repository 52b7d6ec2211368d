using Cube.Core.Driver.Graphics.LowLevel.Texture;
using Cube.GameSystems.Game.Enums;
using OpenTK.Mathematics;

namespace Cube.GameSystems.Game.BaseAssets;

/// <summary>
/// A shader with the textures and values it draws with.
/// </summary>
public sealed class Material(Shader shader, Dictionary<MaterialTextureType, Texture2D>? textures = null)
{
    public Shader Shader { get; set; } = shader;
    public Dictionary<MaterialTextureType, Texture2D> Textures { get; } = textures ?? new();
    public Color4 Color { get; set; } = Color4.White;
    public TextureFilter Filter { get; set; }
    public Vector2 Tiling { get; set; } = new(1, 1);
    public Vector2 UvOffset { get; set; }

    /// <summary>Sets the texture of a type, replacing any before it.</summary>
    public void SetTexture(MaterialTextureType type, Texture2D texture) => Textures[type] = texture;
}
