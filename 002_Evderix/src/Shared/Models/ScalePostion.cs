/*
 * Holds one fretboard point: a string number and a fret, together with float X and Y coordinates.
 */
namespace Evderix.Shared.Models
{
    public class ScalePostion
    {
        public ScalePostion()
        {
        }
        public ScalePostion(int strings,int fret,float x,float y)
        {
            Strings = strings;
            Fret = fret;
            X = x;
            Y = y;
        }
        public int Strings { get; set; }
        public int Fret { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }
}
