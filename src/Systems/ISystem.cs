using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

/// <summary>Defines a contract for systems that process entities each frame.</summary>
public interface ISystem
{
    /// <summary>Gets the list of systems that this system overrides.</summary>
    public List<Type> SystemOverrides { get; }

    /// <summary>Indicates whether the system should be rendered each frame.</summary>
    public bool RenderEnabled { get; }

    /// <summary>Indicates whether the system should be updated each frame.</summary>
    public bool UpdateEnabled { get; }

    /// <summary>Updates a single entity.</summary>
    /// <param name="entity">The entity to update.</param>
    /// <param name="deltaTime">The time elapsed since the last update, in seconds.</param>
    public void Update(IEntity entity, double deltaTime);

    /// <summary>Renders a single entity.</summary>
    /// <param name="entity">The entity to render.</param>
    public void Render(IEntity entity);

    /// <summary>Determines whether this system can process the specified entity.</summary>
    /// <param name="entity">The entity to check.</param>
    /// <returns>True if this system can process the entity; otherwise, false.</returns>
    public bool CanProcess(IEntity entity);
}

/// <summary>Defines a system that processes the entities holding a <typeparamref name="TComponent"/>.</summary>
public interface ISystem<TComponent> : ISystem where TComponent : class, IComponent
{
}
