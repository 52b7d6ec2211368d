namespace Cube.Core.Driver.Graphics.LowLevel.Texture;

/// <summary>How a texture is sampled between texels.</summary>
public enum TextureFilter
{
    /// <summary>The nearest texel is taken.</summary>
    Nearest,

    /// <summary>Neighbouring texels are blended.</summary>
    Linear
}
