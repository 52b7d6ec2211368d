using Cube.Core.Driver.Sounds.Enum;
using Cube.Drivers.StandIn;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.GameSystems.Game.Sounds;
using Cube.Sounds.Driver;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class SoundTests : WorldFixture
{
    /// <summary>
    /// Each test gets a camera, because a world update without one logs an error and runs no
    /// system.
    /// </summary>
    public SoundTests() => World.CreateCamera("Camera");

    private (SoundEmitterComponent Component, StandInSoundEmitter Emitter) EmitterAt(float x, bool background = false)
    {
        IEntity entity = World.CreateEntity($"Emitter at {x}");
        entity.GetComponent<TransformComponent>()!.Position = new Vector3(x, 0, 0);
        SoundEmitterComponent component = entity.AddComponent<SoundEmitterComponent>();
        (component.MaxPlayDistance, component.BackgroundSound) = (10, background);
        return (component, (StandInSoundEmitter)component.SoundEmitter!);
    }

    [Fact]
    public void AnEmitterNeedsASoundDriver()
    {
        // xUnit builds a new fixture for each test, so the driver cleared here is set again before
        // the next test runs.
        SoundApi.SetDriver(null!);

        Assert.Throws<InvalidOperationException>(() => new SoundEmitterComponent());
    }

    [Fact]
    public void EmittersPlayWithinMaxPlayDistanceOfTheCameraAndStopBeyond()
    {
        var inside = EmitterAt(3);
        // An emitter exactly at the maximum distance still plays, so the limit is inclusive.
        var at = EmitterAt(10);
        var beyond = EmitterAt(20);
        var background = EmitterAt(20, background: true);
        (beyond.Component.AutoPlay, background.Component.AutoPlay) = (true, true);

        World.Update(0);

        Assert.True(inside.Emitter.IsPlaying);
        Assert.True(at.Emitter.IsPlaying);
        Assert.False(beyond.Emitter.IsPlaying);
        Assert.True(background.Emitter.IsPlaying);
        Assert.Equal(new Vector3(-3, 0, 0), inside.Emitter.Position);
    }

    [Fact]
    public void SoundsAndModesReachTheEmitter()
    {
        var (component, emitter) = EmitterAt(0);
        StandInSound step = new("step");
        StandInSoundGroup group = new(new StandInSound("a"), new StandInSound("b"));

        component.AddSound(new Sound(step));
        component.AddSound(group);
        component.CueMode = CueMode.Random;
        component.PlayMode = PlayMode.Loop;

        Assert.Equal([step, group], emitter.Cue);
        Assert.Equal((CueMode.Random, PlayMode.Loop), (emitter.CueMode, emitter.PlayMode));
    }
}
