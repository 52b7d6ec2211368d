/*
 * Sets up a 2D sprite on its owner. Initialize adds a material built from the sprite's shader and
 * texture, with defaults taken from the asset manager when they are unset. When the owner has a
 * transform, Initialize sizes it to the sprite or animation frame times Scale, centers the origin
 * and places the entity at depth ZOrder.
 */
using Cube.GameSystems.Game.BaseAssets;
using Cube.Framework.Worlds.Entities;
using OpenTK.Mathematics;
using Cube.Assets;
using Cube.GameSystems.Game.BaseAssets.Animations;
using Cube.GameSystems.Game.Enums;

namespace Cube.Framework.Worlds.Components;

public sealed class SpriteComponent : IInitializableComponent
{
    public IEntity Owner { get; set; } = null!;
    public Sprite Sprite { get; set; } = null!;
    public Shader Shader { get; set; } = null!;
    public float ZOrder { get; set; }
    public Vector2? Scale { get; set; }
    public Animation2D? Animation { get; set; }
    
    public void Initialize()
    {
        // AddComponent hands back an existing MaterialComponent if there is one, so its material
        // is replaced here.
        MaterialComponent material = Owner.AddComponent<MaterialComponent>();
        this.Shader ??= AssetManager.DefaultShader;
        // With no sprite set, the whole default texture becomes the sprite.
        this.Sprite ??= new Sprite(
            AssetManager.DefaultTexture,
            AssetManager.DefaultTexture.Width,
            AssetManager.DefaultTexture.Height);
        material.Material = new Material(this.Shader);
        material.Material.SetTexture(MaterialTextureType.Albedo, this.Sprite.Texture);

        // Update Transform
        TransformComponent? transform = Owner.GetComponent<TransformComponent>();
        // The material is already built at this point, so an entity without a transform still gets
        // textured.
        if (transform is null) { return; }
        this.Scale ??= new Vector2(1, 1);

        // Without an animation the full sprite size is used; for example, a 32x16 sprite with
        // Scale (2,1) gives a transform scale of (64,16,1).
        if (this.Animation == null)
        {
            transform.Scale = new Vector3(this.Sprite.Width * this.Scale.Value.X, this.Sprite.Height * this.Scale.Value.Y,
                1);
            transform.Origin = new Vector3(transform.LocalScale.X * .5f, transform.LocalScale.Y * .5f, 0);
            transform.Position = new Vector3(transform.Position.X, transform.Position.Y, this.ZOrder);
        }
        else
        {
            // With an animation but no current frame, the transform is left unchanged.
            if (this.Animation.Current == null) { return; }
            transform.Scale = new Vector3(this.Animation.FrameWidth * this.Scale.Value.X, this.Animation.FrameHeight * this.Scale.Value.Y, 1);
            transform.Origin = new Vector3(transform.LocalScale.X * .5f, transform.LocalScale.Y * .5f, 0);
            transform.Position = new Vector3(transform.Position.X, transform.Position.Y, this.ZOrder);
        }
    }
}
