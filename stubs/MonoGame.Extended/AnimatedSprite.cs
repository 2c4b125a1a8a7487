// Stand-in for MonoGame.Extended's AnimatedSprite and its SpriteBatch.Draw, written from the game's calls.
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Animations.SpriteSheets;
using MonoGame.Extended.TextureAtlases;

namespace MonoGame.Extended.Animations
{
    /// <summary>
    /// Plays one animation of a factory at a time; starts on the first one added.
    /// </summary>
    public class AnimatedSprite
    {
        private SpriteSheetAnimationFactory animationFactory;
        private SpriteSheetAnimationData currentAnimation;
        private int frame;
        private float frameTime;
        private Vector2? origin;

        public AnimatedSprite(SpriteSheetAnimationFactory animationFactory)
        {
            this.animationFactory = animationFactory;
            currentAnimation = animationFactory.Animations.Values.First();
        }

        /// <summary>
        /// The region of the current frame.
        /// </summary>
        public TextureRegion2D TextureRegion
        {
            get { return animationFactory.TextureAtlas[currentAnimation.FrameIndices[frame]]; }
        }

        /// <summary>
        /// The point of the region drawn at the position and rotated about; the region's centre
        /// until it is set.
        /// </summary>
        public Vector2 Origin
        {
            get { return origin ?? TextureRegion.Size / 2; }
            set { origin = value; }
        }

        /// <summary>
        /// Switches to the named animation, from its first frame.
        /// </summary>
        public void Play(string name)
        {
            currentAnimation = animationFactory.Animations[name];
            frame = 0;
            frameTime = 0;
        }

        /// <summary>
        /// Advances a frame every FrameDuration seconds. A looping animation wraps to its first
        /// frame, any other one stays on its last.
        /// </summary>
        public void Update(float deltaSeconds)
        {
            frameTime += deltaSeconds;
            while (frameTime >= currentAnimation.FrameDuration)
            {
                frameTime -= currentAnimation.FrameDuration;
                if (frame < currentAnimation.FrameIndices.Length - 1)
                    frame++;
                else if (currentAnimation.IsLooping)
                    frame = 0;
            }
        }
    }
}

namespace MonoGame.Extended.Sprites
{
    using MonoGame.Extended.Animations;

    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Draws the sprite's current region at position, rotated about its Origin.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, AnimatedSprite sprite, Vector2 position, float rotation)
        {
            TextureRegion2D region = sprite.TextureRegion;
            spriteBatch.Draw(region.Texture, position, region.Bounds, Color.White, rotation, sprite.Origin, 1f, SpriteEffects.None, 0f);
        }
    }
}
