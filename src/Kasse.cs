using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Animations;
using MonoGame.Extended.Animations.SpriteSheets;
using MonoGame.Extended.Sprites;
using MonoGame.Extended.TextureAtlases;

namespace Hampster_Raid
{
    /// <summary>
    /// The check out class holding the position, the collisionobject, texture, animation and the sprite
    /// </summary>
    class Kasse
    {
        Vector2 position;

        #region Texture and Animation Variables
        TextureAtlas textureAtlas;
        SpriteSheetAnimationFactory characterAnimationFactory;
        AnimatedSprite animatedSprite;
        #endregion Texture and Animation Variables
        Vector2 tileLength = new Vector2(0, 0);

        CollisionObject collisionObject;

        float rotation = 0;

        #region Properties
        public Vector2 Position { get => position; set => position = value; }
        internal CollisionObject CollisionObject { get => collisionObject; set => collisionObject = value; }
        public float Rotation { get => rotation; set => rotation = value; }
        #endregion Properties

        /// <summary>
        /// initializes the check out with a texture atlas, a position and adds animations for the texture
        /// </summary>
        /// <param name="textureAtlas">texture the check out should get</param>
        public Kasse(TextureAtlas textureAtlas, Vector2 tileLength, Vector2 position)
        {
            this.tileLength = tileLength;
            this.position = position;
            this.textureAtlas = textureAtlas;

            characterAnimationFactory = new SpriteSheetAnimationFactory(this.textureAtlas);

            characterAnimationFactory.Add("idle", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            // Four frames at 0.1 seconds each, not looping, so the "cash" animation plays once and
            // stops on its last frame.
            characterAnimationFactory.Add("cash", new SpriteSheetAnimationData(new[] { 0, 1, 2, 3 }, .1f, false));
            animatedSprite = new AnimatedSprite(characterAnimationFactory);
            animatedSprite.Play("idle");

            // The box size comes from the "idle" frame, which plays at construction.
            collisionObject = new CollisionObject(animatedSprite.TextureRegion.Size, this.position);
        }

        /// <summary>
        /// updates the current animation of the check out
        /// </summary>
        /// <param name="deltaTime">the time since last call in ms (floating type)</param>
        /// <param name="movespeed">not used</param>
        public void updateAnimation(float deltaTime, int movespeed)
        {
            animatedSprite.Update(deltaTime);
            // The position never changes inside this class, so this only matters if the Position
            // property is set from outside.
            collisionObject.update(position);
        }

        /// <summary>
        /// Sets animation of the checkout
        /// </summary>
        /// <param name="key">name of the desired animation</param>
        public void setAnimation(string key)
        {
            animatedSprite.Play(key);
        }

        /// <summary>
        /// Renders the check out using the spritebatch
        /// </summary>
        /// <param name="sb">spritebatch to be used</param>
        public void render(SpriteBatch sb)
        {
            sb.Draw(animatedSprite, position, rotation);
        }
    }
}
