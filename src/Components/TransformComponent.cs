using System;
using System.Linq;
using Cube.Core.Logging;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Enums;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Components;

/// <summary>Represents the spatial transform of an entity within the world.
/// Controls the position, rotation, and scale, enabling dynamic
/// manipulation and accurate rendering of the entity.</summary>
public sealed class TransformComponent : IComponent
{
    /// <inheritdoc cref="IComponent.Owner"/>
    public IEntity Owner { get; set; }

    /// <summary>
    /// Starts dirty so the first ModelMatrix read builds the matrix. Every setter that changes the
    /// transform sets this flag again, on this entity and its descendants.
    /// </summary>
    private bool _isDirty = true;

    private Matrix4 _modelMatrix = Matrix4.Identity;

    private Vector3 _localPosition = Vector3.Zero;

    private Quaternion _localRotation = Quaternion.Identity;

    private Vector3 _localScale = Vector3.One;

    private Vector3 _origin = Vector3.Zero;

    private Matrix4 _originMatrix = Matrix4.Identity;

    /// <summary>Gets or sets the local position of the entity relative to its parent.</summary>
    public Vector3 LocalPosition
    {
        get => _localPosition;
        set
        {
            // Assigning an equal value returns early, so the cache and the children stay clean.
            if (_localPosition == value) return;
            SetDirty();
            _localPosition = value;
        }
    }

    /// <summary>Gets or sets the world position of the entity.</summary>
    public Vector3 Position
    {
        // The world point of the local position, which the origin does not move; the value set is
        // turned back into the parent's space.
        get => Vector3.TransformPosition(LocalPosition, ParentWorldTransform);
        set => LocalPosition = Vector3.TransformPosition(value, ParentWorldTransform.Inverted());
    }

    /// <summary>Gets or sets the local rotation of the entity relative to its parent.</summary>
    public Quaternion LocalRotation
    {
        get => _localRotation;
        set
        {
            if (_localRotation == value) return;
            SetDirty();
            _localRotation = value;
        }
    }

    /// <summary>Gets or sets the world rotation of the entity.</summary>
    public Quaternion Rotation
    {
        get => GetWorldTransform(Owner, CoordinateSpace.World).ExtractRotation();
        set => LocalRotation = value;
    }

    /// <summary>Gets or sets the local scale of the entity relative to its parent.</summary>
    public Vector3 LocalScale
    {
        get => _localScale;
        set
        {
            if (_localScale == value) return;
            SetDirty();
            _localScale = value;
        }
    }

    /// <summary>Gets or sets the world scale of the entity.</summary>
    public Vector3 Scale
    {
        get => GetWorldTransform(Owner, CoordinateSpace.World).ExtractScale();
        set => LocalScale = value;
    }

    /// <summary>Gets or sets the local origin of the entity, which defines
    /// the point around which the entity's position, rotation,
    /// and scale transformations are applied. The origin can be
    /// useful for creating rotations around a specific point
    /// or parenting an object to a offset.</summary>
    public Vector3 Origin
    {
        get => _origin;
        set
        {
            _origin = value;
            _originMatrix = Matrix4.CreateTranslation(_origin);
            SetDirty();
        }
    }

    /// <summary>Gets the forward direction of the entity
    /// based on its world-space rotation.</summary>
    public Vector3 Forward => Vector3.Transform(Vector3.UnitZ, Rotation);

    /// <summary>Gets the upward direction of the entity
    /// based on its world-space rotation.</summary>
    public Vector3 Up => Vector3.Transform(Vector3.UnitY, Rotation);

    /// <summary>Gets the right direction of the entity
    /// based on its world-space rotation.</summary>
    public Vector3 Right => Vector3.Transform(Vector3.UnitX, Rotation);

