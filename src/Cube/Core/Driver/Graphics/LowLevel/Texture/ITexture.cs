namespace Cube.Core.Driver.Graphics.LowLevel.Texture;

/// <summary>A texture held by the graphics API.</summary>
public interface ITexture
{
}
