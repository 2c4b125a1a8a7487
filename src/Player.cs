using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Animations;
using MonoGame.Extended.Animations.SpriteSheets;
using MonoGame.Extended.Sprites;
using MonoGame.Extended.TextureAtlases;
using System;
using System.Collections.Generic;

namespace Hampster_Raid
{
    class Player
    {
        TextureAtlas textureAtlas;
        SpriteSheetAnimationFactory characterAnimationFactory;
        AnimatedSprite animatedSprite;
        Vector2 position;
        Vector2 speed;
        float directionRad;
        float accelleration;
        Vector2 direction;
        float isDrifting = 0;
        float friction = 0.99f;

        CollisionObject collisionObject;

        int bounceStopTicks = 0;
        int driftingdirection = -1;

        Random rnd;

        List<Item> collectedItems;

        #region Properties
        public Vector2 Position { get => position; set => position = value; }
        internal CollisionObject CollisionObject { get => collisionObject; set => collisionObject = value; }
        public AnimatedSprite AnimatedSprite { get => animatedSprite; set => animatedSprite = value; }
        internal List<Item> CollectedItems { get => collectedItems; set => collectedItems = value; }
        public Vector2 Speed { get => speed; set => speed = value; }
        public float DirectionRad { get => directionRad; set => directionRad = value; }
        #endregion Properties

