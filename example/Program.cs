// Shows a World with a mesh, an animated sprite, a tilemap and two sound emitters on stand-in drivers.
using Cube.Assets;
using Cube.Core.Math.Base;
using Cube.Driver.OpenGL.Services;
using Cube.Drivers.StandIn;
using Cube.Framework.Worlds;
using Cube.Framework.Worlds.Components;
using Cube.GameSystems.Game.BaseAssets;
using Cube.GameSystems.Game.BaseAssets.Animations;
using Cube.GameSystems.Game.Sounds;
using Cube.GameSystems.Game.Tilemaps;
using Cube.Graphics.Driver;
using Cube.Graphics.Models.Shapes;
using Cube.Sounds.Driver;
using OpenTK.Mathematics;

// The drivers must be set before any asset is built, because Shader, Texture2D and QuadMesh create
// their GPU objects through GraphicsApi.Context in their constructors.
var graphics = new StandInGraphicsDriver(1280, 720);
GraphicsApi.SetDriver(graphics);
SoundApi.SetDriver(new StandInSoundDriver());

var world = new World();
world.CreateCamera("Camera");

var quad = world.CreateEntity("Quad");
quad.AddComponent<MeshComponent>().Mesh = new QuadMesh();
quad.AddComponent<MaterialComponent>().Material = new Material(AssetManager.DefaultShader);

// With 32x32 frames, the 128x64 sprite texture holds 4 columns and 2 rows of tiles. Tiles 0 to 3
// are its top row, each shown for 16 ms.
var animation = new Animation2D(32, 32);
animation.Play(new Animation2DSequence([0, 1, 2, 3], 16));
var sprite = world.CreateEntity("Sprite").AddComponent<SpriteComponent>();
sprite.Sprite = new Sprite(new Texture2D(128, 64), 128, 64);
sprite.Animation = animation;

var tilemap = new Tilemap();
// A 256x256 texture cut into 16x16 tiles gives 16 tiles per row.
tilemap.Tilesets.Add(new Tileset(new Texture2D(256, 256), new Size(16, 16)));
tilemap.Layers.Add(new TilemapLayer(new[,] { { 0, 1, 2 }, { 3, 4, 5 } }));     // 6 tiles
tilemap.Layers.Add(new TilemapLayer(new[,] { { -1, 7, -1 }, { 8, -1, -1 } })); // 2 tiles
var tilemapComponent = world.CreateEntity("Tilemap").AddComponent<TilemapComponent>();
tilemapComponent.Tilemap = tilemap;
tilemapComponent.Shader = new Shader("""
    #version 410 core
    layout (location = 0) in vec3 a_Position;
    uniform vec2 v_TileSize;
    void main() { gl_Position = vec4(a_Position.xy * v_TileSize, 0.0, 1.0); }
    """, """
    #version 410 core
    uniform sampler2D u_TilesetTexture;
    out vec4 o_Color;
    void main() { o_Color = texture(u_TilesetTexture, vec2(0.0)); }
    """);

StandInSoundEmitter AddEmitter(string name, Vector3 position)
{
    var entity = world.CreateEntity(name);
    // The null-forgiving operator relies on the entity already having a TransformComponent.
    // Without one, this throws NullReferenceException.
    entity.GetComponent<TransformComponent>()!.Position = position;
    var emitter = entity.AddComponent<SoundEmitterComponent>();
    emitter.AddSound(new Sound(new StandInSound(name)));
    return (StandInSoundEmitter)emitter.SoundEmitter!;
}
var emitters = new[]
{
    ("near", AddEmitter("near", new Vector3(5, 0, 0))),
    ("far", AddEmitter("far", new Vector3(500, 0, 0))),
};

for (int frame = 1; frame <= 3; frame++)
{
    // Draws keeps growing across frames, so the count taken before rendering lets Skip print only
    // this frame's draws.
    int drawsBefore = graphics.Context.Draws.Count;
    // Time.Update runs before world.Update so DeltaTime covers the previous frame. On frame 1 it
    // is the time since the clock started, because Millisecs starts at 0. The 20 ms sleep keeps
    // later deltas at roughly 0.02 s or more.
    Time.Update();
    world.Update(Time.DeltaTime);
    world.Render();
    Thread.Sleep(20);

    Console.WriteLine($"Frame {frame}");
    foreach (var draw in graphics.Context.Draws.Skip(drawsBefore))
    {
        // InstanceCount is null for draws made with DrawElements, printed as "-".
        string instances = draw.InstanceCount?.ToString() ?? "-";
        Console.WriteLine($"  draw {draw.PrimitiveType}, {draw.IndexCount} indices, instances {instances}");
    }
    foreach (var (name, emitter) in emitters)
    {
        Console.WriteLine($"  {name}: {(emitter.IsPlaying ? "playing" : "stopped")}");
    }
}

world.Dispose();
