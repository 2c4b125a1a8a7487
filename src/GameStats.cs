namespace Hampster_Raid
{
    /// <summary>
    /// static class containing variables that are needed globally
    /// </summary>
    public static class GameStats
    {
        public static int timeleft; /// Time left in the current day in milliseconds
        public static int score;    /// Current score
        public static int wagenfuellstand;  /// How full is the shoping cart ? (4 = full)
        public static int initialtime;  /// time the game takes place in milliseconds
        public static float framerate;  /// the games framerate
        public static int dosentomaten; /// amount of canned taomotoes
        public static int pasta;        /// amount of pasta
        public static int tp;           /// amount of Toilet paper
        public static bool gameover;    /// flag to determine, if the game is over

        /// <summary>
        /// Tick Time   -uses the static framerate to count down the time-
        /// </summary>
        public static void tickTime()
        {
            // Subtracts one frame's worth of milliseconds; at a framerate of 60 that is (int)16.67
            // = 16, so truncation makes the clock run slightly slow. A framerate of zero gives
            // infinity, and the int cast of that is undefined.
            timeleft -= (int)((1.0 / framerate) * 1000);
            // Once the clock is more than two seconds past zero it is reset to initialtime, so
            // gameover is set while timeleft stays in the range -2000 to 0.
            if (timeleft < -2000)
                resetTime();
            // Runs after the reset check, so a just-reset clock does not set gameover in the same
            // tick; gameover is never cleared here or by resetAll.
            if (timeleft <= 0)
                gameover = true;
        }

        /// <summary>
        /// Resets time to default
        /// </summary>
        public static void resetTime()
        {
            timeleft = initialtime;
        }

        /// <summary>
        /// Resets the stats of the game
        /// </summary>
        public static void resetAll()
        {
            // Restores timeleft and clears all counters; gameover and framerate are left
            // unchanged.
            resetTime();
            score = 0;
            wagenfuellstand = 0;
            tp = 0;
            pasta = 0;
            dosentomaten = 0;
        }
    }
}
