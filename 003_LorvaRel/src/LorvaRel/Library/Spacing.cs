/*
 * Gives the drawing distances for notation as fixed base lengths times a shared Scale. Each getter
 * recomputes on every read, so setting Scale, which only this assembly can do, changes every value
 * at once.
 */
using Evderix.Tablature;
using Xamarin.Forms;


namespace LorvaRel.Library
{
    public static class Spacing
    {
        /// <summary>
        /// At the default of 1 the base lengths are used as they are. At 2, Note becomes 48.
        /// </summary>
        public static float Scale { get; internal set; } = 1;

        public static float Treble
        {
            get
            {
                return Scale * 36;
            }
        }

        public static float TrebleLeft
        {
            get
            {
                return Scale * 25;
            }
        }

        public static float ScoreLine
        {
            get
            {
                return Scale * 18;
            }
        }

        public static float Note
        {
            get
            {
                return Scale * 24;
            }
        }

        public static float Sharp
        {
            get
            {
                return Scale * 12;
            }
        }

        public static float Flat
        {
            get
            {
                return Scale * 12;
            }
        }
    }
}
