using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Animations;
using MonoGame.Extended.Animations.SpriteSheets;
using MonoGame.Extended.Sprites;
using MonoGame.Extended.TextureAtlases;
using System;

namespace Hampster_Raid
{
    /// <summary>
    /// The Item class has a position, collisionobject, textures, animations, sprite and a score
    /// </summary>
    class Item
    {
        bool pickedUp;
        public bool iscollectible = true;

        Vector2 position;
        Vector2 tileLength = new Vector2(0, 0);

        #region Texture and Animation Variables
        TextureAtlas textureAtlas;
        SpriteSheetAnimationFactory characterAnimationFactory;
        AnimatedSprite animatedSprite;
        #endregion Texture and Animation Variables

        CollisionObject collisionObject;

        float rotation = 0;
        Vector2 targetDelta;
        Vector2 targetCompare;

        int score = 0;

        #region Properties
        public Vector2 Position { get => position; set => position = value; }
        internal CollisionObject CollisionObject { get => collisionObject; set => collisionObject = value; }
        public float Rotation { get => rotation; set => rotation = value; }
        public AnimatedSprite AnimatedSprite { get => animatedSprite; set => animatedSprite = value; }
        public int Score { get => score; set => score = value; }
        #endregion Properties

        /// <summary>
        /// Initializes the item with a textureAtlas and a animation for the texture
        /// </summary>
        /// <param name="textureAtlas">texture the item should get</param>
        public Item(TextureAtlas textureAtlas, Vector2 tileLength, Vector2 position)
        {
            this.tileLength = tileLength;
            this.position = position;
            this.textureAtlas = textureAtlas;

            characterAnimationFactory = new SpriteSheetAnimationFactory(this.textureAtlas);

            // There is a single frame only, so the item is drawn as a static image through the
            // animation system.
            characterAnimationFactory.Add("idle", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            animatedSprite = new AnimatedSprite(characterAnimationFactory);
            animatedSprite.Play("idle");

            // The collision box is sized from the first texture region and moved only by
            // updateAnimation.
            collisionObject = new CollisionObject(animatedSprite.TextureRegion.Size, this.position);

            targetDelta = new Vector2(0, 0);

            targetCompare = new Vector2(0, 0);
        }

        /// <summary>
        /// Item with a score given, to use for multiplyier etc.
        /// </summary>
        /// <param name="textureAtlas"></param>
        /// <param name="tileLength"></param>
        /// <param name="position"></param>
        /// <param name="score"></param>
        public Item(TextureAtlas textureAtlas, Vector2 tileLength, Vector2 position, int score) : this(textureAtlas, tileLength, position)
        {
            this.score = score;
        }

        /// <summary>
        /// Updates the animation and moves the object in his drivings direction with the given speed
        /// </summary>
        /// <param name="deltaTime">the time since last call in ms (floating type)</param>
        /// <param name="movespeed">the speed in the moving direction</param>
        public void updateAnimation(float deltaTime, int movespeed)
        {
            animatedSprite.Update(deltaTime);

            // Steps toward the target only while the remaining delta still has the sign recorded
            // in targetCompare. The last step is cut to what remains, so the item stops on the
            // target with no remainder and takes the next moveItem. A delta of 10 at speed 4 moves
            // 4, 4, 2.
            if (targetDelta.X > 0 && targetCompare.X > 0)
            {
                float step = Math.Min(movespeed, targetDelta.X);
                position.X += step;
                targetDelta.X -= step;
            }

            else if (targetDelta.X < 0 && targetCompare.X < 0)
            {
                float step = Math.Min(movespeed, -targetDelta.X);
                position.X -= step;
                targetDelta.X += step;
            }

            if (targetDelta.Y > 0 && targetCompare.Y > 0)
            {
                float step = Math.Min(movespeed, targetDelta.Y);
                position.Y += step;
                targetDelta.Y -= step;
            }

            else if (targetDelta.Y < 0 && targetCompare.Y < 0)
            {
                float step = Math.Min(movespeed, -targetDelta.Y);
                position.Y -= step;
                targetDelta.Y += step;
            }

            // Keeps the collision box at the position after this frame's move.
            collisionObject.update(position);
        }

        /// <summary>
        /// Sets the item into an moving direction that will be decreased while update
        /// </summary>
        /// <param name="targetDelta">Vector2 holding the delta to the target</param>
        public void moveItem(Vector2 targetDelta)
        {
            // A new target is accepted only when no motion is pending, so calls made while the
            // item is moving are ignored.
            if (this.targetDelta.X == 0 && this.targetDelta.Y == 0)
                this.targetDelta = targetDelta;
            // The remembered sign is updated even when the new delta is rejected.
            targetCompare = this.targetDelta;
        }

        /// <summary>
        /// Sets the current animation of the item
        /// </summary>
        /// <param name="key">String of animation (f.e. "walk_left")</param>
        public void setAnimation(string key)
        {
            animatedSprite.Play(key);
        }

        /// <summary>
        /// Renders the item using the spritebatch
        /// </summary>
        /// <param name="sb">spritebatch to be used</param>
        public void render(SpriteBatch sb)
        {
            sb.Draw(animatedSprite, position, rotation);
        }
    }
}
