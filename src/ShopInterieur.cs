using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Extended.Animations;
using MonoGame.Extended.Animations.SpriteSheets;
using MonoGame.Extended.Sprites;
using MonoGame.Extended.TextureAtlases;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hampster_Raid
{
    /// <summary>
    /// Shop interior section holding a shelf of items
    /// </summary>
    class ShopInterieur
    {
        Vector2 position;

        #region Texture and Animation Variables
        TextureAtlas textureAtlas;
        SpriteSheetAnimationFactory characterAnimationFactory;
        AnimatedSprite animatedSprite;
        #endregion Texture and Animation Variables
        Vector2 tileLength = new Vector2(0, 0);

        CollisionObject collisionObject;

        List<Item> containedItems;

        #region Properties
        public Vector2 Position { get => position; set => position = value; }
        internal CollisionObject CollisionObject { get => collisionObject; set => collisionObject = value; }
        internal List<Item> ContainedItems { get => containedItems; set => containedItems = value; }
        #endregion Properties

        /// <summary>
        /// Initializes the shop section with a texture atlas, a position and adds animations for the texture
        /// </summary>
        /// <param name="textureAtlas">the texture the shop section should get</param>
        public ShopInterieur(TextureAtlas textureAtlas, Vector2 tileLength, Vector2 position)
        {
            this.tileLength = tileLength;
            this.position = position;
            this.textureAtlas = textureAtlas;

            characterAnimationFactory = new SpriteSheetAnimationFactory(this.textureAtlas);

            characterAnimationFactory.Add("idle", new SpriteSheetAnimationData(new[] { 0 }, .2f, true));
            animatedSprite = new AnimatedSprite(characterAnimationFactory);
            animatedSprite.Play("idle");

            collisionObject = new CollisionObject(animatedSprite.TextureRegion.Size, this.position);

            containedItems = new List<Item>();
        }

        public void addItem(Item item)
        {
            // The shelf holds at most 40 items, and any further item is silently dropped.
            if (containedItems.Count < 40)
            {
                // The item's position is set even when the shelf is full. The layout is a grid of
                // 10 columns, 32 pixels wide and 35 high, starting at the sprite's top-left corner
                // plus 16; item 13 sits at (96, 35) plus that origin.
                item.Position = new Vector2(((containedItems.Count % 10) * 32), (containedItems.Count / 10) * 35) + (position - new Vector2(animatedSprite.TextureRegion.Width / 2, animatedSprite.TextureRegion.Height / 2)) + new Vector2(16, 16);
                containedItems.Add(item);
            }
        }

        public void removeItemAtIndex(int i)
        {
            // Negative indices pass this check, and RemoveAt then throws on them.
            if (containedItems.Count > i)
                containedItems.RemoveAt(i);
        }

        /// <summary>
        /// Positions of the remaining items are not re-laid out after removal.
        /// </summary>
        public Item throwItem(int i)
        {
            if (containedItems.Count > 0)
            {
                // The index wraps with modulo, so any non-negative i is valid; a negative i whose
                // remainder is not zero throws.
                Item tmpItem = containedItems[(i % containedItems.Count)];
                containedItems.Remove(tmpItem);
                return tmpItem;
            }
            return null;
        }

        /// <summary>
        /// updates the current animation of the given shop section
        /// </summary>
        /// <param name="deltaTime">the time since last call in ms (floating type)</param>
        public void updateAnimation(float deltaTime)
        {
            animatedSprite.Update(deltaTime);
        }

        /// <summary>
        /// Sets animation of the shop section
        /// </summary>
        /// <param name="key">name of the desired animation</param>
        public void setAnimation(string key)
        {
            animatedSprite.Play(key);
        }

        /// <summary>
        /// Renders the shop section and its items using the spritebatch
        /// </summary>
        /// <param name="sb">spritebatch to be used</param>
        public void render(SpriteBatch sb)
        {
            sb.Draw(animatedSprite, position, 0f);
            for (int i = 0; i < containedItems.Count; i++)
            {
                containedItems[i].render(sb);
            }
        }
    }
}
