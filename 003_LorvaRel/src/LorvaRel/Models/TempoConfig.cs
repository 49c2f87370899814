/*
 * Keeps a list of fixed picking and strumming patterns, built on the first GetData call, and turns
 * each pattern string into steps of integers. A pattern is a string of steps joined by '-', and
 * each step is a comma list of numbers. Strum patterns end each step with a negative StrumType
 * code. Chord splits on any '-' not preceded by a comma, so the minus sign of such a code stays
 * with its step, and MaxStep counts parts the same way. The list holds 80 picking patterns at
 * indexes 0 to 79, followed by 10 strum patterns at 80 to 89.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace LorvaRel.Models
{
    /// <summary>
    /// 节奏型
    /// </summary>
    public static class TempoConfig
    {
        /// <summary>
        /// Null until BuildData runs. As a public field it can also be read or replaced elsewhere,
        /// and any non-null value stops GetData from building.
        /// </summary>
        public static List<Tempo> Data;

        /// <summary>
        /// The list is built on first use and then indexed. With the built list, an index outside 0
        /// to 89 throws ArgumentOutOfRangeException.
        /// </summary>
        public static Tempo GetData(int index)
        {
            if (Data == null)
            {
                BuildData();
            }
            return Data[index];
        }

        /// <summary>
        /// Entries are added in a fixed order, so each index names the same pattern on every run.
        /// Inserting an entry shifts the index of every later one.
        /// </summary>
        private static void BuildData()
        {
            try
            {
                // Data is assigned before any entry is added, so GetData treats the list as built
                // from this point on.
                Data = new List<Tempo>();
                // Index 0: Chord gives [5], [1,2,3], [4], [1,2,3], [5], [1,2,3], [4], [1,2,3], so
                // MaxStep is 8.
                Data.Add(new Tempo() { Data = "5-1,2,3-4-1,2,3-5-1,2,3-4-1,2,3" });
                // A step of 0 parses to the one-element list [0]. This pattern has 8 steps.
                Data.Add(new Tempo() { Data = "5-0-1,2,3-1,2,3-5-0-1,2,3-0" });
                Data.Add(new Tempo() { Data = "5-1,2,3-6-1,2,3-5-1,2,3-6-1,2,3" });
                Data.Add(new Tempo() { Data = "5-3-2-3-1-3-2-3" });
                Data.Add(new Tempo() { Data = "5-3-1,2-3-4-3-1,2-3" });
                Data.Add(new Tempo() { Data = "5-0-1,2,3-0-4-3-2-1" });
                // A step such as 1,5 holds two numbers, so steps can differ in size. This pattern
                // has 16 steps.
                Data.Add(new Tempo() { Data = "1,5-0-3-2-5-1-3-2-1,5-0-3-2-5-1-3-2" });
                Data.Add(new Tempo() { Data = "5-3-1,2-3-1,2-3-1,2-3" });
                Data.Add(new Tempo() { Data = "1,5-0-3-2-3-1-3-0" });
                Data.Add(new Tempo() { Data = "5-1-4-1-3-1-4-1" });
                Data.Add(new Tempo() { Data = "5-4-3-2-4-3-2-1" });
                Data.Add(new Tempo() { Data = "5-0-3-2-1-0-1,2,3-0-5-0-1,2,3-0-5-0-1,2,3-0" });
                Data.Add(new Tempo() { Data = "4-0-3-0-1-0-2-3-4-0-3-0-1-0-2-3" });
                Data.Add(new Tempo() { Data = "5-0-3-2-1-0-2-0-6-0-1-0-2-0-3-0" });
                Data.Add(new Tempo() { Data = "5-3-1-2-5-3-1-2" });
                Data.Add(new Tempo() { Data = "5-3-2-1-1-2-3-2-5-3-2-1-1-2-3-2" });
                Data.Add(new Tempo() { Data = "5-0-3-0-2-0-3-0-1-0-3-2-4-1-3-2" });
                Data.Add(new Tempo() { Data = "5-3-2-3-4-1-2-3" });
                Data.Add(new Tempo() { Data = "5-3-2-1-2-3-1-2-3-1-2-3" });
                Data.Add(new Tempo() { Data = "5-0-0-4-1,2,3-0-4-0-5-0-0-4-1,2,3-0-4-0" });
                Data.Add(new Tempo() { Data = "5-4-3-2-1-1-0-2-3-5-4-3-2-1-1-0-2-3" });
                Data.Add(new Tempo() { Data = "5-4-3-2-1-3-0-2-3-5-4-3-2-1-3-0-2-3" });
                Data.Add(new Tempo() { Data = "5-3-2-1-2-3-5-3-2-1-2-3" });
                Data.Add(new Tempo() { Data = "5-4-3-2-1-2-3-4" });
                Data.Add(new Tempo() { Data = "5-0-4-0-1,2-0-3-2-5-0-3-2-1-2-3-4" });
                Data.Add(new Tempo() { Data = "5-1,2,3-0-1,2,3-1,2,3-0-1,2,3-0" });
                Data.Add(new Tempo() { Data = "5-3-2-1-5-3-2-1" });
                Data.Add(new Tempo() { Data = "5-3-2-1-3-2-1-3" });
                Data.Add(new Tempo() { Data = "1,5-0-4-3-2-1-2-3-1,5-0-4-3-2-1-2-3" });
                Data.Add(new Tempo() { Data = "2,5-4-3-2-2-4-3-2" });
                Data.Add(new Tempo() { Data = "5-0-3-2-4-1-2-3-5-0-3-2-4-1-2-3" });
                Data.Add(new Tempo() { Data = "5-0-3-2-4-3-2-1-5-0-3-2-4-1-2-3" });
                Data.Add(new Tempo() { Data = "5-0-4-0-3-0-4-0-2-0-4-0-1-0-2-3" });
                Data.Add(new Tempo() { Data = "5-3-2-1-2-3-2-1" });
                Data.Add(new Tempo() { Data = "5-3-2-1-1-2-3-5-3-2-1-1-2-3" });
                Data.Add(new Tempo() { Data = "5-3-1-2-1-2-3-2" });
                Data.Add(new Tempo() { Data = "5-4-3-2-1-0-2-3" });
                Data.Add(new Tempo() { Data = "5,2-0-4-3-1-0-2-3-4-0-2-3-1-0-2-3" });
                Data.Add(new Tempo() { Data = "5-2-1-5-2-1-5-2-5-2-1-5-2-1-5-2" });
                Data.Add(new Tempo() { Data = "1,2,5-0-0-3-1,2-0-3-0-5-1,2-0-3-1,2-0-3-0" });
                Data.Add(new Tempo() { Data = "1,5-0-3-2-4-1-2-1,5-0-3-2-4-1-2" });
                Data.Add(new Tempo() { Data = "5-3-2-1-1-3-2-1" });
                Data.Add(new Tempo() { Data = "5-3-2-1-1-3-2-3" });
                Data.Add(new Tempo() { Data = "5-4-2-3-4-3-1-2" });
                Data.Add(new Tempo() { Data = "5-0-3-2-2-1-3-2-5-1-3-2-4-1-2-3" });
                // Patterns differ in length: this one has 6 steps and the next has only 3.
                Data.Add(new Tempo() { Data = "5-3-2-1-3-2" });
                Data.Add(new Tempo() { Data = "5-3-1,2" });
                Data.Add(new Tempo() { Data = "5-3-1,2-3-4-3" });
                Data.Add(new Tempo() { Data = "5-3-2-3-2-1" });
                Data.Add(new Tempo() { Data = "5-1,2-4-1,2-3-1,2" });
                Data.Add(new Tempo() { Data = "5-4-2-3-1-3" });
                Data.Add(new Tempo() { Data = "5-1,2,3-1,2,3" });
                Data.Add(new Tempo() { Data = "5-3-1,2-3-1,2-3" });
                Data.Add(new Tempo() { Data = "5-1-3-1-3-1" });
                Data.Add(new Tempo() { Data = "5-3-1-3-2-1" });
                Data.Add(new Tempo() { Data = "5-3-2-1-2-3" });
                Data.Add(new Tempo() { Data = "5-3-2-3-1-3" });
                Data.Add(new Tempo() { Data = "5-1-2-3-2-1" });
                Data.Add(new Tempo() { Data = "5-4-3-1-2-3" });
                Data.Add(new Tempo() { Data = "5-4-3-1-3-2" });
                Data.Add(new Tempo() { Data = "5-0-3-2-1-0-2-0-1-0-2-0" });
                Data.Add(new Tempo() { Data = "5-0-0-0-3-0-0-2-1-0-0-2" });
                Data.Add(new Tempo() { Data = "5-0-0-0-4-1,2,3-0-0-0-4-1,2,3-0-0-0-4" });
                Data.Add(new Tempo() { Data = "5-0-0-0-4-1-0-2-0-1-0-2-0" });
                Data.Add(new Tempo() { Data = "5-3-1,2-3-2-1" });
                Data.Add(new Tempo() { Data = "5-0-3-0-1-0-2-3-2-0-1-0" });
                Data.Add(new Tempo() { Data = "5-1-3-2-1-2" });
                Data.Add(new Tempo() { Data = "6-5-1-2-3-2" });
                Data.Add(new Tempo() { Data = "5-0-1,2,3-0-1,2,3-0-1,2,3-0-1,2,3" });
                Data.Add(new Tempo() { Data = "5-4-3-2-1-2" });
                Data.Add(new Tempo() { Data = "5-0-0-0-3-2-0-0-0-1-2-0-0-0-3" });
                Data.Add(new Tempo() { Data = "5-0-2-3-1-0-2-0-1-0-2-0" });
                Data.Add(new Tempo() { Data = "5-0-3-2-1-0-1,2,3-0-4-0-1,2,3-0" });
                Data.Add(new Tempo() { Data = "5-2-3-4-1-2" });
                Data.Add(new Tempo() { Data = "5-0-0-0-3-1-0-2-0-1-0-2-0" });
                Data.Add(new Tempo() { Data = "5-0-3-2-2-0-3-0-1-0-2-0" });
                Data.Add(new Tempo() { Data = "5-1,2,3-0-1,2,3-1,2,3-1,2,3" });
                Data.Add(new Tempo() { Data = "5-0-2-3-1-2" });
                Data.Add(new Tempo() { Data = "5-4-4-3-1-2" });
                // This is the last picking entry, at index 79. The strum entries start at index
                // 80.
                Data.Add(new Tempo() { Data = "5-0-3-0-2-0-3-2-1-0-2-0" });

                // Each strum pattern below is appended to Data after the fingerpicking entries.
                Tempo tempo = new Tempo();
                // IsStrum only marks the entry. Chord and MaxStep parse a strum string exactly as
                // they parse a picking one.
                tempo.IsStrum = true;
                // Each strum step lists its strings, then a ',' and the negative strum code; no '-'
                // ends the last step.
                tempo.Data = $"1,2,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Up}-" +
                $"1,2,3,{(int)StrumType.DownWithCut}-" +
                $"1,2,3,{(int)StrumType.Up}-" +
                $"1,2,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Up}-" +
                $"1,2,3,{(int)StrumType.DownWithCut}-" +
                $"1,2,3,{(int)StrumType.Up}";

                // Index 80. With Down as -1, Up as -2 and DownWithCut as -3, the string reads
                // "1,2,3,-1-1,2,3,-2-…". It splits into [1,2,3,-1], [1,2,3,-2], [1,2,3,-3],
                // [1,2,3,-2] and so on, 8 steps in all.
                Data.Add(tempo);

                tempo = new Tempo();
                tempo.IsStrum = true;
                // Each "-0" after a strum adds a [0] step, so this pattern has 16 steps. Its last
                // step is [0] because the string ends in "-0" with no trailing '-'.
                tempo.Data = $"5,4,3,{(int)StrumType.Down}-0-" +
                $"5,4,3,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"5,4,3,{(int)StrumType.Down}-0-" +
                $"5,4,3,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-0-" +
                $"5,4,3,{(int)StrumType.Down}-0";
                Data.Add(tempo);

                tempo = new Tempo();

                tempo.IsStrum = true;
                // Index 82: 12 steps, two of them [0].
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";

                Data.Add(tempo);


                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 83: two groups of 8 steps, each group starting with a Down followed by
                // [0].
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";

                Data.Add(tempo);


                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 84: 8 steps alternating Down and Up on strings 3, 2 and 1.
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";
                Data.Add(tempo);


                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 85: each "-0-0-" adds two [0] steps, giving 20 steps in all.
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-0-0-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-0-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-0-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-0-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";

                Data.Add(tempo);

                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 86: alternates the string lists 4,3,2 and 3,2,1 across 14 steps.
                tempo.Data = $"4,3,2,{(int)StrumType.Down}-0-" +
                $"4,3,2,{(int)StrumType.Up}-" +
                $"4,3,2,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"4,3,2,{(int)StrumType.Down}-0-" +
                $"4,3,2,{(int)StrumType.Up}-" +
                $"4,3,2,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}";

                Data.Add(tempo);

                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 87: 16 steps. Each "-0-0-0-" adds three [0] steps after a Down.
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-0-0-0-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-0-0-0-" +
                $"3,2,1,{(int)StrumType.DownWithCut}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";

                Data.Add(tempo);
                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 88: 8 steps.
                tempo.Data = $"3,2,1,{(int)StrumType.Down}-0-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}-" +
                $"3,2,1,{(int)StrumType.Down}-" +
                $"3,2,1,{(int)StrumType.Up}";
                Data.Add(tempo);

                tempo = new Tempo();
                tempo.IsStrum = true;
                // Index 89 writes strings both as 5,4,3 and as 1,2,3. Chord keeps each order as
                // written. 12 steps.
                tempo.Data = $"5,4,3,{(int)StrumType.Down}-" +
                $"5,4,3,{(int)StrumType.Up}-" +
                $"5,4,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Up}-" +
                $"1,2,3,{(int)StrumType.Down}-" +
                $"5,4,3,{(int)StrumType.Down}-" +
                $"5,4,3,{(int)StrumType.Up}-" +
                $"5,4,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Down}-" +
                $"1,2,3,{(int)StrumType.Up}-" +
                $"1,2,3,{(int)StrumType.Down}";

                // Data now holds 90 patterns.
                Data.Add(tempo);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The codes are negative so they can share an int list with a step's string numbers yet
        /// stay distinguishable by sign. In every strum step here, the code is the last number.
        /// </summary>
        public enum StrumType
        {
            Down = -1,
            Up = -2,
            DownWithCut = -3,
            UpWithCut = -4
        }

        /// <summary>
        /// One pattern. MaxStep and Chord derive from Data on each read.
        /// </summary>
        public class Tempo
        {
            public int MaxStep
            {
                get
                {
                    // Counts '-' separated parts, including an empty part left by a trailing '-'. A
                    // '-' after ',' is the sign of a strum code, not a separator.
                    return Regex.Split(Data, "(?<!,)-").Length;
                }
            }

            public bool IsStrum { get; set; }

            /// <summary>
            /// Must not be null: MaxStep and Chord pass it to Regex.Split, which throws on null
            /// input.
            /// </summary>
            public string Data { get; set; }

            /// <summary>
            /// Data is parsed afresh on every read into a new list of steps, so changes to the
            /// result never reach Data. Each part must hold only comma-separated integers. An empty
            /// part, such as a trailing '-' leaves, makes int.Parse throw FormatException.
            /// </summary>
            public List<List<int>> Chord
            {
                get
                {
                    var steps = new List<List<int>>();
                    var lines = Regex.Split(Data, "(?<!,)-");
                    foreach (var line in lines)
                    {
                        // For "1,2,3,-1", the comma split gives "1", "2", "3" and "-1", and
                        // int.Parse keeps the sign.
                        var list = line.Split(',').Select(int.Parse);
                        steps.Add(list.ToList());
                    }

                    return steps;
                }
            }
        }
    }
}
