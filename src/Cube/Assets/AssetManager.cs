/*
 * Supplies a shared default shader and 1x1 texture, each built on the first read of its property
 * and the same instance afterwards. Both constructors call GraphicsApi.Context, so the first read
 * throws InvalidOperationException if no graphics driver is set.
 */
using Cube.GameSystems.Game.BaseAssets;

namespace Cube.Assets;

/// <summary>
/// The assets used where a component leaves its own unset, made on first use.
/// </summary>
public static class AssetManager
{
    /// <summary>
    /// Texture coordinates are scaled by v_MaterialTextureTiling, then shifted by
    /// v_MaterialUVOffset: tiling (2, 2) and offset (0.5, 0) map the corner (1, 1) to (2.5, 2). The
    /// matrices come from uniform blocks, not plain uniforms.
    /// </summary>
    private const string DefaultVertexSource = """
        #version 410 core
        layout (location = 0) in vec3 a_Position;
        layout (location = 1) in vec2 a_TexCoord;
        layout (std140) uniform Matrices { mat4 m_ViewMatrix; mat4 m_ProjectionMatrix; };
        layout (std140) uniform Model { mat4 m_ModelMatrix; };
        uniform vec2 v_MaterialTextureTiling;
        uniform vec2 v_MaterialUVOffset;
        out vec2 f_TexCoord;
        void main()
        {
            f_TexCoord = a_TexCoord * v_MaterialTextureTiling + v_MaterialUVOffset;
            gl_Position = m_ProjectionMatrix * m_ViewMatrix * m_ModelMatrix * vec4(a_Position, 1.0);
        }
        """;

    /// <summary>
    /// Texture units 0 and 1 match MaterialTextureType Albedo and Diffuse, and each multiplies in
    /// only where its u_TexturesBound entry is 1.
    /// </summary>
    private const string DefaultFragmentSource = """
        #version 410 core
        in vec2 f_TexCoord;
        uniform sampler2D u_TextureUnits[16];
        uniform int u_TexturesBound[16];
        uniform vec4 u_MaterialColor;
        out vec4 o_Color;
        void main()
        {
            o_Color = u_MaterialColor;
            if (u_TexturesBound[0] == 1) { o_Color *= texture(u_TextureUnits[0], f_TexCoord); }
            if (u_TexturesBound[1] == 1) { o_Color *= texture(u_TextureUnits[1], f_TexCoord); }
        }
        """;

    private static Shader? _defaultShader;
    private static Texture2D? _defaultTexture;

    /// <summary>Draws the material's colour times its albedo and diffuse textures.</summary>
    public static Shader DefaultShader => _defaultShader ??= new Shader(DefaultVertexSource, DefaultFragmentSource);

    /// <summary>A blank 1x1 placeholder.</summary>
    public static Texture2D DefaultTexture => _defaultTexture ??= new Texture2D(1, 1);
}
