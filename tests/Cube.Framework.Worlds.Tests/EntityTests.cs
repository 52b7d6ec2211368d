/*
 * Tests entities in a world. They are added, found by label or id, and removed, and an unnamed one
 * gets a generated label. Only one camera is allowed, so a second camera entity is turned away.
 * Children are linked to their parent, and an entity holds one component per type. An inactive
 * entity is culled and draws nothing. EntityList refuses duplicates and keeps insertion order.
 */
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Systems;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class EntityTests : WorldFixture
{
    [Fact]
    public void EntitiesAreAddedFoundAndRemoved()
    {
        IEntity camera = World.CreateCamera("Camera");
        IEntity mesh = AddMesh("Mesh", null);
        IEntity unnamed = World.CreateEntity(null!);
        Entity added = new(World, "Added");
        // Adding the same entity a second time must not throw. The chained call shows that
        // AddEntity returns the world.
        World.AddEntity(added).AddEntity(added);

        Assert.Same(mesh, World.GetEntityByLabel("Mesh"));
        Assert.Same(mesh, World.FindEntityByLabel("Mesh"));
        Assert.Same(mesh, World.GetEntityById(mesh.Id));
        Assert.Same(camera, World.GetCamera());
        // A null label is replaced with "Entity-" followed by the entity's id.
        Assert.Equal($"Entity-{unnamed.Id}", unnamed.Label);
        // An entity built directly, not through CreateEntity, still ends up with a transform and a
        // culling component.
        Assert.True(added.HasComponent<TransformComponent>() && added.HasComponent<CullingComponent>());
        // Four entities were made above, and the next id is expected to be 5.
        Assert.Equal(5, World.GetNextEntityId());

        World.RemoveEntity(mesh);
        IEntity next = World.CreateEntity("Next");

        Assert.Null(World.FindEntityByLabel("Mesh"));
        Assert.Same(next, World.GetEntityById(next.Id));
        // The mesh was removed and only the camera is left, so the frame records no draw.
        Assert.Empty(Frame());
    }

    [Fact]
    public void AnEntityWithACameraIsRefusedOnceACameraExists()
    {
        World.CreateCamera("Camera");
        Entity other = new(World, "Other");
        // The refused camera's red clear colour must never reach the context. The clear colour
        // stays black, which is the first camera's colour.
        other.AddComponent<CameraComponent>().ClearColor = new Color4(1, 0, 0, 1);

        string log = ConsoleOf(() => World.AddEntity(other));
        Frame();

        Assert.Contains("Only one camera is supported", log);
        Assert.Null(World.FindEntityByLabel("Other"));
        Assert.Equal(Color4.Black, Context.ClearColor);
    }

    [Fact]
    public void ChildrenAreLinkedToTheirParent()
    {
        IEntity parent = World.CreateEntity("Parent");
        IEntity child = World.CreateEntity("Child", parent);

        Assert.Same(parent, child.Parent);
        Assert.Equal([child], parent.Children);
    }

    [Fact]
    public void ComponentsAreKeptOnePerType()
    {
        World.CreateCamera("Camera");
        IEntity entity = AddMesh("Mesh", null);
        MeshComponent mesh = entity.GetComponent<MeshComponent>()!;
        SpriteComponent sprite = new();

        // Adding a type that is already held returns the existing instance, even when a new
        // instance is passed in. A component of a new type is stored as given and gets the entity
        // as its Owner.
        Assert.Same(mesh, entity.AddComponent<MeshComponent>());
        Assert.Same(mesh, entity.AddComponent(new MeshComponent()));
        Assert.Same(sprite, entity.AddComponent(sprite));
        Assert.Same(entity, sprite.Owner);
        Assert.True(entity.HasComponent(typeof(SpriteComponent)));
        // The count of five is the components AddMesh gave plus the sprite.
        Assert.Equal(5, entity.GetComponents().Count());

        entity.RemoveComponent<SpriteComponent>();

        Assert.False(entity.HasComponent<SpriteComponent>());
        Assert.Null(entity.GetComponent<SpriteComponent>());
        // After the sprite is removed, only the mesh draws.
        Assert.Single(Frame());
    }

    [Fact]
    public void AnInactiveEntityIsNeitherUpdatedNorRendered()
    {
        World.CreateCamera("Camera");
        IEntity entity = AddMesh("Mesh", null);
        entity.IsActive = false;

        Assert.Empty(Frame());
        // Deactivating the entity also leaves it marked as culled.
        Assert.True(entity.GetComponent<CullingComponent>()!.IsCulled);
    }

    [Fact]
    public void EntityListRefusesADuplicateAndKeepsOrder()
    {
        IEntity first = World.CreateEntity("First");
        IEntity second = World.CreateEntity("Second");
        EntityList list = [];

        // TryAdd reports whether the entity was taken. The second try with the same entity is
        // refused, and the list keeps the order of the successful adds.
        Assert.True(list.TryAdd(second));
        Assert.True(list.TryAdd(first));
        Assert.False(list.TryAdd(second));
        Assert.Equal([second, first], list);
    }
}
