/*
 * Checks how transform components derive world position, scale and directions through a parent
 * chain. Also checks how the model matrix combines scale, rotation, origin and position, that the
 * matrix follows later changes, and how Translate treats local and world space.
 */
using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Enums;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class TransformTests : WorldFixture
{
    // A quarter turn about Y, which turns +X into -Z.
    private static readonly Quaternion QuarterTurnY = new(0, MathF.Sqrt(0.5f), 0, MathF.Sqrt(0.5f));

    private TransformComponent TransformOf(string name, IEntity? parent = null) =>
        World.CreateEntity(name, parent).GetComponent<TransformComponent>()!;

    /// <summary>
    /// Compares each axis within 0.0001, since the square roots in the quarter turn leave float
    /// rounding.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.X, actual.X, 0.0001f);
        Assert.Equal(expected.Y, actual.Y, 0.0001f);
        Assert.Equal(expected.Z, actual.Z, 0.0001f);
    }

    [Fact]
    public void WorldValuesRunThroughTheParentChain()
    {
        TransformComponent root = TransformOf("Root");
        TransformComponent parent = TransformOf("Parent", root.Owner);
        TransformComponent child = TransformOf("Child", parent.Owner);
        root.Position = new Vector3(10, 0, 0);
        parent.LocalRotation = QuarterTurnY;
        parent.LocalScale = new Vector3(2, 2, 2);
        child.LocalPosition = new Vector3(1, 0, 0);

        // The child's local (1,0,0) is scaled by 2 to (2,0,0), turned to (0,0,-2), then moved by
        // the root's (10,0,0) to (10,0,-2).
        Near(new Vector3(10, 0, -2), child.Position);
        Near(new Vector3(2, 2, 2), child.Scale);
        // These three are the quarter turn applied to +Z, +Y and +X.
        Near(new Vector3(1, 0, 0), child.Forward);
        Near(new Vector3(0, 1, 0), child.Up);
        Near(new Vector3(0, 0, -1), child.Right);
        Assert.Equal(new Vector3(1, 0, 0), child.LocalPosition);
        Near(new Vector3(10, 0, -2), child.ModelMatrix.ExtractTranslation());

        child.Position = new Vector3(10, 4, 0);

        Near(new Vector3(10, 4, 0), child.Position);
        // Setting the world position works backwards: (10,4,0) less the root's (10,0,0) is
        // (0,4,0), which the turn leaves alone, and undoing the scale of 2 gives (0,2,0).
        Near(new Vector3(0, 2, 0), child.LocalPosition);
    }

    [Fact]
    public void ModelMatrixScalesRotatesAboutTheOriginThenTranslates()
    {
        TransformComponent transform = TransformOf("Entity");
        transform.Origin = new Vector3(1, 0, 0);
        transform.Position = new Vector3(5, 5, 0);
        transform.Rotation = QuarterTurnY;
        transform.Scale = new Vector3(3, 3, 3);

        // With scale 3, the point at 1/3 lands on the origin (1,0,0) and so maps to Position. The
        // point at 4/3 becomes 4, which is 3 past the origin, turns to (0,0,-3) and ends at
        // (5,5,-3).
        Near(new Vector3(5, 5, 0), Vector3.TransformPosition(new Vector3(1 / 3f, 0, 0), transform.ModelMatrix));
        Near(new Vector3(5, 5, -3), Vector3.TransformPosition(new Vector3(4 / 3f, 0, 0), transform.ModelMatrix));
        Assert.Equal(new Vector3(5, 5, 0), transform.Position);

        transform.Origin = new Vector3(2, 0, 0);

        Near(new Vector3(5, 5, 0), Vector3.TransformPosition(new Vector3(2 / 3f, 0, 0), transform.ModelMatrix));
    }

    [Fact]
    public void ModelMatrixFollowsChangesOfTheEntityAndItsParent()
    {
        TransformComponent parent = TransformOf("Parent");
        TransformComponent child = TransformOf("Child", parent.Owner);
        Matrix4 before = child.ModelMatrix;

        parent.Position = new Vector3(0, 3, 0);
        _ = parent.ModelMatrix;
        child.LocalPosition = new Vector3(1, 0, 0);

        Assert.Equal(Matrix4.Identity, before);
        Assert.Equal(Matrix4.CreateTranslation(new Vector3(1, 3, 0)), child.ModelMatrix);

        parent.Position = new Vector3(0, 5, 0);

        Assert.Equal(Matrix4.CreateTranslation(new Vector3(1, 5, 0)), child.ModelMatrix);
    }

    [Fact]
    public void TranslateMovesInLocalOrWorldSpace()
    {
        TransformComponent transform = TransformOf("Entity");
        transform.Rotation = QuarterTurnY;

        // The default space is local, so UnitX turns to (0,0,-1). The world move then adds (2,0,0)
        // unchanged, and with no parent the local position equals the world one.
        transform.Translate(Vector3.UnitX);
        transform.Translate(new Vector3(2, 0, 0), CoordinateSpace.World);

        Near(new Vector3(2, 0, -1), transform.LocalPosition);
    }
}
