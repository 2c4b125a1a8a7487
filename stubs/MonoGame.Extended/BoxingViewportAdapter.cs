// Stand-in for MonoGame.Extended's BoxingViewportAdapter, written from the game's calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MonoGame.Extended.ViewportAdapters
{
    /// <summary>
    /// Keeps a virtual screen at its aspect ratio inside the window, with black bars beside or
    /// above and below it.
    /// </summary>
    public class BoxingViewportAdapter
    {
        private GraphicsDevice graphicsDevice;
        private Viewport boxedViewport;

        internal int VirtualWidth { get; }
        internal int VirtualHeight { get; }

        /// <param name="window">the game's window; a resize changes the back buffer, which
        /// GetScaleMatrix sees</param>
        public BoxingViewportAdapter(GameWindow window, GraphicsDevice graphicsDevice, int virtualWidth, int virtualHeight)
        {
            this.graphicsDevice = graphicsDevice;
            VirtualWidth = virtualWidth;
            VirtualHeight = virtualHeight;
            reset();
        }

        /// <summary>
        /// Fits the largest box of the virtual aspect ratio into the back buffer, centred.
        /// Example: 1920x1080 in a 640x512 window gives a 640x360 box at (0, 76).
        /// </summary>
        private void reset()
        {
            PresentationParameters pp = graphicsDevice.PresentationParameters;
            float scale = Math.Min((float)pp.BackBufferWidth / VirtualWidth, (float)pp.BackBufferHeight / VirtualHeight);
            int width = (int)(VirtualWidth * scale + 0.5f);
            int height = (int)(VirtualHeight * scale + 0.5f);
            boxedViewport = new Viewport((pp.BackBufferWidth - width) / 2, (pp.BackBufferHeight - height) / 2, width, height);
            graphicsDevice.Viewport = boxedViewport;
        }

        /// <summary>
        /// Scale from virtual to viewport pixels. The box is fitted again first when the device's
        /// viewport is no longer the box: a changed back buffer (window resized, full screen)
        /// resets it to the whole back buffer.
        /// </summary>
        internal Matrix GetScaleMatrix()
        {
            if (graphicsDevice.Viewport.Bounds != boxedViewport.Bounds)
                reset();
            return Matrix.CreateScale((float)boxedViewport.Width / VirtualWidth, (float)boxedViewport.Height / VirtualHeight, 1f);
        }
    }
}
