/*
 * Defines enums for instrument, clef and pitch, with a Description attribute on every member, and
 * a static table of vector path strings for notation symbols. The Description texts are Chinese
 * labels, except the pitch names, which use letter names.
 */
using System.ComponentModel;
using Framework.Extensions;

namespace Evderix.Shared
{
    /// <summary>
    /// Guitar is the only member, with the value 0.
    /// </summary>
    public enum GuitarType
    {
        [Description("吉他")]
        Guitar = 0
    }

    /// <summary>
    /// Values rise from Bass 0 to Treble 2, in line with the labels for low, middle and high.
    /// </summary>
    public enum ClefType
    {
        [Description("低音")]
        Bass = 0,
        [Description("中音")]
        Alto = 1,
        [Description("高音")]
        Treble = 2
    }
    /// <summary>
    /// No explicit values are set, so the members number 0 to 11 in rising semitone order from C to
    /// B. Adding one to a value moves up one semitone, and accidentals are spelt only as sharps.
    /// </summary>
    public enum PitchType
    {
        [Description("C")]
        C,
        [Description("C#")]
        CSharp,
        [Description("D")]
        D,
        [Description("D#")]
        DSharp,
        [Description("E")]
        E,
        [Description("F")]
        F,
        [Description("F#")]
        FSharp,
        [Description("G")]
        G,
        [Description("G#")]
        GSharp,
        [Description("A")]
        A,
        [Description("A#")]
        ASharp,
        [Description("B")]
        B
    }


    /// <summary>
    /// Each constant is SVG path data: M moves, lowercase q and l draw relative curves and lines, h
    /// and v draw horizontal and vertical lines, and z closes the shape. CuttingData holds the same
    /// string as DottedData, so the two draw the same shape.
    /// </summary>
    public static class MusicPathData
    {
        /// <summary>
        /// Coordinates here go past 1000 and below -1000, while WholeData stays within a few
        /// hundred units, so these paths do not share one coordinate scale.
        /// </summary>
        public const string TrebleData = "M1222.38 607.106q0 158-82 283-86 129-231 178 29 131 57 262 29 152 29 265 0 137-115 233-109 88-248 88-137 0-239-76-117-84-117-217 0-90 55-160 61-78 148-77 84 0 137 61 51 57 51 143t-55 135.5-141 47.5q70 78 176 78 131 0 207-99 70-88 69-223 0-92-26-219-27-109-54-217-90 23-198 22-260 0-453-233-182-223-182-490 0-238 174-487 98-143 348-395-61-276-61-383 0-215 36-346 47-170 173-299 41-43 69-43 94 0 164 233 57 188 57 320 0 225-80 428-84 213-239 360l67 338q41-8 76-8 193 0 316 155 112 147 112 342zM892.38-1102.894q0-158-116-157-109 0-176 219-51 168-52 311 0 115 39 188 125-96 211-249 94-165 94-312zM1087.38 661.106q-16-133-102-222-90-92-222-90l132 658q141-133 192-346zM831.38 1027.106l-131-669q-86 29-143 100-63 74-64 162 0 94 53 145 59 53 117 105l-16 12q-123-29-197-131-70-98-70-228 0-123 78-233 78-106 195-156l-57-303q-449 379-449 756 0 193 166 332 156 135 350 135 96 0 168-27z";
        public const string WholeData = "M6.081 0q0-74 52-118t128-63.5 139-19.5q72 0 144.5 17.5t132.5 64.5q29 25 42 54.5t13 64.5q0 74-53 118t-127 64q-29 6-68 12.5t-69 6.5l-70-4-76-15q-74-14-129-63-27-20-43-50t-16-69zM204.081-35q0 43 13 80 16 37 41 68 45 55 114 55 45-6 67.5-34t22.5-99q0-45-16-78-10-37-39-70-49-55-112-55-51 6-71 34.5t-20 98.5z";
        public const string SharpData = "M727.871-260l92-21v-327h57v315l133-31v-340h60v326l94-20v182l-94 20v252l94-20v176l-94 20v342h-60v-327l-133 28v340h-57v-325l-92 20v-178l92-20v-250l-92 20v-182zM876.871-111v250l133-28v-252z";
        public const string FlatData = "M397.228 5.886q0 84-30 170-190 205-344 287h-25v-1086h25v543q59-86 202-86 172 0 172 172zM266.228 30.886q0-66-39-56-53-29-108-28-63 0-96 47v395q88-66 157-160 86-112 86-198z";
        /// <summary>
        /// x符夌
        /// </summary>
        public const string XData = "M35 752l-33-33 199-203-199-201 35-34 199 200 198-200 35 34-197 201 199 203-33 35-202-205z";

        /// <summary>
        /// 附点
        /// </summary>
        public const string DottedData = "M260 512q0 57-37 94-47 37-92 37-51 0-88-37-43-43-43-94 0-49 43-92 37-37 88-37 45 0 92 37 37 37 37 92z";
        /// <summary>
        /// 八分音符尾巴
        /// </summary>
        public const string EightTail = "M594-500q0 221-154 381-141 125-284 252-152 158-156 363l2-498q510-309 510-612 0-141-57-437 139 299 139 551z";

        /// <summary>
        /// 扫弦
        /// </summary>
        public const string StrumUpData = "M336-96l-168 608-168-608h43l129 481 123-481h41z";
        /// <summary>
        /// Uses the same commands as StrumUpData with the vertical direction reversed: it starts at
        /// y 608, and every vertical offset has the opposite sign.
        /// </summary>
        public const string StrumDownData = "M336 608l-168-608-168 608h43l129-481 123 481h41z";
        /// <summary>
        /// 切音
        /// </summary>

        public const string CuttingData = "M260 512q0 57-37 94-47 37-92 37-51 0-88-37-43-43-43-94 0-49 43-92 37-37 88-37 45 0 92 37 37 37 37 92z";

    }
}
