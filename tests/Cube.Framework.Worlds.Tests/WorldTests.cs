using Cube.Core.Math.Base;
using Cube.Drivers.StandIn;
using Cube.Driver.OpenGL.Services;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Systems;
using Cube.GameSystems.Game.BaseAssets;
using Cube.GameSystems.Game.Tilemaps;
using Cube.Graphics.Models.Shapes;
using Cube.Graphics.Driver;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class WorldTests : WorldFixture
{
    [Fact]
    public void WorldNeedsAGraphicsDriver()
    {
        GraphicsApi.SetDriver(null!);
        var error = Assert.Throws<InvalidOperationException>(() => new World());
        Assert.Contains("GraphicsApi.SetDriver", error.Message);
    }

    [Fact]
    public void AFrameRunsTheEightSystems()
    {
        World.CreateCamera("Camera").GetComponent<CameraComponent>()!.ClearColor = new Color4(0.1f, 0.2f, 0.3f, 1);
        IEntity mesh = AddMesh("Mesh", new Material(ShaderDeclaring("vec4 u_MaterialColor")));
        World.CreateEntity("Sprite").AddComponent<SpriteComponent>();
        Tilemap tilemap = new();
        tilemap.Tilesets.Add(new Tileset(new Texture2D(32, 32), new Size(16, 16)));
        // One layer row of two cells, which the tilemap draw below expects as 2 instances.
        tilemap.Layers.Add(new TilemapLayer(new[,] { { 0, 1 } }));
        TilemapComponent tiles = World.CreateEntity("Tiles").AddComponent<TilemapComponent>();
        (tiles.Tilemap, tiles.Shader) = (tilemap, ShaderDeclaring("vec2 v_TileSize"));
        SoundEmitterComponent sound = World.CreateEntity("Sound").AddComponent<SoundEmitterComponent>();

        List<StandInDraw> draws = Frame();

        Assert.False(mesh.GetComponent<CullingComponent>()!.IsCulled);
        Assert.Equal(mesh.GetComponent<TransformComponent>()!.ModelMatrix, draws[0].UniformBufferData["m_ModelMatrix"]);
        // The material sets no colour, so the declared u_MaterialColor uniform is expected to
        // receive white.
        Assert.Equal(new Color4(1, 1, 1, 1), ((StandInShaderProgram)draws[0].ShaderProgram!).ValueOf("u_MaterialColor"));
        Assert.Equal(new Color4(0.1f, 0.2f, 0.3f, 1), Context.ClearColor);
        // Expected draws: the mesh, then another six-index draw without instancing, then one
        // instanced six-index draw of 2, one per tile cell.
        Assert.Equal(
            ["Triangles 6 ", "Triangles 6 ", "Triangles 6 2"],
            draws.Select(draw => $"{draw.PrimitiveType} {draw.IndexCount} {draw.InstanceCount}"));
        // The emitter plays although AutoPlay was never set in this test.
        Assert.True(((StandInSoundEmitter)sound.SoundEmitter!).IsPlaying);
    }

    [Fact]
    public void FirstUpdateInitializesTheComponentsPresentThen()
    {
        World.CreateCamera("Camera");
        SoundEmitterComponent early = World.CreateEntity("Early").AddComponent<SoundEmitterComponent>();
        early.AutoPlay = true;
        IEntity sprite = World.CreateEntity("Sprite");
        sprite.AddComponent<SpriteComponent>();

        World.Update(0);
        IEntity lateEntity = World.CreateEntity("Late");
        lateEntity.GetComponent<TransformComponent>()!.Position = new Vector3(100, 0, 0);
        SoundEmitterComponent late = lateEntity.AddComponent<SoundEmitterComponent>();
        (late.AutoPlay, late.BackgroundSound) = (true, true);
        // The late emitter is a background sound with AutoPlay on, so distance cannot stop it. It
        // stays silent because it was added after the first update.
        World.Update(0);

        Assert.True(((StandInSoundEmitter)early.SoundEmitter!).IsPlaying);
        // The sprite gained a material component during the first update.
        Assert.True(sprite.HasComponent<MaterialComponent>());
        Assert.False(((StandInSoundEmitter)late.SoundEmitter!).IsPlaying);
    }

    [Fact]
    public void UpdateWithoutACameraLogsAndRunsNoSystem()
    {
        IEntity entity = World.CreateEntity("Entity");

        string log = ConsoleOf(() => World.Update(0));

        Assert.Contains("[Error] World: Camera is not set", log);
        // IsCulled stays true, showing the culling system did not run.
        Assert.True(entity.GetComponent<CullingComponent>()!.IsCulled);
    }

    [Fact]
    public void SystemsRunInPriorityOrderWhateverTheOrderAdded()
    {
        List<string> calls = [];
        SystemManager manager = new SystemManager()
            .AddSystem(new RecordingSystem<MeshComponent>("late", calls), 800)
            .AddSystem(new RecordingSystem<TransformComponent>("early", calls), 200);
        Entity entity = new(World, "Entity");
        entity.AddComponent<MeshComponent>();
        entity.AddComponent<TransformComponent>();
        manager.AddEntity(entity);
        // Adding the same entity twice still leaves one call per system, as the exact list below
        // shows.
        manager.AddEntity(entity);

        manager.UpdateSystems(0);

        // Priority 200 runs before 800 even though its system was added second.
        Assert.Equal(["early", "late"], calls);
    }

    [Fact]
    public void BuildRunsOneFrame()
    {
        World.CreateCamera("Camera");
        AddMesh("Mesh", null);
        SoundEmitterComponent sound = World.CreateEntity("Sound").AddComponent<SoundEmitterComponent>();
        sound.AutoPlay = true;
        Time.Update();

        World.Build();

        // Build begins and ends exactly one frame and draws the mesh even with a null material.
        Assert.Equal((1, 1), (Context.FramesBegun, Context.FramesEnded));
        Assert.Single(Context.Draws);
        Assert.True(((StandInSoundEmitter)sound.SoundEmitter!).IsPlaying);
    }

    [Fact]
    public void DisposeDisposesEntitiesWithTheirChildrenAndClearsTheSystems()
    {
        World.CreateCamera("Camera");
        IEntity parent = World.CreateEntity("Parent");
        IEntity child = World.CreateEntity("Child", parent);
        child.AddComponent<MeshComponent>().Mesh = new QuadMesh();
        Entity grandchild = new(World, "Grandchild", child);
        grandchild.AddComponent<TransformComponent>();

        World.Dispose();
        // Building after Dispose draws nothing, since the systems were cleared.
        World.Build();

        Assert.Empty(parent.Children);
        Assert.Empty(child.GetComponents());
        // The grandchild was made with new Entity rather than CreateEntity, yet its components are
        // cleared as well.
        Assert.Empty(grandchild.GetComponents());
        Assert.Empty(Context.Draws);
    }

    /// <summary>
    /// Records its name once for each entity it updates, so the list shows the order in which
    /// systems ran.
    /// </summary>
    private sealed class RecordingSystem<T>(string name, List<string> calls) : SystemBase<T>(false, true)
        where T : class, IComponent
    {
        public override void Update(IEntity entity, double deltaTime) => calls.Add(name);
    }
}
