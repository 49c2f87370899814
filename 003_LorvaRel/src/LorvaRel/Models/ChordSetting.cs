/*
 * Holds the chord screen's selections and options and stores them as one object under the key
 * "ChordSetting" through the inherited Get and Set.
 */
using XamarinFramework.Extensions;

namespace LorvaRel.Models
{
    public class ChordSetting : SettingsExtensions
    {
        string key = "ChordSetting";

        public int SelectChordType { get; set; }
        public int SelectChord { get; set; }
        public int SelectKey { get; set; }
        public int SelectGuitar { get; set; }
        public int SelectTempo { get; set; }

        public bool FlatModel { get; set; }
        public int FretBoardStyle { get; set; }
        public int SoundModel { get; set; }

        public string GetSound
        {
            get
            {
                // Only 0 selects "Waves"; any other value selects "Overdrive".
                return SoundModel == 0 ? "Waves" : "Overdrive";
            }
        }

        public bool DisplayRoot { get; set; } = true;
        public bool VibrationModel { get; set; } = true;
        public bool KeepScreen { get; set; } = true;

        /// <summary>
        /// Returns the object that Get reads back for the key, not this instance. Likewise, Save
        /// writes the model it is given, not this one.
        /// </summary>
        public ChordSetting Instance()
        {
            return Get<ChordSetting>(key);
        }

        public void Save(ChordSetting model)
        {
            this.Set(key, model);
        }
    }
}
