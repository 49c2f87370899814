using Framework.Extensions;
using SQLite;
using System;
using System.Collections.Generic;
namespace Framework.Domain
{
	/// <summary>
	/// 和弦指法图
	/// </summary>
	[Table("Chord")]
	public class ChordMapper
	{
		/// <summary>
		/// Unlike the other tables, the key here is a Guid rather than a string.
		/// </summary>
		public Guid Id { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// 调谱
		/// </summary>
		public int Step { get; set; }
		/// <summary>
		/// 调谱音符
		/// </summary>
		public string StepName { get; set; }
		/// <summary>
		/// 调谱音符
		/// </summary>
		public string StepNameFlat { get; set; }

		/// <summary>
		/// 基准线
		/// </summary>
		public double ScoreLine { get; set; }
		/// <summary>
		/// 降音用
		/// </summary>
		public double ScoreLineFlat { get; set; }
		/// <summary>
		/// 类型 
		/// </summary>
		public int GuitarType { get; set; }
		/// <summary>
		/// 指法图
		/// </summary>
		public string Data { get; set; }
		/// <summary>
		/// 排序
		/// </summary>
		public int Sort { get; set; }
		/// <summary>
		/// Not stored; Data is parsed again as JSON on every read, so a null or malformed Data
		/// fails here.
		/// </summary>
		[Ignore]
		public List<List<int[]>> GetData => Data.FromJson<List<List<int[]>>>();
        /// <summary>
        /// 转换为手型
        /// </summary>
        public string Fret { get; set; }
        /// <summary>
        /// Not stored; Fret is parsed from JSON on every read, so cache the result in loops.
        /// </summary>
        [Ignore]
        public List<int[]> GetFret => Fret.FromJson<List<int[]>>();
    }
}
