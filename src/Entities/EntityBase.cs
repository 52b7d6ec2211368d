/*
 * Entity base that owns at most one component per type, links itself under a parent and tells its
 * World whenever the component set changes. Components are keyed by the generic type argument, so
 * a component added under a base or interface type is found only through that same type. The World
 * passed in must be the concrete World class, because adding and removing cast to it. Dispose
 * tears down the child tree before clearing its own state.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Cube.Framework.Worlds.Components;

namespace Cube.Framework.Worlds.Entities;

public abstract class EntityBase : IEntity
{
    public int Id { get; }
    public bool IsCulled { get; set; }
    public string Label { get; set; }
    public bool IsActive { get; set; }
    public IWorld World { get; }
    public IEntity? Parent { get; set; }
    public List<IEntity> Children { get; }

    private readonly ConcurrentDictionary<Type, IComponent> _components;

    private bool _disposed;

    protected EntityBase([DisallowNull] IWorld world,
        string name,
        IEntity? parent = null)
    {
        ArgumentNullException.ThrowIfNull(world);
        _components = new ConcurrentDictionary<Type, IComponent>();
        // The Id is drawn from the world first, so a null name can fall back to a label such as
        // "Entity-7".
        this.Id = world.GetNextEntityId();
        this.Children = new List<IEntity>();
        
        this.World = world;
        this.Label = name ?? $"Entity-{this.Id}";
        this.IsActive = true;
        this.IsCulled = false;
        this.Parent = parent;

        // The parent's Children list gains this entity as soon as it is constructed.
        this.Parent?.Children.Add(this);
    }

    public T AddComponent<T>() where T : class, IComponent
    {
        // Adding a type that is already present returns the existing instance and creates nothing.
        if (_components.TryGetValue(typeof(T), out IComponent? component))
        { return (T)component; }

        T instance = Activator.CreateInstance<T>()
                     ?? throw new InvalidOperationException("Failed to create component of type " + typeof(T).Name);
        _components.TryAdd(typeof(T), instance);
        // Owner is set before the world update runs.
        instance.Owner = this;
        ((World)this.World).UpdateWorldEntity(this, false);

        return instance;
    }

    public T AddComponent<T>(T instance) where T : class, IComponent
    {
        ArgumentNullException.ThrowIfNull(instance);
        
        // An existing component of type T wins, and the passed instance is then left unattached
        // with its Owner untouched.
        if (_components.TryGetValue(typeof(T), out IComponent? component))
        { return (T)component; }
        
        _components.TryAdd(typeof(T), instance);
        instance.Owner = this;
        ((World)this.World).UpdateWorldEntity(this, false);

        return instance;
    }
    
    public void RemoveComponent<T>() where T : class, IComponent
    {
        if (!_components.ContainsKey(typeof(T))) { return; }
        
        ((World)this.World).UpdateWorldEntity(this, true);
        _components.TryRemove(typeof(T), out _);
        ((World)this.World).UpdateWorldEntity(this, false);
    }
    
    public T? GetComponent<T>() where T : class, IComponent
    {
        if (_components.TryGetValue(typeof(T), out IComponent? component))
        {
            return (T)component;
        }
        return null;
    }

    public bool HasComponent<T>() where T : class, IComponent => _components.ContainsKey(typeof(T));
    public bool HasComponent(Type componentType) => _components.ContainsKey(componentType);

    public IEnumerable<IComponent> GetComponents() => _components.Values;

    public void Dispose()
    {
        if (_disposed) { return; }

        // Children are disposed recursively first, and a second Dispose call returns early.
        foreach (IEntity child in this.Children)
        {
            child.Dispose();
        }

        this.Children.Clear();
        _components.Clear();
        _disposed = true;
        GC.SuppressFinalize(this);
    }
}
