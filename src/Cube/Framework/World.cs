/*
 * Holds one scene's entities and runs them through a fixed set of systems each frame. The
 * constructor needs a graphics driver to be set already, and it registers the built-in systems
 * with their priority numbers. Components get their one-time initialization on the first Update or
 * Build. Each frame runs Update, which calls BeginFrame, the fixed-step pass, the variable update
 * and the update hook, and then Render, which calls the render systems, the render hook and
 * EndFrame. Both Update and Render do nothing without a camera, so BeginFrame and EndFrame stay
 * paired.
 */
namespace Cube.Framework;

using Cube.Core.Driver.Graphics;
using Cube.Core.Logging;
using Cube.Framework.Components;
using Cube.Framework.Entities;
using Cube.Framework.Systems;
using Cube.Graphics.Driver;
using Cube.Driver.OpenGL.Services;

/// <summary>
/// The world is the main container for all entities and systems in the game.
///
/// - It holds the entities and systems.
/// - It is responsible for updating and rendering the entities.
/// </summary>
public sealed class World : IWorld
{
    /// <summary>
    /// Set once by Dispose so that a second call, such as the one from the finalizer, returns at
    /// once.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// Stays false until the first Update or Build, so components of entities added after
    /// construction still get initialized.
    /// </summary>
    private bool _initialized;

    private readonly ISystemManager _systemManager;

    /// <summary>
    /// Set only by CreateCamera, and AddEntity uses it to turn away a second entity that carries a
    /// CameraComponent.
    /// </summary>
    private Cube.Framework.Entities.IEntity? _cameraEntity;

    /// <summary>
    /// Unique identifier for the world
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Static, so one hook serves every World. It runs at the end of construction, after the
    /// built-in systems are registered, so it can add or replace systems.
    /// </summary>
    public static Action<ISystemManager, IGraphicsApiContext, IWorld>? OnWoldCreated { get; set; }
    public Action<IWorld, float>? OnWorldUpdate { get; set; }
    public Action<IWorld>? OnWorldRender { get; set; }

    /// <summary>
    /// Fixed time step for the world
    /// </summary>
    public double FixedTimeStep { get; set; } = 1.0 / 60.0;

    private readonly IGraphicsApiContext _graphicsApiContext;

    private readonly List<Cube.Framework.Entities.IEntity> _entities;
    /// <summary>
    /// Time left over from earlier frames that was too short to fill one fixed step; it carries
    /// across Update calls.
    /// </summary>
    private double _accumulator;
    /// <summary>
    /// Starts at 0, and because GetNextEntityId increments before it returns, the first id given
    /// out is 1.
    /// </summary>
    private int _nextEntityId;

    public World()
    {
        _systemManager = new SystemManager();

        // Fails construction with an exception when no driver is set, rather than leaving a null
        // graphics context.
        _graphicsApiContext = GraphicsApi.GraphicsDriver?.Context ?? throw new InvalidOperationException("Graphics driver is not set please set by calling GraphicsApi.SetDriver()");
        _entities = [];

        Id = Guid.NewGuid();

        // The chain relies on AddSystem returning the manager. Several systems share priority
        // 1600, including EntityBehaviorSystem, which is registered last.
        _ = _systemManager.AddSystem(new CullingSystem(this), 200)
            .AddSystem(new TransformSystem(_graphicsApiContext), 400)
            .AddSystem(new MaterialSystem(_graphicsApiContext), 800)
            .AddSystem(new CameraSystem(_graphicsApiContext), 1600)
            .AddSystem(new MeshSystem(_graphicsApiContext), 1600)
            .AddSystem(new SpriteSystem(_graphicsApiContext), 1600)
            .AddSystem(new TilemapSystem(_graphicsApiContext), 3200)
            .AddSystem(new Animation2DSystem(), 3200)
            .AddSystem(new AnimatorSystem(), 3200)
            .AddSystem(new SoundEmitterSystem(), 6400)
            .AddSystem(new EntityBehaviorSystem(), 1600);

        OnWoldCreated?.Invoke(_systemManager, _graphicsApiContext, this);

        _initialized = false;
    }

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity CreateCamera(string name = "Camera", Cube.Framework.Entities.IEntity? parent = null)
    {
        if (_cameraEntity != null)
        {
            Log.LogError<World>("Actually only one camera is supported in the world", this);
            return _cameraEntity;
        }

        // The callback runs after AddEntity, so the CullingComponent it reads already exists.
        // CameraComponent is added only after that, which keeps AddEntity's camera check from
        // rejecting this entity.
        var cameraEntity = CreateEntity(name, parent, (entity) =>
        {
            _ = entity.AddComponent<CameraComponent>();
            // The camera should never be culled because it is moved every frame
            entity.GetComponent<CullingComponent>().IsCulled = false;
        });
        _cameraEntity = cameraEntity;

        return cameraEntity;
    }

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity CreateEntity(string name, Cube.Framework.Entities.IEntity? parent = null)
    {
        var entity = new Cube.Framework.Entities.Entity(this, name, parent);
        _ = AddEntity(entity);

        return entity;
    }

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity CreateEntity<TEntityBehavior>(string name, Cube.Framework.Entities.IEntity? parent = null) where TEntityBehavior : Cube.Framework.Entities.EntityBehavior
    {
        // Needs a public parameterless constructor on TEntityBehavior. OnStart runs only after the
        // entity is in the world and known to the systems.
        var behavior = Activator.CreateInstance<TEntityBehavior>();
        behavior.Initialize(this, name, parent);

        _ = AddEntity(behavior.Entity);
        behavior.OnStart();

        return behavior.Entity;
    }

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity CreateEntity(string name, Cube.Framework.Entities.IEntity? parent, Action<Cube.Framework.Entities.IEntity>? entityCallback)
    {
        var entity = new Cube.Framework.Entities.Entity(this, name, parent);
        _ = AddEntity(entity);
        if (entityCallback != null)
        {
            entityCallback(entity);
        }
        return entity;
    }

