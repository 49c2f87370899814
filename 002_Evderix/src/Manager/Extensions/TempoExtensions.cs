/*
 * Parses a text description of a tab into bars and beats, and declares plain holders for note
 * coordinates. GetBar reads each non-empty line as one bar. It splits each bar on '-' into beats,
 * and each beat on '|' into four fields, building TempoBar and TempoBeat objects from them. The
 * position classes nest bar, beat and note X/Y values, and nothing in this file fills them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Extensions;

namespace Evderix.Manager.Extensions
{
    public static class TempoExtensions
    {
        public static List<TempoBar> GetBar(string str)
        {
            List<TempoBar> ret = new List<TempoBar>();
            // Splitting on both CR and LF with RemoveEmptyEntries treats \r\n, \n and blank lines
            // alike, so an empty input returns an empty list.
            string[] bars = str.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var b in bars)
            {
                var tempoBar = new TempoBar();
                string[] beats = b.Split(new char[] { '-' });
                foreach (var beat in beats)
                {
                    // A beat needs at least four '|' fields, as in "1,3|8|0|1", or indexing arr
                    // throws IndexOutOfRangeException; any fields after the fourth are ignored.
                    string[] arr = beat.Split(new char[] { '|' });
                    // String numbers in the text are shifted down by one, so "1,3" becomes the
                    // list [0, 2].
                    tempoBar.Beats.Add(new TempoBeat
                    {
                        Strings = arr[0].Split(new char[] { ',' }).Select(s=> s.ToInt()-1).ToList(),
                        Duration = arr[1].ToInt(),
                        PickType = arr[2].ToInt(),
                        PlayType = arr[3].ToInt()
                    });
                    // Goes up once for each beat added, so it equals Beats.Count once the bar is
                    // parsed.
                    tempoBar.BeatCount += 1;
                }
                ret.Add(tempoBar);
            }
            return ret;
        }

        public class TempoBar
        {
            public TempoBar()
            {
                Beats = new List<TempoBeat>();
                BeatCount = 0;
            }
            public List<TempoBeat> Beats { get; set; }
            public int BeatCount { get; set; }

        }

        public class TempoBeat
        {
            public List<int> Strings { get; set; }
            public int Duration { get; set; }
            public int PickType { get; set; }
            public int PlayType { get; set; }
            /// <summary>
            /// Min and Max throw InvalidOperationException on an empty list; lists built by GetBar
            /// always hold at least one entry, because Split returns at least one element.
            /// </summary>
            public int MinStrings { get { return Strings.Min(); } }
            public int MaxStrings { get { return Strings.Max(); } }
        }

        public class BarPostions
        {
            public BarPostions()
            {
                BeatPostions = new List<BeatPostions>();
            }
            public int Index { get; set; }
            public List<BeatPostions> BeatPostions { get; set; }
        }

        public class BeatPostions
        {
            public BeatPostions()
            {
                NotePostions = new List<NotePostions>();
            }
            public List<NotePostions> NotePostions { get; set; }
        }
        public class NotePostions
        {
            public float X { get; set; }
            public float Y { get; set; }
        }
    }
}
