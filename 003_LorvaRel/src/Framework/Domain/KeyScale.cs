using Framework.Extensions;
using SQLite;
using System.Collections.Generic;

namespace Framework.Domain
{
    /// <summary>
    /// 音调映射
    /// </summary>
	[Table("KeyScales")]
    public class KeyScale 
    {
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
        /// 音调唱名
        /// </summary>
        public string Syllable { get; set; }
        /// <summary>
        /// 音调唱名 升
        /// </summary>
        public string SyllableFalt { get; set; }
        /// <summary>
        /// 调谱步长
        /// </summary>
        public int Step { get; set; }
        /// <summary>
        /// 音调数据
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Not stored; Value is parsed as a JSON integer list on every read.
        /// </summary>
        [Ignore]
        public List<int> ValueData => Value.FromJson<List<int>>();

    }
}
