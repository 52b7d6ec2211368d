using Cube.Framework.Worlds.Components;

namespace Cube.Framework.Worlds.Entities;

/// Represents a game object in the world.
public interface IEntity : IDisposable
{
    /// <summary>Gets the unique identifier of the entity.</summary>
    public int Id { get; }

    /// <summary>Gets the reference to the world containing the entity.</summary>
    public IWorld World { get; }

    /// <summary>Gets or sets the label of the entity.</summary>
    public string  Label  { get; set; }

    /// <summary>Gets or sets a value indicating whether the entity is active.
    /// 'Active' entities are updated and rendered by the world,
    /// while 'Inactive' entities are invisible in the world.</summary>
    public bool IsActive { get; set; }

    /// <summary>Gets or sets the parent entity of this entity.</summary>
    public IEntity? Parent { get; set; }

    /// <summary>Gets the child entities of this entity.</summary>
    public List<IEntity> Children { get; }

    /// <summary>Adds a component of type T to this entity.</summary>
    /// <typparam name="T">The type of component to add, which must implement <see cref="IComponent"/>.</typparam>
    public T AddComponent<T>() where T : class, IComponent;

    /// <summary>Adds a component instance to this entity.</summary>
    /// <typparam name="T">The type of component to add, which must implement <see cref="IComponent"/>.</typparam>
    /// <param name="instance">The instance of the component to add.</param>
    public T AddComponent<T>(T instance) where T : class, IComponent;

    /// <summary>Removes a component of type T from this entity.</summary>
    /// <typparam name="T">The type of component to remove, which must implement <see cref="IComponent"/>.</typparam>
    public void RemoveComponent<T>() where T : class, IComponent;

    /// <summary>Gets a component of type T from this entity.</summary>
    /// <typparam name="T">The type of component to retrieve, which must implement <see cref="IComponent"/>.</typparam>
    /// <returns>The component of type T if it exists; otherwise, null.</returns>
    public T? GetComponent<T>() where T : class, IComponent;

    /// <summary>Checks if this entity has a component of type T.</summary>
    /// <typparam name="T">The type of component to check, which must implement <see cref="IComponent"/>.</typparam>
    /// <returns>True if the entity has the component; otherwise, false.</returns>
    public bool HasComponent<T>() where T : class, IComponent;

    /// <summary>Checks if this entity has a component of the specified type.</summary>
    /// <param name="componentType">The type of the component to check.</param>
    /// <returns>True if the entity has a component of the specified type; otherwise, false.</returns>
    public bool HasComponent(Type componentType);

    /// <summary>Gets all components of this entity.</summary>
    /// <returns>A collection of all components of this entity.</returns>
    public IEnumerable<IComponent> GetComponents();
}
