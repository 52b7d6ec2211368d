using Cube.Drivers.StandIn;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.BaseAssets;
using Cube.Graphics.Models.Shapes;
using Cube.Graphics.Driver;
using Cube.Sounds.Driver;

// The drivers, the event bus and the clock are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cube.Framework.Worlds.Tests;

/// <summary>A world on fresh stand-in drivers with a 1280x720 window, for each test.</summary>
public abstract class WorldFixture : IDisposable
{
    protected readonly StandInGraphicsDriver Graphics = new(1280, 720);
    protected readonly StandInSoundDriver Sound = new();
    protected readonly World World;

    protected WorldFixture()
    {
        GraphicsApi.SetDriver(Graphics);
        SoundApi.SetDriver(Sound);
        World = new World();
    }

    protected StandInGraphicsContext Context => Graphics.Context;

    /// <summary>A shader whose source declares just these uniforms, e.g. "vec2 v_TileSize".</summary>
    protected static Shader ShaderDeclaring(params string[] uniforms) =>
        new("", string.Join("\n", uniforms.Select(uniform => $"uniform {uniform};")));

    /// <summary>An entity drawing a quad with the given material.</summary>
    protected IEntity AddMesh(string name, Material? material)
    {
        IEntity entity = World.CreateEntity(name);
        entity.AddComponent<MeshComponent>().Mesh = new QuadMesh();
        entity.AddComponent<MaterialComponent>().Material = material!;
        return entity;
    }

    /// <summary>Runs one frame and returns the draws it made.</summary>
    protected List<StandInDraw> Frame()
    {
        int before = Context.Draws.Count;
        World.Update(0.016);
        World.Render();
        return Context.Draws.Skip(before).ToList();
    }

    /// <summary>Runs the action and returns what it wrote to the console.</summary>
    protected static string ConsoleOf(Action action)
    {
        TextWriter original = Console.Out;
        StringWriter output = new();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(original); }
        return output.ToString();
    }

    public void Dispose() => World.Dispose();
}
