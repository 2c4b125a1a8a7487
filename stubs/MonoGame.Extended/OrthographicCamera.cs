// Stand-in for MonoGame.Extended's OrthographicCamera, written from the game's calls.
using Microsoft.Xna.Framework;
using MonoGame.Extended.ViewportAdapters;

namespace MonoGame.Extended
{
    /// <summary>
    /// A 2D camera over the virtual screen of a viewport adapter.
    /// </summary>
    public class OrthographicCamera
    {
        private BoxingViewportAdapter viewportAdapter;
        private Vector2 position;
        private float rotation;

        public OrthographicCamera(BoxingViewportAdapter viewportAdapter)
        {
            this.viewportAdapter = viewportAdapter;
        }

        private Vector2 origin
        {
            get { return new Vector2(viewportAdapter.VirtualWidth / 2f, viewportAdapter.VirtualHeight / 2f); }
        }

        /// <summary>
        /// Centres the view on a world point.
        /// </summary>
        public void LookAt(Vector2 target)
        {
            position = target - origin;
        }

        /// <summary>
        /// Adds radians of rotation about the centre of the view.
        /// </summary>
        public void Rotate(float deltaRadians)
        {
            rotation += deltaRadians;
        }

        /// <summary>
        /// World -> virtual screen -> boxed viewport.
        /// </summary>
        public Matrix GetViewMatrix()
        {
            return Matrix.CreateTranslation(new Vector3(-position - origin, 0f)) *
                   Matrix.CreateRotationZ(-rotation) *
                   Matrix.CreateTranslation(new Vector3(origin, 0f)) *
                   viewportAdapter.GetScaleMatrix();
        }
    }
}
