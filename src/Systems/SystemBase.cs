using System.Collections.Generic;
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds.Systems;

/// <summary>
///     A base class of a system responsible for processing specific components within entities,
///     focusing solely on functionality without maintaining a collection of entities
/// </summary>
public abstract class SystemBase<TComponent> : ISystem<TComponent>, ISystem where TComponent : class, IComponent
{
    /// <summary>
    ///     Whether rendering should occur or not
    /// </summary>
    public bool RenderEnabled { get; }

    /// <summary>
    ///     Whether or not update should occur
    /// </summary>
    public bool UpdateEnabled { get; }

    /// <summary>
    ///     The systems that need to be overriden whenever this one is run
    /// </summary>
    public List<System.Type> SystemOverrides { get; }

    /// <summary>
    ///     Initializes a new instance of the <see cref="SystemBase{TComponent}" /> class
    /// </summary>
    protected SystemBase(bool renderEnabled, bool updateEnabled)
    {
        // These flags are fixed for the system's lifetime; the scheduler reads them to decide
        // whether Update and Render are called.
        RenderEnabled = renderEnabled;
        UpdateEnabled = updateEnabled;
        // The overrides list starts empty.
        SystemOverrides = [];
    }

    /// <summary>
    ///     Updates the functionality of the system with the state of the entity
    /// </summary>
    /// <param name="entity">The entity to operate on</param>
    /// <param name="deltaTime">The time delta since the last update</param>
    public virtual void Update(IEntity entity, double deltaTime)
    {
    }

    /// <summary>
    ///     Passes the entity to the functionality portion of the system
    /// </summary>
    /// <param name="entity">The entity to operate on</param>
    public virtual void Render(IEntity entity)
    {
    }

    /// <summary>
    ///     Determines if the entity can be processed
    /// </summary>
    /// <param name="entity">The entity</param>
    /// <returns>True if the entity can be processed</returns>
    public bool CanProcess(IEntity entity) => entity.HasComponent<TComponent>();

    /// <summary>
    ///     Determines if <typeparamref name="TSystem" /> needs no longer need processing
    /// </summary>
    protected void OverrideSystem<TSystem>() where TSystem : ISystem => SystemOverrides.Add(typeof(TSystem));

    /// <summary>
    ///     Determines if <typeparamref name="TSystem" /> needs to continue processing
    /// </summary>
    protected void RemoveOverride<TSystem>() where TSystem : ISystem => SystemOverrides.Remove(typeof(TSystem));
}
