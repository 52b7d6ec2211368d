/*
 * Gives an entity a camera that builds its projection and view matrices lazily and caches them. It
 * keeps a frustum for perspective culling and turns screen points back into world space.
 * Projection setters and viewport resize events only mark the projection dirty, and the next read
 * of ProjectionMatrix rebuilds it. Reading either matrix raises a flag that UpdateFrustum
 * consumes, so UpdateFrustum should run after the owner's transform or the projection settings
 * change.
 */
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;
using Cube.Core.Driver.Graphics;
using Cube.Core.Events;
using Cube.Core.Math.Frustums;
using Cube.Driver.OpenGL.Windows.Events;
using Cube.Framework.Worlds.Enums;
using Cube.Graphics.Driver;
using Cube.Core.Math.Base;

namespace Cube.Framework.Worlds.Components;

public sealed class CameraComponent : IComponent
{
    public IEntity Owner { get; set; } = null!;
    
    public Frustum Frustum { get; }

    public Color4 ClearColor { get; set; } = Color4.Black;
    
    /// <summary>
    /// Set by each projection setter, the constructor and resize events, and cleared only when
    /// ProjectionMatrix rebuilds.
    /// </summary>
    private bool _isDirty;
    /// <summary>
    /// Raised whenever either matrix changes, and cleared once the frustum planes are recalculated.
    /// </summary>
    private bool _recalculateFrustum = true;
    private Matrix4 _projectionMatrix = Matrix4.Identity;
    private Matrix4 _viewMatrix = Matrix4.Identity;
    
    private float _fieldOfView = MathHelper.DegreesToRadians(60.0f);
    private float _nearPlane = 0.1f;
    private float _farPlane = 1000.0f;
    private Viewport _viewport;
    /// <summary>
    /// Zero means the aspect ratio comes from the viewport; the resize handler replaces it with the
    /// new width over height.
    /// </summary>
    private float _aspectRatio;
    private ProjectionMode _projectionMode = ProjectionMode.Orthographic;

    public float FieldOfView
    {
        get => _fieldOfView;
        set
        {
            _fieldOfView = value;
            _isDirty = true;
        }
    }

    public float NearPlane
    {
        get => _nearPlane;
        set
        {
            _nearPlane = value;
            _isDirty = true;
        }
    }

    public float FarPlane
    {
        get => _farPlane;
        set
        {
            _farPlane = value;
            _isDirty = true;
        }
    }

    public float AspectRatio
    {
        get => _aspectRatio;
        set
        {
            _aspectRatio = value;
            _isDirty = true;
        }
    }

    public ProjectionMode ProjectionMode
    {
        get => _projectionMode;
        set
        {
            _projectionMode = value;
            _isDirty = true;
        }
    }

    public Matrix4 ProjectionMatrix
    {
        get
        {
            if (!_isDirty) { return _projectionMatrix; }
            
            // Perspective uses the stored aspect ratio, or viewport width over height while it is
            // zero, so a 1280x720 viewport gives about 1.78. Orthographic maps pixel coordinates
            // with the origin at the top left and y growing downward, over a depth range of -1000
            // to 1000.
            _projectionMatrix = ProjectionMode switch
            {
                ProjectionMode.Perspective => Matrix4.CreatePerspectiveFieldOfView(
                    _fieldOfView,
                    _aspectRatio == 0 
                        ? (float) _viewport.Width / _viewport.Height 
                        : _aspectRatio,
                    _nearPlane,
                    _farPlane),
                ProjectionMode.Orthographic => Matrix4.CreateOrthographicOffCenter(
                    0,
                    _viewport.Width,
                    _viewport.Height,
                    0,
                    -1000,
                    1000),
                _ => throw new ArgumentOutOfRangeException()
            };
            _isDirty = false;
            // A new projection makes the frustum planes stale.
            _recalculateFrustum = true;

            return _projectionMatrix;
        }
    }

    public Matrix4 ViewMatrix
    {
        get
        {
            // The view is the inverse of the owner's model matrix, so the scene moves opposite to the
            // camera. Identity is used when there is no transform.
            Matrix4 transformMatrix = (Owner.GetComponent<TransformComponent>()?.ModelMatrix ?? Matrix4.Identity).Inverted();
            
            // When the view matrix is not changed, return the cached matrix.
            if (transformMatrix == _viewMatrix) { return _viewMatrix; }

            _viewMatrix = transformMatrix;
            _recalculateFrustum = true;
            
            return _viewMatrix;
        }
    }

    public Viewport Viewport { get { return _viewport; } }

    /// <summary>
    /// Needs a graphics driver with a current window and viewport at construction time, and throws
    /// otherwise.
    /// </summary>
    public CameraComponent()
    {
        IGraphicsDriver graphicsDriver = GraphicsApi.GraphicsDriver
                                         ?? throw new InvalidOperationException("Graphics driver is not set.");
        Viewport? viewport = graphicsDriver.CurrentWindow?.Viewport;
        if (viewport == null)
        {
            throw new InvalidOperationException("Window or viewport is not set.");
        }
        _viewport = viewport.Value;
        _isDirty = true;

        Frustum = new Frustum();
        
        // A resize stores the new viewport and its aspect ratio, and the projection is rebuilt on
        // the next read.
        EventBus.Subscribe<ViewportResized>(e =>
        {
            _viewport = e.Data;
            AspectRatio = (float)_viewport.Width / _viewport.Height;
            _isDirty = true;
        });
    }
    
    public void UpdateFrustum(TransformComponent transform)
    {
        // Orthographic cameras never update the frustum. Reading ViewMatrix and ProjectionMatrix
        // first brings the cached matrices up to date and flags a change.
        Matrix4 viewProjection = ViewMatrix * ProjectionMatrix;
        if (ProjectionMode == ProjectionMode.Orthographic 
            || !_recalculateFrustum) { return; }
        
        Frustum.CalculatePlanes(viewProjection);
        _recalculateFrustum = false;
    }
    
    /// <summary>
    /// Maps a window pixel plus a depth value back to world space by inverting view times
    /// projection.
    /// </summary>
    public Vector3 UnProject(Vector3 position)
    {
        Matrix4 screenToWorld = Matrix4.Invert(ViewMatrix * ProjectionMatrix);
        var p = new Vector4(position, 1.0f);

        // Pixels become normalized device coordinates: x 640 on a 1280-wide viewport becomes 0, y
        // is flipped so the top row maps to 1, and depth 0..1 becomes -1..1.
        p.X = p.X / _viewport.Width * 2.0f - 1.0f;
        p.Y = 1.0f - p.Y / _viewport.Height * 2.0f;
        p.Z = 2.0f * p.Z - 1.0f;
        
        // OpenTK row-vector transform, then a divide by W to undo the perspective divide.
        Vector4 r = Vector4.TransformRow(p, screenToWorld);
        return r.Xyz / r.W;
    }
}
