using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

/// <summary>Defines a contract for managing and executing game systems and entity lifecycles.
/// Responsible for coordinating system execution order, entity registration, and frame-based updates.</summary>
internal interface ISystemManager : IDisposable
{
    /// <summary>Adds a system to the manager with optional priority.</summary>
    /// <param name="system">The system to add to the manager.</param>
    /// <param name="priority">Priority level for execution order; default is zero.</param>
    /// <returns>This manager instance for method chaining.</returns>
    public SystemManager AddSystem(in ISystem system, int priority = 0);

    /// <summary>Removes a system from the manager.</summary>
    /// <remarks>This method is chainable.</remarks>
    /// <param name="system">System to remove from the manager.</param>
    /// <returns>This manager instance for method chaining.</returns>
    public SystemManager RemoveSystem(in ISystem system);

    /// <summary>Registers an entity with the system manager for target processing.</summary>
    /// <param name="entity">The entity to register with the systems.</param>
    public void AddEntity(IEntity entity);

    /// <summary>Unregisters an entity from the system manager.</summary>
    /// <param name="entity">The entity to unregister from the systems.</param>
    public void RemoveEntity(IEntity entity);

    /// <summary>Executes update logic for all registered systems and their associated entities.</summary>
    /// <param name="deltaTime">The elapsed time since the last frame update, in seconds.</param>
    public void UpdateSystems(in double deltaTime);

    /// <summary>Executes rendering or display logic for all registered systems and their associated entities.</summary>
    public void RenderSystems();
}
