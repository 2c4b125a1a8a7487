// Stand-in for MonoGame.Extended's TextureAtlas, written from the game's calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.TextureAtlases
{
    /// <summary>
    /// A texture cut into regions; a region's number is its place in the dictionary it came from.
    /// </summary>
    public class TextureAtlas
    {
        private List<TextureRegion2D> regions = new List<TextureRegion2D>();

        public Texture2D Texture { get; }

        /// <param name="name">the atlas' name (the game reads it nowhere)</param>
        public TextureAtlas(string name, Texture2D texture, Dictionary<string, Rectangle> regions)
        {
            Texture = texture;
            foreach (Rectangle bounds in regions.Values)
                this.regions.Add(new TextureRegion2D(texture, bounds));
        }

        internal TextureRegion2D this[int index]
        {
            get { return regions[index]; }
        }
    }

    /// <summary>
    /// One rectangle of a texture.
    /// </summary>
    public class TextureRegion2D
    {
        public Texture2D Texture { get; }
        public Rectangle Bounds { get; }
        public int Width { get { return Bounds.Width; } }
        public int Height { get { return Bounds.Height; } }
        public Vector2 Size { get { return new Vector2(Bounds.Width, Bounds.Height); } }

        internal TextureRegion2D(Texture2D texture, Rectangle bounds)
        {
            Texture = texture;
            Bounds = bounds;
        }
    }
}
