using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Components;

/// <summary>Defines a contract for components in an entity-component system.
/// Components are data containers that are attached to <see cref="IEntity"/> instances to define their behavior and appearance.</summary>
public interface IComponent
{
    /// <summary>Gets or sets the owner entity of the component.</summary>
    public IEntity Owner { get; set; }
}

/// <summary>Interface for components that require initialization.</summary>
public interface IInitializableComponent : IComponent
{
    /// <summary>Performs the initialization for this component.</summary>
    void Initialize();
}
