namespace Cube.GameSystems.Game.Enums;

/// <summary>
/// What a material's texture is used for. Each value is also the texture unit it is bound to, so
/// values stay below 16.
/// </summary>
public enum MaterialTextureType
{
    Albedo = 0,
    Diffuse = 1
}
