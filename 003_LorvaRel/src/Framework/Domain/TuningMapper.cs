using Framework.Extensions;
using SQLite;
using System;
using System.Collections.Generic;
namespace Framework.Domain
{
    /// <summary>
    /// 调音配置
    /// </summary>
	[Table("Tunings")]
    public class TuningMapper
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
        /// 音调数据
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Not stored; Value is parsed as a JSON integer list on every read.
        /// </summary>
        [Ignore]
        public List<int> Data => Value.FromJson<List<int>>();
        
    }
}
