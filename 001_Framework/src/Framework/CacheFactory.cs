using Framework.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Framework
{
    /// <summary>
    /// 缓存工厂
    /// </summary>
    public static class CacheFactory
    {
        /// <summary>
        /// 缓存主键分类
        /// </summary>
        public static Dictionary<string, string> KeyMapper = new Dictionary<string, string>();

        /// <summary>
        /// Null until Initialization runs, and every member that goes through it throws before
        /// then.
        /// </summary>
        private static ICacheFactory cache;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="c"></param>
        public static void Initialization(ICacheFactory c)
        {
            cache = c;
            // The store has to be assigned before GetKeys, because GetKeys calls cache.BuildKey.
            GetKeys();
        }

        /// <summary>
        /// 实例
        /// </summary>
        /// <returns></returns>
        public static object GetInstance()
        {
            return cache.GetInstance();
        }

        /// <summary>
        /// KEY是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Exists(string key)
        {
            return cache.Exists(key);
        }

        /// <summary>
        /// 删除 KEY
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Delete(string key)
        {
            return cache.Delete(key);
        }

        /// <summary>
        /// 删除 KEY
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool Delete(string[] key)
        {
            return cache.Delete(key);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Get(string key)
        {
            return cache.Get(key);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T Get<T>(string key)
        {
            // A missing key gives whatever FromJson returns for null input.
            return cache.Get(key).FromJson<T>();
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static bool Set(string key, string model, TimeSpan? expire = null)
        {
            return cache.Set(key, model, expire);
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static bool Set<T>(string key, T model, TimeSpan? expire = null)
        {
            return cache.Set(key, model.ToJson(), expire);
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="model"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static void Set(Dictionary<string, string> model, TimeSpan? expire = null)
        {
            // Each entry is a separate Set call, so there is no atomicity across entries and any
            // single Set result is ignored.
            model.ForEach(s => cache.Set(s.Key, s.Value, expire));
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="model"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static void Set<T>(Dictionary<string, T> model, TimeSpan? expire = null)
        {
            model.ForEach(s => cache.Set(s.Key, s.Value.ToJson(), expire));
        }

        /// <summary>
        /// 判断某个数据是否已经被缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool HashExists(string key, string field)
        {
            return cache.HashExists(key, field);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Dictionary<string, string> HashGet(string key)
        {
            return cache.HashGet(key);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static Dictionary<string, T> HashGet<T>(string key)
        {
            Dictionary<string, T> result = new Dictionary<string, T>();
            // Add throws if the returned hash repeats a field name.
            cache.HashGet(key).ForEach(s => result.Add(s.Key, s.Value.FromJson<T>()));
            return result;
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string[] HashGet(string key, string[] field)
        {
            return cache.HashGet(key, field);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static List<T> HashGet<T>(string key, string[] field)
        {
            // The results come back in the same order as field.
            return cache.HashGet(key, field).Select(s => s.FromJson<T>()).ToList();
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HashGet(string key, string field)
        {
            return cache.HashGet(key, field);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static T HashGet<T>(string key, string field)
        {
            return cache.HashGet(key, field).FromJson<T>();
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        public static void HashSet(string key, string field, string model)
        {
            cache.HashSet(key, field, model);
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        public static void HashSet(string key, Dictionary<string, string> model)
        {
            model.ForEach(s => cache.HashSet(key, s.Key, s.Value));
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        public static void HashSet<T>(string key, string field, T model)
        {
            cache.HashSet(key, field, model.ToJson());
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="model"></param>
        public static void HashSet<T>(string key, Dictionary<string, T> model)
        {
            model.ForEach(s => cache.HashSet(key, s.Key, s.Value.ToJson()));
        }

        /// <summary>
        /// 删除模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool HashRemove(string key, string field)
        {
            return cache.HashRemove(key, field);
        }

        /// <summary>
        /// 删除模型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public static bool HashRemove(string key, string[] field)
        {
            return cache.HashRemove(key, field);
        }

        /// <summary>
        /// 获取Hash长度
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static long HashLength(string key)
        {
            return cache.HashLength(key);
        }

        /// <summary>
        /// 自增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="count"></param>
        public static long Increment(string key, int count = 1)
        {
            return cache.Increment(key, count);
        }

        /// <summary>
        /// 自增
        /// </summary>
        /// <param name="key"></param>
        /// <param name="count"></param>
        public static Task<long> IncrementAsync(string key, int count = 1)
        {
            return cache.IncrementAsync(key, count);
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedInsert(string key, string value)
        {
            cache.PagedInsert(key, value);
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedInsert(string key, string[] value)
        {
            cache.PagedInsert(key, value);
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedInsert<T>(string key, T value)
        {
            cache.PagedInsert(key, value.ToJson());
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedInsert<T>(string key, List<T> value)
        {
            cache.PagedInsert(key, value.Select(s => s.ToJson()).ToArray());
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedAppend(string key, string value)
        {
            cache.PagedAppend(key, value);
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedAppend(string key, string[] value)
        {
            cache.PagedAppend(key, value);
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedAppend<T>(string key, T value)
        {
            cache.PagedAppend(key, value.ToJson());
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void PagedAppend<T>(string key, List<T> value)
        {
            cache.PagedAppend(key, value.Select(s => s.ToJson()).ToArray());
        }

        /// <summary>
        /// 分页获取LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static (long Count, string[] Data) PagedList(string key, int page, int pagesize)
        {
            return cache.PagedList(key, page, pagesize);
        }

        /// <summary>
        /// 分页获取LIST
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static (long Count, List<T> Data) PagedList<T>(string key, int page, int pagesize)
        {
            var list = cache.PagedList(key, page, pagesize);
            // The store's total count is passed through unchanged, and only this page's items are
            // deserialized.
            return (list.Count, list.Data.Select(s => s.FromJson<T>()).ToList());
        }

        #region 绑定模型

        /// <summary>
        /// 生成KEY
        /// </summary>
        /// <param name="type"></param>
        /// <param name="subKey"></param>
        /// <returns></returns>
        public static string BuildKey(this Type type, string subKey = "")
        {
            StringBuilder result = new StringBuilder();
            // The key mapped to the type's name, including Description-based keys loaded by
            // GetKeys, is used when there is one. The map is shared, so it is read and filled
            // under a lock.
            string mainKey;
            lock (KeyMapper)
            {
                mainKey = KeyMapper.FirstOrDefault(s => s.Key == type.Name).Value;
                if (mainKey == null)
                {
                    mainKey = cache.BuildKey(type.Name);
                    KeyMapper.Add(type.Name, mainKey);
                }
            }
            result.Append(mainKey);
            // Example: if the store maps "User" to "K", subKey "5" gives "K#5", and an empty
            // subKey gives "K".
            if (!string.IsNullOrEmpty(subKey)) result.Append("#" + subKey);
            return result.ToString();
        }

        /// <summary>
        /// 获取密钥配置
        /// </summary>
        public static void GetKeys()
        {
            // The scan runs only while the map is empty, so a second call does nothing until
            // ClearKeys or ResetKeys.
            if (KeyMapper == null || !KeyMapper.Any())
            {
                List<Assembly> assemblies = new List<Assembly>();

                // Only the top level of the application base directory is scanned, and only .dll
                // and .exe files.
                var fileNames = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory)
                    .Where(s => s.EndsWith(".dll") || s.EndsWith(".exe"));

                foreach (var file in fileNames)
                {
                    try
                    {
                        // Files that are not managed assemblies throw here and are skipped.
                        assemblies.Add(Assembly.Load(AssemblyName.GetAssemblyName(file)));
                    }
                    catch (Exception) { }
                }

                foreach (Assembly assembly in assemblies)
                {
                    try
                    {
                        // IsAssignableFrom includes ICacheModel itself and any abstract types that
                        // implement it.
                        var models = from s in assembly.GetTypes()
                                     where typeof(ICacheModel).IsAssignableFrom(s)
                                     select new { Keys = Attribute.GetCustomAttributes(s, typeof(DescriptionAttribute)).Cast<DescriptionAttribute>().ToList(), Type = s };

                        models.ToList().ForEach(s =>
                        {
                            var typeName = s.Type.Name;
                            if (s.Keys == null || !s.Keys.Any())
                            {
                                KeyMapper.Add(typeName, cache.BuildKey(typeName));
                            }
                            else
                            {
                                s.Keys.ToList().ForEach(key =>
                                {
                                    // Dictionary.Add throws on a repeated type name. A type with
                                    // two Description attributes, or two types with the same Name,
                                    // hits this, and the catch below then drops the rest of that
                                    // assembly.
                                    KeyMapper.Add(typeName, cache.BuildKey(key.Description));
                                });
                            }
                        });
                    }
                    catch (Exception ex) { }
                }
            }
        }

        /// <summary>
        /// 获取密钥配置
        /// </summary>
        public static void ClearKeys()
        {
            KeyMapper.Clear();
        }

        /// <summary>
        /// 获取密钥配置
        /// </summary>
        public static void ResetKeys()
        {
            // Clearing first makes GetKeys scan again, since it only scans when the map is empty.
            KeyMapper.Clear();
            GetKeys();
        }

        /// <summary>
        /// KEY是否存在
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static bool AutoExists<T>(string subkey = "")
        {
            // All Auto methods key on typeof(T).Name plus the optional subkey, so types with the
            // same name in different namespaces share one key.
            var mainKey = BuildKey(typeof(T), subkey);
            return Exists(mainKey);
        }

        /// <summary>
        /// 删除 KEY
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static bool AutoDelete<T>(string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return Delete(mainKey);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static T AutoGet<T>(string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return Get<T>(mainKey);
        }

        /// <summary>
        /// 设置模型
        /// </summary>
        /// <param name="model"></param>
        /// <param name="subkey"></param>
        /// <param name="expire"></param>
        /// <returns></returns>
        public static bool AutoSet<T>(T model, string subkey = "", TimeSpan? expire = null)
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return Set(mainKey, model, expire);
        }

        /// <summary>
        /// 判断key是否存在
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static bool AutoHashExists<T>(string field, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashExists(mainKey, field);
        }

        /// <summary>
        /// 获取全部Hash缓存
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static Dictionary<string, T> AutoHashGet<T>(string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashGet<T>(mainKey);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static List<T> AutoHashGet<T>(string[] field, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashGet<T>(mainKey, field);
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static T AutoHashGet<T>(string field, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashGet<T>(mainKey, field);
        }

        /// <summary>
        /// 设置HASH
        /// </summary>
        /// <param name="field"></param>
        /// <param name="model"></param>
        /// <param name="subkey"></param>
        public static void AutoHashSet<T>(string field, T model, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            HashSet(mainKey, field, model);
        }

        /// <summary>
        /// 设置HASH
        /// </summary>
        /// <param name="model"></param>
        /// <param name="subkey"></param>
        public static void AutoHashSet<T>(Dictionary<string, T> model, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            HashSet(mainKey, model);
        }

        /// <summary>
        /// 移除HASH
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subkey"></param>
        public static bool AutoHashRemove<T>(string field, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashRemove(mainKey, field);
        }

        /// <summary>
        /// 移除HASH
        /// </summary>
        /// <param name="field"></param>
        /// <param name="subkey"></param>
        public static bool AutoHashRemove<T>(string[] field, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return HashRemove(mainKey, field);
        }

        /// <summary>
        /// 获取Hash长度
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static long AutoHashLength<T>(string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            // Calls the store directly rather than HashLength, with the same result.
            return cache.HashLength(mainKey);
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="value"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static void AutoPagedInsert<T>(T value, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            PagedInsert(mainKey, value);
        }

        /// <summary>
        /// 插入LIST
        /// </summary>
        /// <param name="value"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static void AutoPagedInsert<T>(List<T> value, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            PagedInsert(mainKey, value);
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="value"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static void AutoPagedAppend<T>(T value, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            PagedAppend(mainKey, value);
        }

        /// <summary>
        /// 追加LIST
        /// </summary>
        /// <param name="value"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static void AutoPagedAppend<T>(List<T> value, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            PagedAppend(mainKey, value);
        }

        /// <summary>
        /// 分页获取LIST
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static (long Count, List<T> Data) AutoPagedList<T>(int page, int pagesize, string subkey = "")
        {
            var mainKey = BuildKey(typeof(T), subkey);
            return PagedList<T>(mainKey, page, pagesize);
        }

        #endregion 绑定模型
    }
}
