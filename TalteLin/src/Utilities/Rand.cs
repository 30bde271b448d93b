using System;

namespace TalteLin.Utilities
{
    /// <summary>
    /// This is a wrapper for the pseudo random number generator. By default, the Rand.Seed
    /// property is set such that numbers appear very random for the duration of the RPG.
    /// This property may be set to a specified value. Doing so will allow you to replay
    /// random events in a consistent manner.
    /// </summary>
    public sealed class Rand
    {

        /// <summary>
        /// Shared by every caller; seeded from the clock unless Seed is set, and System.Random is
        /// not thread-safe.
        /// </summary>
        static Random rand = new Random();


        /// <summary>
        /// This class is not meant to be instantiated. It would be a singleton should the
        /// need ever arise.
        /// </summary>
        private Rand()
        {
            // Never reached from outside because the constructor is private; it only guards
            // against construction through reflection or from inside the class.
            throw new SmartException(this, "Objects of type Rand may not be created.\nThis code should never be reached.");
        }


        /// <summary>
        /// Returns a random number in the range from low to high.
        /// </summary>
        /// <param name="low">The lowest possible value that may be returned.</param>
        /// <param name="high">The highest possible value that may be returned.</param>
        public static int Roll(int low, int high)
        {
            // Since rand.Next is exclusive, the high argument must be 1 higher.
            return rand.Next(low, high + 1);
        }


        /// <summary>
        /// Returns a random floating point number between from low to high.
        /// </summary>
        /// <param name="low">The lowest possible value that may be returned.</param>
        /// <param name="high">The highest possible value that may be returned.</param>
        public static double Roll(double low, double high)
        {
            // NextDouble is in [0, 1), so high itself is never returned; Roll(2.0, 4.0) gives
            // values from 2.0 up to just under 4.0.
            return (rand.NextDouble() * (high - low) + low);
        }


        /// <summary>
        /// Returns a random floating point number between from low to high.
        /// </summary>
        /// <param name="low">The lowest possible value that may be returned.</param>
        /// <param name="high">The highest possible value that may be returned.</param>
        public static float Roll(float low, float high)
        {
            // Rounding to float can land exactly on high even though the double result never does.
            return (float)Roll((double)low, (double)high);
        }


        /// <summary>
        /// Simulates flipping a coin. Returns true or false, both just as likely as the other.
        /// </summary>
        /// <returns>True or false values are returned randomly.</returns>
        public static bool Flip()
        {
            // Uses one draw from the shared generator, so a flip advances the sequence like any
            // other roll.
            return (Roll(0, 1) == 0);
        }


        /// <summary>
        /// Sets the seed of the pseudo random number generator. With a seed set, rand objects
        /// will return values in a consistent manner that can be replayed as long as the
        /// external variables stay the same.
        /// </summary>
        public static int Seed
        {
            set
            {
                // Replaces the generator, so the sequence restarts; the same seed with the same
                // sequence of calls replays the same results, and there is no getter to read the
                // seed back.
                rand = new Random(value);
            }
        }

    }
}
