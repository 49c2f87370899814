using Framework.Extensions;
using SQLite;
using System.Collections.Generic;
namespace Framework.Domain
{
    /// <summary>
    /// 音阶映射
    /// </summary>
	[Table("MusicScales")]
    public class ScaleMapper
    {
        /// <summary>
        /// 音调
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 调式名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 音调数据
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// Not stored; Value is parsed as a JSON list of flags on every read, so null or bad JSON
        /// fails here.
        /// </summary>
        [Ignore]
        public List<bool> Data => Value.FromJson<List<bool>>();
    }
}
