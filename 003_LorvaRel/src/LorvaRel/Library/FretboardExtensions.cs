/*
 * Maps the fixed pixel layout of a 330×1264 fretboard picture to scaled positions for note
 * markers. Each string x and fret y is multiplied by the scale, then moved back by half the scaled
 * marker size, so a marker drawn from that corner is centred on the string or fret.
 */
using Evderix.Tablature;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorvaRel.Library
{
    public static class FretboardExtensions
    {
        public static Size FretNoteSize = new Size(34, 34);
        public static Size FretboardSize = new Size(330, 1264);

        private static double[] GuitarStringsPostion = new double[] { 64, 108, 152, 196, 240, 286 };
        private static double[] GuitarFretPostion = new double[] { 32, 100, 162, 228, 294, 358, 422, 482, 535, 592, 644, 695, 745, 792, 842, 892, 942, 988, 1039, 1092, 1138, 1188, 1236 };

        public static double[] GetGuitarStringPostion(this double scale)
        {
            // At scale 1 the first string gives 64 − 17 = 47. At scale 2 it gives 128 − 34 = 94.
            var half = FretNoteSize.Width * scale / 2;
            var list = new Double[6];
            for (int i = 0; i < GuitarStringsPostion.Length; i++)
            {
                list[i] = GuitarStringsPostion[i] * scale - half;
            }

            return list;
        }

        public static double[] GetGuitarFretPostion(this double scale)
        {
            // Frets work the same way on the vertical axis: at scale 1 the first fret gives 32 −
            // 17 = 15.
            var half = FretNoteSize.Height * scale / 2;
            var list = new Double[23];
            for (int i = 0; i < GuitarFretPostion.Length; i++)
            {
                list[i] = GuitarFretPostion[i] * scale - half;
            }

            return list;
        }

        public static Size GetFretNoteSize(this double scale)
        {
            return new Size(FretNoteSize.Width * scale, FretNoteSize.Height * scale);
        }
    }
}
