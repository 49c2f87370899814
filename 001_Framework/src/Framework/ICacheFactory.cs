using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Framework {
	/// <summary>
	/// Cache contract grouped into plain keys, hash fields, counters and paged lists. Every stored
	/// value and field is a string, so callers serialize and parse their own models before Set,
	/// HashSet or the paged methods. GetInstance returns object, so any caller that uses it must
	/// cast to the implementation's own connection type, which ties that caller to one
	/// implementation. The array overloads of Delete and HashRemove report one bool for the whole
	/// batch, so no per-key result is available. Increment takes an int step but returns a long
	/// total. IncrementAsync is the only asynchronous member; every other call blocks. PagedList
	/// returns a count alongside the requested page of data.
	/// </summary>
	public interface ICacheFactory
	{
		#region Universal
		/// <summary>
		/// 构建适用于缓存的KEY
		/// </summary>
		/// <param name="key">KEY值标识</param>
		/// <param name="field">Hash键中的字段</param>
		/// <returns></returns>
		string BuildKey(string key, string field = "");

		/// <summary>
		/// 获取缓存数据链接实例
		/// </summary>
		/// <returns></returns>
		object GetInstance();
		
		/// <summary>
		/// 确定某个键是否存在
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		bool Exists(string key);

		/// <summary>
		/// 移除指定的Key值
		/// </summary>
		/// <param name="key"></param>
		/// <returns>成功执行则返回true</returns>
		bool Delete(string key);

		/// <summary>
		/// 移除指定的Key值集合
		/// </summary>
		/// <param name="key"></param>
		/// <returns>成功执行则返回true</returns>
		bool Delete(string[] key);

		/// <summary>
		/// 获取一个键的值
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		string Get(string key);

		/// <summary>
		/// 设置key的model值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="model"></param>
		/// <param name="expire"></param>
		/// <returns></returns>
		bool Set(string key, string model, TimeSpan? expire = null);
		#endregion Universal

		#region Hash
		/// <summary>
		/// 确定哈希字段中是否存在指定的值。
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		bool HashExists(string key, string field);

		/// <summary>
		/// 返回 key 指定的哈希集中的所有字段和值。
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		Dictionary<string, string> HashGet(string key);

		/// <summary>
		/// 获取存储在哈希表中指定字段的值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		string[] HashGet(string key, string[] field);

		/// <summary>
		/// 获取存储在哈希表中的指定字段的值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		string HashGet(string key, string field);

		/// <summary>
		/// 设置存储在哈希表中指定字段的值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <param name="model"></param>
		void HashSet(string key, string field, string model);

		/// <summary>
		/// 移除指定Filed
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		bool HashRemove(string key, string field);

		/// <summary>
		/// 移除指定Filed数组
		/// </summary>
		/// <param name="key"></param>
		/// <param name="field"></param>
		/// <returns></returns>
		bool HashRemove(string key, string[] field);

		/// <summary>
		/// 返回哈希表中的字段数。
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		long HashLength(string key);
		#endregion Hash
		#region increment
		/// <summary>
		/// key对应的数字加上指定的自增值，key如果不存在，会将key的值先设为0，再执行加法操作
		/// </summary>
		/// <param name="key"></param>
		/// <param name="count">要增加的数量 1为自增1</param>
		/// <returns></returns>
		long Increment(string key, int count = 1);

		/// <summary>
		/// 异步的increment
		/// </summary>
		/// <param name="key"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		Task<long> IncrementAsync(string key, int count = 1);
		#endregion increment
		#region Paged
		/// <summary>
		/// 创建分页数据（添加到头）
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		void PagedInsert(string key, string[] value);
		/// <summary>
		/// 创建分页数据（添加到头）
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		void PagedInsert(string key, string value);
		/// <summary>
		/// 创建分页数据（添加到尾部）
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		void PagedAppend(string key, string[] value);
		/// <summary>
		/// 创建分页数据（添加到尾部）
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		void PagedAppend(string key, string value);
		/// <summary>
		/// 分页读取数据
		/// </summary>
		/// <param name="key"></param>
		/// <param name="page"></param>
		/// <param name="pagesize"></param>
		/// <returns></returns>
		(long Count,string[] Data) PagedList(string key,int page,int pagesize);
		#endregion Paged
	}
}
