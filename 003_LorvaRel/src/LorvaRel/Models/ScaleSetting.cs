/*
 * Holds the scale screen's selections and display options, stored as one object under the key
 * "ScaleSetting" through the inherited Get and Set.
 */
using XamarinFramework.Extensions;

namespace LorvaRel.Models
{
    public class ScaleSetting : SettingsExtensions
    {
        string key = "ScaleSetting";

        public int SelectTuning { get; set; }
        public int SelectScale { get; set; }
        public int SelectKey { get; set; }
        public int SelectGuitar { get; set; }

        public bool LeftHand { get; set; }
        public bool FlatModel { get; set; }
        public int FretBoardStyle { get; set; }

        /// <summary>
        /// These four options start on, while LeftHand and FlatModel start off.
        /// </summary>
        public bool DisplayRoot { get; set; } = true;
        public bool TrueNote { get; set; } = true;
        public bool VibrationModel { get; set; } = true;
        public bool KeepScreen { get; set; } = true;

        public ScaleSetting Instance()
        {
            return Get<ScaleSetting>(key);
        }

        public void Save(ScaleSetting model)
        {
            this.Set(key, model);
        }
    }
}