    /// <inheritdoc/>
    public IWorld AddEntity(Cube.Framework.Entities.IEntity entity)
    {
        // Adding the same entity twice is ignored, so the systems never see a duplicate.
        if (_entities.Contains(entity))
        {
            return this;
        }

        // Transform and Culling components are added before the camera check, so an entity that
        // gets turned away below still keeps them.
        if (!entity.HasComponent<TransformComponent>())
        {
            _ = entity.AddComponent<TransformComponent>();
        }

        if (!entity.HasComponent<CullingComponent>())
        {
            _ = entity.AddComponent<CullingComponent>();
        }

        if (entity.HasComponent<CameraComponent>() && _cameraEntity != null)
        {
            Log.LogError<World>("Only one camera is supported in the world. Entity will be discarded", this);
            return this;
        }

        _entities.Add(entity);
        _systemManager.AddEntity(entity);
        return this;
    }

    /// <inheritdoc/>
    public IWorld RemoveEntity(Cube.Framework.Entities.IEntity entity)
    {
        // Both steps run even when the entity was never added; List.Remove just returns false in
        // that case.
        _ = _entities.Remove(entity);
        _systemManager.RemoveEntity(entity);
        return this;
    }

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity? GetEntityByLabel(string label) => _entities.FirstOrDefault(x => x.Label == label);

    /// <inheritdoc/>
    public Cube.Framework.Entities.IEntity? GetEntityById(int id) => _entities.FirstOrDefault(x => x.Id == id);

    public Cube.Framework.Entities.IEntity? GetCamera() => _cameraEntity;

    /// <inheritdoc/>
    public void Update(double deltaTime)
    {
        if (!_initialized)
        {
            // Runs only once. Build may already have set the flag, and then this step is skipped.
            Initialize();
            _initialized = true;
        }

        if (_cameraEntity == null)
        {
            Log.LogError<World>("Camera is not set in the world, please create one by calling CreateCamera()", this);
            return;
        }

        // BeginFrame runs only with a camera, as Render calls EndFrame only then.
        _graphicsApiContext.BeginFrame();

        // The fixed-step pass runs on this thread before UpdateSystems, so the two never overlap
        // and its exceptions reach the caller.
        UpdateFixedTime(deltaTime);

        _systemManager.UpdateSystems(deltaTime);
        // The hook gets the frame time cast to float, after all systems have updated.
        OnWorldUpdate?.Invoke(this, (float)deltaTime);
    }

    /// <inheritdoc/>
    public void Render()
    {
        if (_cameraEntity == null)
        {
            Log.LogError<World>("Camera is not set in the world, please create one by calling CreateCamera()", this);
            return;
        }

        _systemManager.RenderSystems();
        OnWorldRender?.Invoke(this);
        // Closes the frame that Update opened. Calling Render without Update leaves EndFrame
        // without a matching BeginFrame.
        _graphicsApiContext.EndFrame();
    }

    ~World()
    {
        Dispose();
    }

    #region Scene management

    /// <summary>
    /// Finds an entity by its label
    /// </summary>
    /// <param name="label">The label that is used to find</param>
    /// <returns>The found entity or null if not found</returns>
    public Cube.Framework.Entities.IEntity? FindEntityByLabel(string label)
    {
        return _entities.FirstOrDefault(x => x.Label == label);
    }

    public void Build()
    {
        if (!_initialized)
        {
            Initialize();
            _initialized = true;
        }

        // Build uses the global Time.DeltaTime instead of a value from the caller.
        Update(Time.DeltaTime);
        Render();
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        // Entities are disposed before the system manager, and the list is then cleared so that
        // nothing can reach disposed entities.
        foreach (var entity in _entities)
        {
            entity.Dispose();
        }

        _entities.Clear();
        _systemManager.Dispose();
        _disposed = true;

        GC.SuppressFinalize(this);
    }

    private void Initialize()
    {
        // load components resources
        foreach (var component in _entities
            .SelectMany(x => x.GetComponents())
            .Where(x => x is IInitializableComponent)
            .Cast<IInitializableComponent>())
        {
            component?.Initialize();
        }
    }

    private void UpdateFixedTime(double deltaTime)
    {
        _accumulator += deltaTime;

        // With the default step of 1/60 ≈ 0.0167 and a frame of 0.04, the accumulator runs two
        // fixed steps and leaves ≈ 0.0067.
        while (_accumulator >= FixedTimeStep)
        {
            _systemManager.FixedUpdateSystems(FixedTimeStep);
            _accumulator -= FixedTimeStep;
        }

        // The fraction of a step still left over, here 0.0067 / 0.0167 ≈ 0.4, which lets systems
        // blend between the last two fixed states.
        double alpha = _accumulator / FixedTimeStep;
        _systemManager.InterpolateSystems(alpha);
    }
    #endregion

    #region Internal methods

    /// <summary>
    /// Ids count up and are never reused, so a removed entity's id is not given out again.
    /// </summary>
    internal int GetNextEntityId() => ++_nextEntityId;

    /// <summary>
    /// Touches only the system manager and never the _entities list, so the entity's membership in
    /// the world does not change.
    /// </summary>
    internal void UpdateWorldEntity(Cube.Framework.Entities.IEntity entity, bool remove)
    {
        if (remove)
        {
            _systemManager.RemoveEntity(entity);
            return;
        }
        _systemManager.AddEntity(entity);
    }
    #endregion
}
