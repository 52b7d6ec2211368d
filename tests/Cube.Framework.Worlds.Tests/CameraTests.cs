using Cube.Framework.Worlds.Components;
using Cube.Framework.Worlds.Entities;
using Cube.Framework.Worlds.Enums;
using OpenTK.Mathematics;

namespace Cube.Framework.Worlds.Tests;

public class CameraTests : WorldFixture
{
    private readonly IEntity _camera;
    private readonly CameraComponent _component;

    public CameraTests()
    {
        _camera = World.CreateCamera("Camera");
        _component = _camera.GetComponent<CameraComponent>()!;
    }

    [Fact]
    public void CreateCameraGivesOneCameraEntity()
    {
        IEntity? second = null;
        // The second call's console output is kept so the refusal message can be checked below.
        string log = ConsoleOf(() => second = World.CreateCamera("Second"));

        Assert.True(_camera.HasComponent<TransformComponent>());
        Assert.False(_camera.GetComponent<CullingComponent>()!.IsCulled);
        Assert.True(_camera.HasComponent<SoundListenerComponent>());
        Assert.Single(Sound.Listeners);
        Assert.Same(_camera, second);
        Assert.Same(_camera, World.GetCamera());
        Assert.Contains("[Error] World: Actually only one camera", log);
    }

    [Fact]
    public void OrthographicMapsViewportPixelsAndUnProjectReturnsThem()
    {
        Assert.Equal(ProjectionMode.Orthographic, _component.ProjectionMode);
        // Bottom is 720 and top is 0, so y grows downward like pixel rows. For example, pixel x
        // 100 goes to clip x 2*100/1280 - 1 = -0.84375.
        Assert.Equal(Matrix4.CreateOrthographicOffCenter(0, 1280, 720, 0, -1000, 1000), _component.ProjectionMatrix);

        // With the default identity view, world units are pixels, so unprojecting gives back the
        // same x and y at any depth.
        Vector3 world = _component.UnProject(new Vector3(100, 200, 0.5f));

        Assert.Equal(100, world.X, 0.01f);
        Assert.Equal(200, world.Y, 0.01f);
    }

    [Fact]
    public void PerspectiveUsesItsSettingsAndTheViewportRatioUntilAnAspectIsSet()
    {
        _component.ProjectionMode = ProjectionMode.Perspective;
        (_component.FieldOfView, _component.NearPlane, _component.FarPlane) = (1, 2, 50);
        Matrix4 fromViewport = _component.ProjectionMatrix;
        _component.AspectRatio = 2;

        // The projection taken before AspectRatio was set uses the viewport ratio 1280/720 ≈ 1.78.
        // Setting it to 2 replaces that ratio in the next matrix.
        Assert.Equal(Matrix4.CreatePerspectiveFieldOfView(1, 1280f / 720, 2, 50), fromViewport);
        Assert.Equal(Matrix4.CreatePerspectiveFieldOfView(1, 2, 2, 50), _component.ProjectionMatrix);
    }

    [Fact]
    public void UnProjectingTheScreenCentreOfAPerspectiveCameraGivesThePointOnTheNearPlane()
    {
        _component.ProjectionMode = ProjectionMode.Perspective;

        // (640, 360) is the centre of the 1280x720 viewport. Depth 0 lands on the near plane,
        // straight ahead on the camera's -Z axis.
        Vector3 world = _component.UnProject(new Vector3(640, 360, 0));

        Assert.Equal(0, world.X, 0.001f);
        Assert.Equal(0, world.Y, 0.001f);
        Assert.Equal(-_component.NearPlane, world.Z, 0.001f);
    }

    [Fact]
    public void ViewMatrixFollowsTheTransform()
    {
        TransformComponent transform = _camera.GetComponent<TransformComponent>()!;
        Matrix4 before = _component.ViewMatrix;

        // The view matrix is the inverse of the camera's placement, so moving the camera to (4, 5,
        // 6) shifts the world by (-4, -5, -6).
        transform.Position = new Vector3(4, 5, 6);

        Assert.Equal(Matrix4.Identity, before);
        Assert.Equal(Matrix4.CreateTranslation(new Vector3(-4, -5, -6)), _component.ViewMatrix);
    }

    [Fact]
    public void UpdateRebuildsThePerspectiveFrustum()
    {
        _component.ProjectionMode = ProjectionMode.Perspective;

        // The frustum is only rebuilt by Update, so it is queried after Update and not straight
        // after the mode change. A point 10 units ahead is inside it, a point behind is outside,
        // and a point 2000 units ahead is past the far plane.
        World.Update(0);

        Assert.True(_component.Frustum.PointInFrustum(new Vector3(0, 0, -10)));
        Assert.False(_component.Frustum.PointInFrustum(new Vector3(0, 0, 10)));
        Assert.False(_component.Frustum.PointInFrustum(new Vector3(0, 0, -2000)));
    }

    [Fact]
    public void ViewportResizedChangesTheViewportAndAspectRatio()
    {
        _component.AspectRatio = 3;

        // The camera learns of the resize only through the published event. Its aspect ratio
        // becomes 800/400 = 2, overwriting the 3 set above.
        Graphics.Window.Resize(800, 400);

        Assert.Equal((800, 400), (_component.Viewport.Width, _component.Viewport.Height));
        Assert.Equal(2, _component.AspectRatio);
        Assert.Equal(Matrix4.CreateOrthographicOffCenter(0, 800, 400, 0, -1000, 1000), _component.ProjectionMatrix);
    }
}
