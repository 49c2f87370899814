/*
 * Maps a tempo number to a Chinese tempo term by searching a fixed table of inclusive ranges. Get
 * calls Init first, which fills the static list only on its first call. It then returns the CN
 * text of the first entry whose Start-to-End range contains the value, or an empty string when no
 * entry does.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evderix.Shared
{
    public static class TempoInfo
    {
        private static List<Tempo> tempos;
        public static string Get(int tempo)
        {
            Init();
            // Table order settles overlaps: 78 lies in both 70–78 and 78–84 and gets the Andante
            // entry's text, which comes first. A value in a gap, such as 45, returns string.Empty.
            var item = tempos.FirstOrDefault(s => tempo >= s.Start && tempo <= s.End );
            if(item==null)
            {
                return string.Empty;
            }
            return item.CN;
        }
        private static void Init()
        {
            // Later calls reuse the list built on the first call, so the table is built once per
            // process.
            if(tempos!=null)
            {
                return;
            }
            tempos = new List<Tempo>();
            tempos.Add(new Tempo() { Start = 40, End = 44, CN = "庄板", EN = "Grave" });
            tempos.Add(new Tempo() { Start = 46, End = 50, CN = "广板", EN = "Large" });
            tempos.Add(new Tempo() { Start = 51, End = 54, CN = "慢板", EN = "Leato" });
            tempos.Add(new Tempo() { Start = 55, End = 58, CN = "柔板", EN = "Adagio" });
            tempos.Add(new Tempo() { Start = 59, End = 63, CN = "小广板", EN = "Larghetto" });
            tempos.Add(new Tempo() { Start = 64, End = 69, CN = "小柔板", EN = "Adagietto" });

            tempos.Add(new Tempo() { Start = 70, End = 78, CN = "行板", EN = "Andante" });
            tempos.Add(new Tempo() { Start = 78, End = 84, CN = "小行板", EN = "Andantino" });
            tempos.Add(new Tempo() { Start = 85, End = 92, CN = "刚板", EN = "Maderato" });
            tempos.Add(new Tempo() { Start = 93, End = 100, CN = "中速", EN = "Moderato" });

            tempos.Add(new Tempo() { Start = 101, End = 125, CN = "小快板", EN = "Allegretto" });
            tempos.Add(new Tempo() { Start = 111, End = 50, CN = "快板", EN = "Animato" });
            tempos.Add(new Tempo() { Start = 126, End = 138, CN = "快板", EN = "Allegro" });
            tempos.Add(new Tempo() { Start = 139, End = 159, CN = "很快", EN = "Allegro Assai" });
            tempos.Add(new Tempo() { Start = 160, End = 168, CN = "有生气地", EN = "Vivace" });

            tempos.Add(new Tempo() { Start = 169, End = 192, CN = "急板", EN = "Presto" });
            tempos.Add(new Tempo() { Start = 192, End = 208, CN = "最急板", EN = "Prestissimo" });
        }

        /// <summary>
        /// Start and End are both inclusive bounds; EN holds an English name alongside the CN text.
        /// </summary>
        class Tempo
        {
            public int Start { get; set; }
            public int End { get; set; }
            public string CN { get; set; }
            public string EN { get; set; }
        }

    }
}
