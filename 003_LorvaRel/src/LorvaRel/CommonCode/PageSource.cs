using System.Collections.Generic;
using System.Linq;
using static LorvaRel.Library.Controls.LedBeat;

namespace LorvaRel.CommonCode
{
    /// <summary>
    /// 节拍器页面数据源
    /// </summary>
    public static class PageSource
    {
        /// <summary>
        /// 音效: each name is the prefix of LorvaRel.Resources.Metronome.{name}{1|2|3}.wav (weak,
        /// little strong, strong).
        /// </summary>
        public static List<string> EffectSource()
        {
            return new List<string> { "Click", "Wood", "Beep" };
        }

        /// <summary>
        /// 节奏图片: index 0 to 6 plays 1 to 7 equal clicks a beat, 7 to 9 the three patterns of
        /// MetronomeSound.BuildNote.
        /// </summary>
        public static List<string> RhythmSource()
        {
            return Enumerable.Range(1, 10).Select(i => $"Rhythm{i}.png").ToList();
        }

        /// <summary>
        /// 节拍强弱: exactly beat states, the saved ones kept; a new list starts strong, the
        /// beats added after it are weak.
        /// </summary>
        public static List<LedState> GetLedConfig(List<LedState> saved, int beat)
        {
            var config = (saved ?? new List<LedState> { LedState.Strong }).Take(beat).ToList();
            while (config.Count < beat)
            {
                config.Add(LedState.Weak);
            }
            return config;
        }
    }
}
