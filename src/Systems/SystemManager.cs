/*
 * Keeps systems by priority and, for each entity, the systems that accepted it, then drives the
 * update and render passes. AddEntity records the systems whose CanProcess accepts the entity at
 * that moment, so systems added later are not attached to entities already added. Each pass walks
 * the entities and, for each one, every system in ascending priority, running only those in that
 * entity's list and enabled for the pass. Because the passes go through the priority table, a
 * removed system stops running even though entity lists still hold it.
 */
using System.Diagnostics.CodeAnalysis;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

internal sealed class SystemManager : ISystemManager
{
    // Key: Priority.
    // Value: Systems with that priority.
    private readonly SortedDictionary<int, List<ISystem>>
        _systems = new SortedDictionary<int, List<ISystem>>();

    // Key: Entity.
    // Value: Systems for the entity.
    private readonly Dictionary<IEntity, List<ISystem>>
        _entitySystems = new Dictionary<IEntity, List<ISystem>>();

    public SystemManager AddSystem(in ISystem system, int priority = 0)
    {
        ArgumentNullException.ThrowIfNull(system);
        // Negative priorities are rejected, and systems with equal priority share a list and run
        // in insertion order.
        ArgumentOutOfRangeException.ThrowIfLessThan(priority, 0);

        if (!_systems.TryGetValue(priority, out List<ISystem>? systemList))
        {
            systemList = new List<ISystem>();
            _systems[priority] = systemList;
        }

        systemList.Add(system);

        return this;
    }

    public SystemManager RemoveSystem(in ISystem system)
    {
        ArgumentNullException.ThrowIfNull(system);

        // Removes the first occurrence from each priority bucket, and emptied buckets stay in the
        // table.
        foreach (KeyValuePair<int, List<ISystem>> systemList in _systems)
        {
            systemList.Value.Remove(system);
        }

        return this;
    }

    public void AddEntity(IEntity entity)
    {
        ArgumentNullException.ThrowIfNull(entity);
        
        foreach (KeyValuePair<int, List<ISystem>> systems in _systems)
        {
            // Systems are appended in priority order, and an entity that no system accepts gets no
            // entry and is never updated or rendered.
            foreach (ISystem system in systems.Value.Where(system => system.CanProcess(entity)))
            {
                if (!_entitySystems.TryGetValue(entity, out List<ISystem>? entitySystems))
                {
                    entitySystems = new List<ISystem>();
                    _entitySystems[entity] = entitySystems;
                }

                entitySystems.Add(system);
            }
        }
    }

    public void RemoveEntity(IEntity entity)
    {
        ArgumentNullException.ThrowIfNull(entity);
        
        _entitySystems.Remove(entity, out _);
    }

    public void UpdateSystems(in double deltaTime)
    {
        foreach ((IEntity entity, List<ISystem> systemList) in _entitySystems)
        {
            // For example, systems at priority 0 and 5 that both accepted the entity run 0 first
            // and then 5.
            foreach (ISystem entitySystem in 
                     from entitySystem in _systems.Values.SelectMany(systems => systems)
                     where entitySystem.UpdateEnabled
                           && systemList.Contains(entitySystem)
                     select entitySystem)
            {
                // Only IsActive is checked here, so culled entities are still updated.
                if (!entity.IsActive) { continue; }
                entitySystem.Update(entity, deltaTime);
            }
        }
    }

    public void RenderSystems()
    {
        foreach (KeyValuePair<IEntity, List<ISystem>> kvp in _entitySystems)
        {
            foreach (ISystem entitySystem in 
                     from entitySystem in _systems.Values.SelectMany(systems => systems)
                     where entitySystem.RenderEnabled
                           && kvp.Value.Contains(entitySystem)
                     select entitySystem)
            {
                // Culling affects only the render pass.
                if (!kvp.Key.IsActive 
                    || kvp.Key.GetComponent<CullingComponent>().IsCulled) { continue; }
                entitySystem.Render(kvp.Key);
            }
        }
    }

    public void Dispose()
    {
        _systems.Clear();
    }
}
