/*
 * Runs a scene: entities live in a list and are also registered with a SystemManager that drives
 * culling, transform, material, camera, mesh, sprite, tilemap and sound systems, each at a
 * priority. The graphics driver context must be set before construction, and it is shared with
 * most systems. Update runs a one-time component initialization on its first call, then begins a
 * frame and updates the systems. Render draws through the systems and ends the frame. Both return
 * early unless a camera entity exists, and Build runs them as one step with Time.DeltaTime.
 */
using Cube.Core.Driver.Graphics;
using Cube.Core.Logging;
using Cube.Driver.OpenGL.Services;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Enums;
using Cube.Framework.Worlds.Systems;
using Cube.Graphics.Driver;

namespace Cube.Framework.Worlds;

public sealed class World : IWorld{
    private bool _disposed;
    private bool _initialized;
    /// <summary>
    /// Starts at 0, so the first id handed out by GetNextEntityId is 1.
    /// </summary>
    private int _nextEntityId;
    
    /// <summary>
    /// Holds the single camera the world supports; Update and Render do nothing while it is null.
    /// </summary>
    private Entity? _cameraEntity = null;

    private readonly IGraphicsApiContext _graphicsApiContext;
    private readonly SystemManager _systemManager = new ();
    private readonly List<IEntity> _entities = [];
    
    public World() {
        var graphicsApiContext = GraphicsApi.GraphicsDriver?.Context;
        if (graphicsApiContext == null) {
            // Any graphics setup must happen before a World is built, since the context is read
            // only here.
            throw new InvalidOperationException("Graphics driver is not set please set by calling GraphicsApi.SetDriver()");
        }
        _graphicsApiContext = graphicsApiContext;

        // Camera and mesh share one priority, and sprite and tilemap share another.
        _systemManager
            .AddSystem(new CullingSystem(this), (int)SystemPriority.Culling)
            .AddSystem(new TransformSystem(_graphicsApiContext), (int)SystemPriority.Transform)
            .AddSystem(new MaterialSystem(_graphicsApiContext), (int)SystemPriority.Shader)
            .AddSystem(new CameraSystem(_graphicsApiContext), (int)SystemPriority.BeforeRendering)
            .AddSystem(new MeshSystem(_graphicsApiContext), (int)SystemPriority.BeforeRendering)
            .AddSystem(new SpriteSystem(_graphicsApiContext), (int)SystemPriority.Rendering)
            .AddSystem(new TilemapSystem(_graphicsApiContext), (int)SystemPriority.Rendering)
            .AddSystem(new SoundEmitterSystem(), (int)SystemPriority.Audio);
        // Component initialization is deferred to the first Update or Build, so entities added
        // before then are included.
        _initialized = false;
    }
    /// <summary>
    /// Calls the same Dispose as explicit disposal; its _disposed flag makes a second call return
    /// at once.
    /// </summary>
    ~World(){
        Dispose();
    }

    public IEntity CreateCamera(string name, IEntity? parent = null) {
        if (_cameraEntity != null) {
            Log.LogError<World>("Actually only one camera is supported in the world", this);
            // A repeated call ignores the new name and parent and returns the existing camera.
            return _cameraEntity;
        }

        Entity camera = new(this, name, parent);
        camera.AddComponent<TransformComponent>();
        var cameraCulling = camera.AddComponent<CullingComponent>();
        camera.AddComponent<CameraComponent>();
        camera.AddComponent<SoundListenerComponent>();
        // Marks the camera itself as not culled.
        cameraCulling.IsCulled = false;
        // The camera is registered directly rather than through AddEntity, so AddEntity's
        // one-camera check does not reject it.
        _entities.Add(camera);
        _systemManager.AddEntity(camera);
        _cameraEntity = camera;
        
        return camera;
    }

    public IEntity CreateEntity(string name, IEntity? parent = null) {
        Entity entity = new(this, name, parent);
        AddEntity(entity);
        return entity;
    }
    
