using SQLite;
namespace Framework.Domain
{
    /// <summary>
    /// 映射
    /// </summary>
	[Table("MidiMapper")]
    public class MidiMapper
    {
        /// <summary>
        /// 音调
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 音调
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 降音调
        /// </summary>
        public string NameFlat { get; set; }
        /// <summary>
        /// 基准线
        /// </summary>
        public double ScoreLine { get; set; }
        /// <summary>
        /// 降音用
        /// </summary>
        public double ScoreLineFlat { get; set; }
        /// <summary>
        /// These Base fields sit beside the note fields in the same row.
        /// </summary>
        public string BaseName { get; set; }
        public string BaseNameFlat { get; set; }
        public int BaseStep { get; set; }
        public double BaseScoreLine { get; set; }
        public double BaseScoreLineFlat { get; set; }
        /// <summary>
        /// Sort key used by MidiMapperService.List.
        /// </summary>
        public int Value { get; set; }
    }
}
