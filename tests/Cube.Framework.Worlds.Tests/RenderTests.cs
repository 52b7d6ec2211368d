using Cube.Assets;
using Cube.Core.Math.Base;
using Cube.Drivers.StandIn;
using Cube.Driver.OpenGL.Services;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.BaseAssets;
using Cube.GameSystems.Game.BaseAssets.Animations;
using Cube.GameSystems.Game.Enums;
using Cube.GameSystems.Game.Tilemaps;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class RenderTests : WorldFixture
{
    /// <summary>
    /// The shaders built from these declarations accept the material uniforms. A name the shader
    /// does not declare stays unset, as AUniformTheShaderDoesNotDeclareIsSkipped checks.
    /// </summary>
    private static readonly string[] MaterialUniforms =
    [
        "sampler2D u_TextureUnits[16]", "int u_TexturesBound[16]", "vec4 u_MaterialColor",
        "vec2 v_MaterialTextureTiling", "vec2 v_MaterialUVOffset"
    ];

    private readonly CameraComponent _camera;

    /// <summary>
    /// Every test needs the camera, because the draws take their view and projection matrices from
    /// it.
    /// </summary>
    public RenderTests() => _camera = World.CreateCamera("Camera").GetComponent<CameraComponent>()!;

    [Fact]
    public void AMeshReachesTheRendererWithItsCameraTransformAndMaterial()
    {
        _camera.ClearColor = new Color4(0, 0, 1, 1);
        Texture2D albedo = new(8, 8), diffuse = new(4, 4);
        Material material = new(ShaderDeclaring(MaterialUniforms))
        {
            Color = new Color4(1, 0, 0, 1), Tiling = new Vector2(2, 3), UvOffset = new Vector2(0.5f, 0.25f)
        };
        // Albedo goes to texture slot 0 and Diffuse to slot 1. So u_TextureUnits begins [0, 1, 0]
        // and u_TexturesBound flags only the first two slots as [1, 1, 0].
        material.SetTexture(MaterialTextureType.Albedo, albedo);
        material.SetTexture(MaterialTextureType.Diffuse, diffuse);
        IEntity mesh = AddMesh("Mesh", material);
        mesh.GetComponent<TransformComponent>()!.Position = new Vector3(3, 4, 0);

        StandInDraw draw = Assert.Single(Frame());
        var program = (StandInShaderProgram)material.Shader.Internal;

        Assert.Equal(new Color4(0, 0, 1, 1), Context.ClearColor);
        Assert.Equal(_camera.ViewMatrix, draw.UniformBufferData["m_ViewMatrix"]);
        Assert.Equal(_camera.ProjectionMatrix, draw.UniformBufferData["m_ProjectionMatrix"]);
        // Rotation and scale are left at their defaults, so the model matrix is only the
        // translation.
        Assert.Equal(Matrix4.CreateTranslation(new Vector3(3, 4, 0)), draw.UniformBufferData["m_ModelMatrix"]);
        Assert.Same(program, draw.ShaderProgram);
        Assert.Equal([0, 1, 0], ((int[])program.ValueOf("u_TextureUnits")!)[..3]);
        Assert.Equal([1, 1, 0], ((int[])program.ValueOf("u_TexturesBound")!)[..3]);
        Assert.Equal(new Color4(1, 0, 0, 1), program.ValueOf("u_MaterialColor"));
        Assert.Equal(new Vector2(2, 3), program.ValueOf("v_MaterialTextureTiling"));
        Assert.Equal(new Vector2(0.5f, 0.25f), program.ValueOf("v_MaterialUVOffset"));
        Assert.Same(albedo.Internal, draw.Textures[0]);
        Assert.Same(diffuse.Internal, draw.Textures[1]);
        // Six indices make two triangles, and a null instance count means the draw is not
        // instanced.
        Assert.Equal((Cube.Core.Driver.Graphics.Enums.PrimitiveType.Triangles, 6, (int?)null),
            (draw.PrimitiveType, draw.IndexCount, draw.InstanceCount));
    }

    [Fact]
    public void AnUnsetMaterialRendersWithTheDefaultOne()
    {
        AddMesh("Mesh", null);

        StandInDraw draw = Assert.Single(Frame());

        Assert.Same(AssetManager.DefaultShader.Internal, draw.ShaderProgram);
        // The default texture is placed at the Diffuse slot's index, not at slot 0.
        Assert.Same(AssetManager.DefaultTexture.Internal, draw.Textures[(int)MaterialTextureType.Diffuse]);
        Assert.Equal(Color4.White, ((StandInShaderProgram)draw.ShaderProgram!).ValueOf("u_MaterialColor"));
    }

    [Fact]
    public void AUniformTheShaderDoesNotDeclareIsSkipped()
    {
        Shader shader = ShaderDeclaring("vec4 u_MaterialColor");
        AddMesh("Mesh", new Material(shader));

        Assert.Single(Frame());
        Assert.Null(shader.Internal["v_MaterialTextureTiling"]);
    }

    [Fact]
    public void CulledAndInactiveEntitiesDrawNothing()
    {
        IEntity culled = AddMesh("Culled", null);
        AddMesh("Inactive", null).IsActive = false;

        World.Update(0);
        // The flag is set between Update and Render, so it is the value Render sees for this
        // frame.
        culled.GetComponent<CullingComponent>()!.IsCulled = true;
        World.Render();

        Assert.Empty(Context.Draws);
    }

    [Fact]
    public void ASpriteGetsItsMaterialAndACentredTransformAndDrawsAsTriangles()
    {
        Texture2D texture = new(64, 32);
        IEntity entity = World.CreateEntity("Sprite");
        entity.GetComponent<TransformComponent>()!.Position = new Vector3(100, 50, 0);
        SpriteComponent sprite = entity.AddComponent<SpriteComponent>();
        (sprite.Sprite, sprite.Scale, sprite.ZOrder) = (new Sprite(texture, 32, 16), new Vector2(2, 3), 5);

        StandInDraw draw = Assert.Single(Frame());
        Material material = entity.GetComponent<MaterialComponent>()!.Material;
        TransformComponent transform = entity.GetComponent<TransformComponent>()!;

        Assert.Same(texture, material.Textures[MaterialTextureType.Albedo]);
        Assert.Same(AssetManager.DefaultShader, material.Shader);
        Assert.Equal(new Vector3(64, 48, 1), transform.Scale);
        // The model matrix puts the quad's centre (0.5, 0.5) on the entity position (100, 50), so
        // the sprite is centred on it, not anchored at a corner.
        Assert.Equal(new Vector3(100, 50, 5), Vector3.TransformPosition(new Vector3(0.5f, 0.5f, 0), transform.ModelMatrix));
        Assert.Equal((Cube.Core.Driver.Graphics.Enums.PrimitiveType.Triangles, 6), (draw.PrimitiveType, draw.IndexCount));
    }

    [Fact]
    public void ASpriteWithoutSpriteOrScaleUsesTheDefaultTexture()
    {
        IEntity entity = World.CreateEntity("Sprite");
        entity.AddComponent<SpriteComponent>();

        Frame();

        Assert.Same(AssetManager.DefaultTexture,
            entity.GetComponent<MaterialComponent>()!.Material.Textures[MaterialTextureType.Albedo]);
        // With no sprite and no scale, the transform scale stays at one.
        Assert.Equal(Vector3.One, entity.GetComponent<TransformComponent>()!.Scale);
    }

    [Fact]
    public void AnAnimatedSpriteShowsItsCurrentTileAndMovesOnAsTimePasses()
    {
        // A 128x64 sheet of 32x32 frames: 4 tiles across, 2 down; tile 0 is the top left.
        Animation2D animation = new(32, 32);
        animation.Play(new Animation2DSequence([0, 5], 10));
        IEntity entity = World.CreateEntity("Sprite");
        SpriteComponent sprite = entity.AddComponent<SpriteComponent>();
        (sprite.Sprite, sprite.Animation) = (new Sprite(new Texture2D(128, 64), 128, 64), animation);

        // Time.Update is called before each step, so the animation sees the 20 ms that pass
        // between the two steps.
        Time.Update();
        Frame();
        Material material = entity.GetComponent<MaterialComponent>()!.Material;
        (Vector2 Tiling, Vector2 UvOffset) first = (material.Tiling, material.UvOffset);
        Thread.Sleep(20);
        Time.Update();
        Frame();
        Frame();

        // The scale comes from the 32x32 animation frame, not from the 128x64 sprite region.
        Assert.Equal(new Vector3(32, 32, 1), entity.GetComponent<TransformComponent>()!.Scale);
        // Tiling is one frame of the sheet: 32/128 = 0.25 wide and 32/64 = 0.5 high. Tile 0 is on
        // the top row, so its V offset is 0.5.
        Assert.Equal((new Vector2(0.25f, 0.5f), new Vector2(0, 0.5f)), first);
        Assert.Equal(5, animation.Current!.CurrentTileIndex);
        // Tile 5 is column 5 % 4 = 1 and row 5 / 4 = 1. That gives U offset 1 * 0.25 and, on the
        // bottom row, V offset 0.
        Assert.Equal(new Vector2(0.25f, 0), material.UvOffset);
    }

    [Fact]
    public void ATilemapNeedsAShader()
    {
        World.CreateEntity("Tiles").AddComponent<TilemapComponent>().Tilemap = new Tilemap();

        // A tilemap with no shader makes Update throw.
        Assert.Throws<InvalidOperationException>(() => World.Update(0));
    }

    [Fact]
    public void ATilemapDrawsEachLayerInstancedAndPicksUpChangedTiles()
    {
        Texture2D tileset = new(256, 128);
        Tilemap tilemap = new();
        tilemap.Tilesets.Add(new Tileset(tileset, new Size(16, 32)));
        // Layer 0 has six cells, one of them -1, so it draws five instances. Layer 1 draws one
        // instance.
        tilemap.Layers.Add(new TilemapLayer(new[,] { { 0, 1, 2 }, { 3, -1, 4 } }));
        tilemap.Layers.Add(new TilemapLayer(new[,] { { -1, 7 } }));
        TilemapComponent tiles = World.CreateEntity("Tiles").AddComponent<TilemapComponent>();
        (tiles.Tilemap, tiles.Shader) = (tilemap, ShaderDeclaring("sampler2D u_TilesetTexture", "vec2 v_TileSize"));
        var program = (StandInShaderProgram)tiles.Shader.Internal;

        List<StandInDraw> draws = Frame();
        tilemap.Layers[1].Tiles[0, 0] = 6;
        // The changed tile is picked up only after RefreshTilemap, which raises layer 1 from one
        // instance to two.
        tiles.RefreshTilemap();
        List<StandInDraw> refreshed = Frame();

        Assert.Equal([5, 1], draws.Select(draw => draw.InstanceCount));
        Assert.All(draws, draw => Assert.Equal(6, draw.IndexCount));
        Assert.Same(tileset.Internal, draws[0].Textures[0]);
        Assert.Same(program, draws[0].ShaderProgram);
        Assert.Equal(0, program.ValueOf("u_TilesetTexture"));
        // The tile size is given in UV units: 16/256 = 0.0625 wide and 32/128 = 0.25 high.
        Assert.Equal(new Vector2(16 / 256f, 32 / 128f), program.ValueOf("v_TileSize"));
        Assert.Equal([5, 2], refreshed.Select(draw => draw.InstanceCount));
    }
}