        /// <summary>
        /// Initializes the player with a textureatlas and adds animations to the player
        /// </summary>
        /// <param name="textureAtlas">texture the player should get</param>
        public Player(TextureAtlas textureAtlas)
        {
            rnd = new Random();
            this.position = new Vector2(0, 0);
            this.textureAtlas = textureAtlas;
            characterAnimationFactory = new SpriteSheetAnimationFactory(this.textureAtlas);

            characterAnimationFactory.Add("walk_front", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            characterAnimationFactory.Add("walk_left", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            characterAnimationFactory.Add("walk_right", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            characterAnimationFactory.Add("walk_back", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            animatedSprite = new AnimatedSprite(characterAnimationFactory);
            animatedSprite.Play("walk_front");

            direction = new Vector2(0, 0);
            speed = new Vector2(0, 0);

            collisionObject = new CollisionObject(animatedSprite.TextureRegion.Size, position);

            collectedItems = new List<Item>();
        }

        /// <summary>
        /// updates the animation of the texture using the time in ms since last call
        /// </summary>
        /// <param name="deltaTime">time in ms since last call</param>
        public void updateAnimation(float deltaTime)
        {
            animatedSprite.Update(deltaTime);
        }

        /// <summary>
        /// Moves the collision object to the players position and sizes its bounding box by the moving direction
        /// </summary>
        public void updateCollisions()
        {
            collisionObject.update(position);
            var temporaryBounding = collisionObject.BoundingBox;
            // The box is the texture size shrunk by 110 on each axis, then grown by up to 64 along
            // the facing axis. Facing straight right on a 200x200 texture gives (90+64, 90+0) =
            // 154x90.
            temporaryBounding.Size = ((animatedSprite.TextureRegion.Texture.Bounds.Size) - new Vector2(110, 110).ToPoint()) + (new Vector2(Math.Abs(direction.X), Math.Abs(direction.Y)) * 64).ToPoint();
            collisionObject.BoundingBox = temporaryBounding;
        }

        /// <summary>
        /// draws the Bounding box around the player. A WhiteRectangle needs to be set in the game code (for example load static rectangle)
        /// </summary>
        /// <param name="sb">the sprite batch used to draw the box</param>
        /// <param name="gd">the graphics device</param>
        public void drawBoundingBox(SpriteBatch sb, GraphicsDevice gd)
        {
            collisionObject.drawBoundingBox(gd, sb);
        }

        /// <summary>
        /// Sets the player animation based on his moving direction
        /// </summary>
        /// <param name="key">The animation to be set</param>
        public void setAnimation(string key)
        {
            animatedSprite.Play(key);
        }

        /// <summary>
        /// Render method draws the sprite with all its animations and so on using a specefic spritebatch.
        /// It has to be called after the spritebatch is set in the game
        /// </summary>
        /// <param name="sb">the SpriteBatch to use</param>
        public void render(SpriteBatch sb)
        {
            sb.Draw(animatedSprite, position, directionRad);

            foreach (var item in collectedItems)
            {
                // Collected items are pinned to the player each frame, so any position they held
                // before is discarded.
                item.Position = position;
                item.Rotation = directionRad;
                item.render(sb);
            }
        }

        /// <summary>
        /// Starts the playersdrifting with a given time
        /// </summary>
        /// <param name="time">duration of drifting (see description)</param>
        public void drift(float time)
        {
            // The sound is chosen before the clamp, so short drifts still pick a tier; time 0.3
            // gives intensity (int)2.4 = 2.
            SoundPlayer.playDotz((int)(time * 8));

            // Drifts shorter than 0.2 are cut to 0.05, so tiny bounces spin the cart only briefly.
            if (time < 0.2)
                time = 0.05f;
            isDrifting = time;
            // Friction of 0.999 means the speed decays far more slowly while drifting; move
            // restores 0.99 when the drift ends.
            friction = 0.999f;
            driftingdirection = rnd.Next(2) == 0 ? -1 : 1;
        }

        /// <summary>
        /// Increases the accelleration of the player. Call it in every frame to accelerate.
        /// </summary>
        public void accellerate()
        {
            // Steering and acceleration are ignored while drifting, so the drift spin cannot be
            // countered.
            if (isDrifting <= 0)
                accelleration = 0.2f;
        }

        /// <summary>
        /// Decreases the accelleration of the player. Call it in every frame to decelerate.
        /// </summary>
        public void brake()
        {
            if (isDrifting <= 0)
                accelleration = -0.2f;
        }

        /// <summary>
        /// Changes direction. Call it in every frame to get a smooth change in direction.
        /// </summary>
        public void turnLeft()
        {
            if (isDrifting <= 0)
                directionRad -= 0.1f;
        }

        /// <summary>
        /// Changes direction. Call it in every frame to get a smooth change in direction.
        /// </summary>
        public void turnRight()
        {
            if (isDrifting <= 0)
                directionRad += 0.1f;
        }

        /// <summary>
        /// Simulates friction by changing the speed with a factor
        /// </summary>
        private void addFricion()
        {
            speed = new Vector2(speed.X * friction, speed.Y * friction);
            // Acceleration lasts a single frame, so accellerate or brake must be called again
            // every frame.
            accelleration = 0;
        }

        /// <summary>
        /// Call it to simulate a bounce (sets speed to negative)
        /// </summary>
        public void bounce()
        {
            // Further bounces within 10 move ticks are ignored; this stops the speed from flipping
            // back and forth while the cart still overlaps a wall.
            if (bounceStopTicks == 0)
            {
                bounceStopTicks = 10;
                speed *= 0.7f;
                speed = -speed;
            }
        }

        /// <summary>
        /// Calls bounce and makes the player drift with respective power
        /// </summary>
        /// <param name="collideOffset"></param>
        public void driftBounce(Vector2 collideOffset)
        {
            // The position is pushed out by the offset before bouncing, so the next check starts
            // clear of the obstacle.
            this.position += collideOffset;
            bounce();
            // The drift power is the larger speed component after the bounce has scaled it by 0.7,
            // divided by 22; a speed of 11 gives 0.5.
            drift((Math.Abs(speed.X) > Math.Abs(speed.Y) ? Math.Abs(speed.X) : Math.Abs(speed.Y)) / 22);
        }

        /// <summary>
        /// Update method moves the player in the defined direction, calculates bounces, drifts and directions
        /// </summary>
        public void move()
        {
            bounceStopTicks--;
            if (bounceStopTicks < 0)
                bounceStopTicks = 0;

            direction = new Vector2((float)Math.Cos(directionRad), (float)Math.Sin(directionRad));
            speed += new Vector2(direction.X * accelleration, direction.Y * accelleration);
            position += speed;
            addFricion();
            // The drift value decays by 0.0035 per move call; 0.5 lasts about 143 frames.
            if (isDrifting > 0)
                isDrifting -= 0.0035f;
            if (isDrifting <= 0)
            {
                isDrifting = 0;
                friction = 0.99f;
            }

            if (isDrifting > 0)
            {
                // The turn per frame equals the remaining drift value, so the spin slows down as
                // the drift decays.
                directionRad += isDrifting * driftingdirection;
            }
        }
    }
}
