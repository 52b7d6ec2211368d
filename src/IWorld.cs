using Cube.Framework.Worlds.Entities;

namespace Cube.Framework.Worlds;

/// <summary>Represents a game world that manages entities and systems.</summary>
public interface IWorld : IDisposable
{
    /// <summary>Creates a new camera entity with the specified name and parent.</summary>
    /// <param name="name">The name of the camera entity.</param>
    /// <param name="parent">The parent entity of the camera entity.</param>
    /// <returns>A new camera entity.</returns>
    IEntity CreateCamera(string name, IEntity? parent = null);

    /// <summary>Creates a new entity in the game world.</summary>
    /// <param name="name">Name identifier for the entity.</param>
    /// <param name="parent">The parent entity.</param>
    /// <returns>The newly created entity.</returns>
    IEntity CreateEntity(string name, IEntity? parent = null);

    /// <summary>Adds an entity to the world.</summary>
    /// <param name="entity">The entity to be added.</param>
    IWorld AddEntity(IEntity entity);

    /// <summary>Removes an entity from the world.</summary>
    /// <param name="entity">The entity to be removed.</param>
    IWorld RemoveEntity(IEntity entity);

    /// <summary>Retrieves the current active camera entity in the world.</summary>
    /// <returns>The current active camera entity in the world.</returns>
    public IEntity GetCamera();

    /// <summary>Builds the game world by initializing all entities.</summary>
    public void Build();

    /// <summary>Updates all entities in the game world.</summary>
    /// <param name="deltaTime">The time since the last update.</param>
    public void Update(double deltaTime);

    /// <summary>Renders all entities in the game world.</summary>
    public void Render();

    /// <summary>
    /// Gets the next available entity ID
    /// </summary>
    /// <returns>The next available entity ID.</returns>
    public int GetNextEntityId();

    /// <summary>Finds an entity by its label.</summary>
    /// <param name="label">The label of the entity to find.</param>
    /// <returns>The entity with the specified label, or null if not found.</returns>
    public IEntity? FindEntityByLabel(string label);
}
