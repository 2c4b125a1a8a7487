/*
 * Keeps an integer rectangle for a game object in step with its position and tests whether it
 * overlaps another such rectangle from a given side. The constructor fixes the size and origin
 * mode, and update then moves the box each time the owner's position changes. The four side tests
 * share the same boundingBox state and are combined by isTouching. drawBoundingBox fills a texture
 * with red and draws the box through a SpriteBatch the caller supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hampster_Raid
{
    class CollisionObject
    {
        Origins origin;
        Vector2 positon;
        Vector2 size;
        Rectangle boundingBox;
        Texture2D texture;

        public Rectangle BoundingBox
        {
            get { return boundingBox; }
            set { boundingBox = value; }
        }
        
        public CollisionObject(Vector2 size, Vector2 position, Origins o = Origins.Center)
        {
            this.size = size;
            this.origin = o;

            this.positon = position;

            // ToPoint truncates the size to whole pixels; this location is only provisional,
            // because update recomputes it from the origin mode straight away.
            this.boundingBox = new Rectangle(positon.ToPoint(), this.size.ToPoint());

            update(positon);
        }

        public void update(Vector2 position)
        {
            this.positon = position;

            Vector2 bounchingBoxOffSet = Vector2.Zero;

            if(origin == Origins.Center)
            {
                // A centre origin moves the box back by half its size: a 40x20 box at position
                // (100,50) gets Location (80,40).
                bounchingBoxOffSet = -(this.boundingBox.Size.ToVector2() / 2);
            }

            this.boundingBox.Location = (this.positon + bounchingBoxOffSet).ToPoint();
        }

        public void drawBoundingBox(GraphicsDevice gd, SpriteBatch sb)
        {
            // The last call's texture is released first: the box's size can change between calls.
            texture?.Dispose();
            texture = new Texture2D(gd, boundingBox.Width, boundingBox.Height);
            Color[] data = new Color[boundingBox.Width * boundingBox.Height];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Color.Red;
            }

            texture.SetData(data);

            sb.Draw(texture, boundingBox.Location.ToVector2(), Color.White);
        }

        public bool isTouchingRight(CollisionObject o)
        {
            // True when the boxes overlap vertically and this box crosses o's right edge, e.g.
            // this spanning x 10–30 against o spanning 0–20; strict comparisons mean boxes that
            // only share an edge do not count.
            return (
                this.boundingBox.Left < o.boundingBox.Right &&
                this.boundingBox.Right > o.boundingBox.Right && 
                this.boundingBox.Bottom > o.boundingBox.Top &&
                this.boundingBox.Top < o.boundingBox.Bottom
            );
        }
        public bool isTouchingLeft(CollisionObject o)
        {
            return (
                this.boundingBox.Right > o.boundingBox.Left && 
                this.boundingBox.Left < o.boundingBox.Left &&
                this.boundingBox.Bottom > o.boundingBox.Top && 
                this.boundingBox.Top < o.boundingBox.Bottom
            );
        }
        public bool isTouchingUp(CollisionObject o)
        {
            return (
                this.boundingBox.Bottom > o.boundingBox.Top && 
                this.boundingBox.Top < o.boundingBox.Top && 
                this.boundingBox.Right > o.boundingBox.Left &&
                this.boundingBox.Left < o.boundingBox.Right
            );
        }
        public bool isTouchingDown(CollisionObject o)
        {
            return (
                this.boundingBox.Top < o.boundingBox.Bottom && 
                this.boundingBox.Bottom > o.boundingBox.Bottom && 
                this.boundingBox.Right > o.boundingBox.Left &&
                this.boundingBox.Left < o.boundingBox.Right
            );
        }

        /// <summary>
        /// A box lying fully inside o, or matching it exactly, fails all four side tests, so this
        /// returns false for it.
        /// </summary>
        public bool isTouching(CollisionObject o)
        {
            return (
                this.isTouchingDown(o) || 
                this.isTouchingLeft(o) || 
                this.isTouchingRight(o) || 
                this.isTouchingUp(o)
            );
        }

        /// <summary>
        /// Sets how update reads a position: TopLeft treats it as the box's corner, Center as its
        /// middle.
        /// </summary>
        public enum Origins
        {
            TopLeft,
            Center
        }
    }
}