    /// <summary>Gets the model matrix representing
    /// the local spatial transformation of the entity.
    /// Lazy evaluation is done when the entity is dirty.</summary>
    public Matrix4 ModelMatrix
    {
        get
        {
            if (!_isDirty) return _modelMatrix;

            // Recomputing this matrix changes every descendant's world matrix, so each child
            // that has a transform is marked dirty before this one is rebuilt.
            foreach (var child in Owner.Children.Select(entity => entity.GetComponent<TransformComponent>()))
                child?.SetDirty();

            // A root's world matrix is its local matrix. A child's matrix is rebuilt through
            // its whole parent chain, so the cached value is always in world space.
            _modelMatrix =
                Owner.Parent == null
                    ? CalculateModelMatrix()
                    : GetWorldTransform(Owner, CoordinateSpace.World);
            _isDirty = false;
            return _modelMatrix;
        }
    }

    /// <summary>Moves the entity by the specified vector in the defined coordinate space.</summary>
    public void Translate(Vector3 translation, CoordinateSpace space = CoordinateSpace.Local)
    {
        switch (space)
        {
            case CoordinateSpace.Local:
                // The offset follows the entity's own axes. For example, with a 90° rotation about
                // Y, translating by UnitX moves LocalPosition along -Z.
                LocalPosition += Vector3.Transform(translation, LocalRotation);
                break;
            case CoordinateSpace.World:
                Position += translation;
                break;
            default:
                throw new ArgumentException("Invalid coordinate space specified.");
        }
    }

    /// <summary>Recalculates the model matrix based on the local
    /// position, rotation, and scale of the entity.</summary>
    /// <returns>A new model matrix with the entity's transformations.</returns>
    private Matrix4 CalculateModelMatrix()
        => Matrix4.Identity
           * Matrix4.CreateScale(LocalScale)
           * _originMatrix.Inverted()
           * Matrix4.CreateFromQuaternion(LocalRotation)
           * Matrix4.CreateTranslation(LocalPosition - _origin)
           * _originMatrix;

    /// <summary>Gets the world transform <see cref="Matrix4"/> of
    /// a <see cref="IEntity"/> based on the specified coordinate space.</summary>
    /// <param name="gameObject">The <see cref="IEntity"/> to get the world transform for.</param>
    /// <param name="space">The coordinate space to get the world transform in.</param>
    /// <returns>The <see cref="Matrix4"/> representing
    /// The world transform of the <see cref="IEntity"/>.</returns>
    private Matrix4 GetWorldTransform(IEntity gameObject, CoordinateSpace space)
    {
        var transform = gameObject.GetComponent<TransformComponent>();
        if (transform == null)
        {
            // A missing transform is treated as identity, so a parent without one adds no offset.
            Log.LogWarning($"Entity '{gameObject.Id}' does not have a {nameof(TransformComponent)}.", typeof(Entity));

            return Matrix4.Identity;
        }

        switch (space)
        {
            case CoordinateSpace.Local:
                return transform.ModelMatrix;
            case CoordinateSpace.World when gameObject.Parent != null:
            {
                var parentTransform = GetWorldTransform(gameObject.Parent, space);
                // This multiplies the local matrix by the parent's world matrix, so the chain runs
                // child to root. Each level recomputes without the cache, so the cost grows with
                // depth.
                return transform.CalculateModelMatrix() * parentTransform;
            }
            case CoordinateSpace.World:
                return transform.ModelMatrix;
            default:
                throw new ArgumentException("Invalid coordinate space specified.");
        }
    }

    /// <summary>Gets the parent's world matrix, or identity for an entity without a parent.</summary>
    private Matrix4 ParentWorldTransform =>
        Owner.Parent == null ? Matrix4.Identity : GetWorldTransform(Owner.Parent, CoordinateSpace.World);

    /// <summary>Marks this matrix and those of the descendants, which rest on it, to be rebuilt.</summary>
    private void SetDirty()
    {
        _isDirty = true;
        foreach (var child in Owner?.Children.Select(entity => entity.GetComponent<TransformComponent>()) ?? [])
            child?.SetDirty();
    }
}