    public IWorld AddEntity(IEntity entity) {
        // Adding the same entity twice leaves the list and the systems unchanged.
        if(_entities.Contains(entity)) {
            return this;
        }
        if (!entity.HasComponent<TransformComponent>()) {
            entity.AddComponent<TransformComponent>();
        }

        if (!entity.HasComponent<CullingComponent>()) {
            entity.AddComponent<CullingComponent>();
        }

        // A second entity carrying a CameraComponent is unregistered from the systems and never
        // enters the list.
        if (entity.HasComponent<CameraComponent>()) {
            if(_cameraEntity != null) {
                Log.LogError<World>("Only one camera is supported in the world. Entity will be discarded", this);
                _systemManager.RemoveEntity(entity);
                return this;
            }
        }
        
        _entities.Add(entity);
        _systemManager.AddEntity(entity);
        return this;
    }
    
    public IWorld RemoveEntity(IEntity entity) {
        // Removing an entity that is not in the list still asks the system manager to unregister
        // it.
        _entities.Remove(entity);
        _systemManager.RemoveEntity(entity);
        return this;
    }
    
    public IEntity? GetEntityByLabel(string label) {
        // Returns the first entity whose label matches, or null when there is none.
        return _entities.FirstOrDefault(x => x.Label == label);
    }
    
    public IEntity? GetEntityById(int id) {
        return _entities.FirstOrDefault(x => x.Id == id);
    }
    
    public IEntity? GetCamera() {
        return _cameraEntity;
    }

    public void Update(double deltaTime) {
        if (!_initialized) {
            // Only components on entities already in the list at this point are initialized.
            Initialize();
            _initialized = true;
        }
        
        if (_cameraEntity == null) {
            Log.LogError<World>("Camera is not set in the world, please create one by calling CreateCamera()", this);
            return;
        }
        
        // The frame begins only with a camera, as Render ends it only then.
        _graphicsApiContext.BeginFrame();
        _systemManager.UpdateSystems(deltaTime);
    }

    public void Render() {
        if (_cameraEntity == null) {
            Log.LogError<World>("Camera is not set in the world, please create one by calling CreateCamera()", this);
            return;
        }
   
        // Systems draw before EndFrame closes the frame opened in Update.
        _systemManager.RenderSystems();
        _graphicsApiContext.EndFrame();
    }
    
    public int GetNextEntityId() {
        // Ids count up and are never reused, so a removed entity's id is not given out again.
        return ++_nextEntityId;
    }
    
    /// <summary>
    /// Performs the same first-match search as GetEntityByLabel.
    /// </summary>
    public IEntity? FindEntityByLabel(string label) {
        return _entities.FirstOrDefault(x => x.Label == label);
    }

    public void Dispose() {
        if (_disposed) return;

        // Entities are disposed before the system manager, and the list is cleared so they are not
        // disposed again.
        foreach (var entity in _entities) {
            entity.Dispose();
        }
        _entities.Clear();
        
        _systemManager.Dispose();
        _disposed = true;
        GC.SuppressFinalize(this);
    }
    
    public void Build() {
        if(!_initialized) {
            Initialize();
            _initialized = true;
        }
        
        // Update sees _initialized already set, so Initialize runs once per world.
        Update(Time.DeltaTime);
        Render();
    }

    private void Initialize() {
        // Initialize components
        foreach (var component in _entities.SelectMany(x => x.GetComponents())) {
            // Components that do not implement IInitializableComponent are skipped.
            if (component is not IInitializableComponent initializableComponent) {
                continue;
            }
           
            initializableComponent.Initialize();
        }
    }

    /// <summary>
    /// Changes only the system registrations; the entity list is left as it is.
    /// </summary>
    internal void UpdateWorldEntity(IEntity entity, bool remove) {
        if (remove) {
            _systemManager.RemoveEntity(entity);
            return;
        }
        _systemManager.AddEntity(entity);
    }
}
