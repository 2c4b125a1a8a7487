/*
 * Holds the game's sound effects in public static fields and plays them. The fields must be
 * assigned before playDotz or playdrop is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Hampster_Raid
{
    /// <summary>
    /// Simple static class to handle sound playing
    /// </summary>
    public static class SoundPlayer
    {
        public static SoundEffect dotz_1;
        public static SoundEffect dotz_2;
        public static SoundEffect dotz_3;
        public static SoundEffect dotz_4;
        public static SoundEffect cashregister;
        public static SoundEffect pickup;
        public static SoundEffect gameover;
        public static List<SoundEffect> drops;

        /// <summary>
        /// Maps intensity to one of four effects. Player.drift passes (int)(time * 8), so time 0.3
        /// gives 2 and plays dotz_2. Only dotz_3 plays at volume 0.7.
        /// </summary>
        public static void playDotz(int intensity)
        {
            if (intensity <= 1)
                dotz_1.Play(0.5f, 0f, 0);
            else if (intensity <= 2)
                dotz_2.Play(0.5f, 0f, 0);
            else if (intensity <= 3)
                dotz_3.Play(0.7f, 0f, 0);
            else
                dotz_4.Play(0.5f, 0f, 0);
        }

        public static void playdrop()
        {
            Random rnd = new Random();
            // drops must hold at least one effect. The pitch is raised by a random amount from 0
            // up to 0.1.
            drops[rnd.Next(drops.Count)].Play(0.5f, 0f + (float)(rnd.NextDouble() * 0.1f), 0);
        }
    }
}
