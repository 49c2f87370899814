/*
 * Holds the metronome's beat count, note value, tempo, effect, rhythm, stress and per-beat accent
 * list. It stores them as one object under the key "MetronomeSetting" through the inherited Get
 * and Set, and derives the note value and a tempo name from them.
 */
using static LorvaRel.Library.Controls.LedBeat;
using System.Collections.Generic;
using XamarinFramework.Extensions;

namespace LorvaRel.Models
{
    public class MetronomeSetting : SettingsExtensions
    {
        string key = "MetronomeSetting";

        public int Beat { get; set; } = 4;

        /// <summary>
        /// NoteIndex selects from these values; the default of 2 gives a note value of 4.
        /// </summary>
        int[] notes = new int[] { 1, 2, 4, 8, 16, 32 };

        public int NoteIndex { get; set; } = 2;

        /// <summary>
        /// A NoteIndex outside 0 to 5 makes this getter throw IndexOutOfRangeException.
        /// </summary>
        public int Note
        {
            get
            {
                return notes[NoteIndex];
            }
        }

        public int Tempo { get; set; } = 60;

        public int Effect { get; set; }

        public int Rhythm { get; set; }

        public int Stress { get; set; } = 2;

        public string TempoName
        {
            get
            {
                // Each range includes its lower bound and excludes its upper one, so the default
                // tempo of 60 falls in the second range, not the first. A tempo below 40 or at 208
                // and above returns the empty string.
                if (Tempo >= 40 && Tempo < 60)
                {
                    return "广板";
                }
                else if (Tempo >= 60 && Tempo < 66)
                {
                    return "小广版";
                }
                else if (Tempo >= 66 && Tempo < 76)
                {
                    return "慢板";
                }
                else if (Tempo >= 76 && Tempo < 108)
                {
                    return "行版";
                }
                else if (Tempo >= 108 && Tempo < 120)
                {
                    return "中板";
                }
                else if (Tempo >= 120 && Tempo < 168)
                {
                    return "快板";
                }
                else if (Tempo >= 168 && Tempo < 200)
                {
                    return "急板";
                }
                else if (Tempo >= 200 && Tempo < 208)
                {
                    return "最急板";
                }
                return "";
            }
        }

        /// <summary>
        /// No default is set, so the list stays null until it is assigned or loaded.
        /// </summary>
        public List<LedState> LedConfig { get; set; }

        public MetronomeSetting Instance()
        {
            return Get<MetronomeSetting>(key);
        }

        public void Save(MetronomeSetting model)
        {
            this.Set(key, model);
        }
    }
}
