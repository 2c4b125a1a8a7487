// Stand-in for MonoGame.Extended's sprite sheet animations, written from the game's calls.
using System.Collections.Generic;
using MonoGame.Extended.TextureAtlases;

namespace MonoGame.Extended.Animations.SpriteSheets
{
    /// <summary>
    /// Named animations over the regions of one atlas.
    /// </summary>
    public class SpriteSheetAnimationFactory
    {
        internal TextureAtlas TextureAtlas { get; }
        internal Dictionary<string, SpriteSheetAnimationData> Animations { get; } = new Dictionary<string, SpriteSheetAnimationData>();

        public SpriteSheetAnimationFactory(TextureAtlas textureAtlas)
        {
            TextureAtlas = textureAtlas;
        }

        public void Add(string name, SpriteSheetAnimationData data)
        {
            Animations.Add(name, data);
        }
    }

    /// <summary>
    /// The atlas regions an animation shows in turn, each for frameDuration seconds.
    /// </summary>
    public class SpriteSheetAnimationData
    {
        internal int[] FrameIndices { get; }
        internal float FrameDuration { get; }
        internal bool IsLooping { get; }

        public SpriteSheetAnimationData(int[] frameIndices, float frameDuration, bool isLooping)
        {
            FrameIndices = frameIndices;
            FrameDuration = frameDuration;
            IsLooping = isLooping;
        }
    }
}
