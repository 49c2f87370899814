/*
 * Wraps Newtonsoft.Json, MD5 hashing, int parsing, query building and comma splitting as extension
 * methods; each stands alone and none keeps state.
 */
using Framework.Extensions.Security;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Extensions
{
    /// <summary>
    /// 字符串与JSON扩展
    /// </summary>
    public static class StringExtensions
    {
        public static string ToJson<T>(this T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Null or empty text gives default(T).
        /// </summary>
        public static T FromJson<T>(this string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToMD5(this string value)
        {
            return HashExtensions.GetMd5(value);
        }

        public static int ToInt(this string value)
        {
            // Throws on null, non-numeric or out-of-range text rather than returning a default.
            return int.Parse(value);
        }

        /// <summary>
        /// 在地址后加上转义后的查询参数, 没有参数时地址不变
        /// </summary>
        public static string BuildUrl(this string url, List<KeyValuePair<string, string>> param)
        {
            if (param == null || !param.Any()) return url;
            // Keys and values are percent-escaped and a null value becomes empty: ("q", "a b")
            // gives "q=a%20b".
            var query = string.Join("&", param.Select(s => Uri.EscapeDataString(s.Key) + "=" + Uri.EscapeDataString(s.Value ?? "")));
            // A url that already holds "?" gets "&": "x?p=1" becomes "x?p=1&q=a%20b".
            return url + (url.Contains("?") ? "&" : "?") + query;
        }

        /// <summary>
        /// 按逗号拆分并去掉空白, 例如 "古典吉他, 民谣吉他"
        /// </summary>
        public static List<string> ToSplitString(this string value)
        {
            // Empty pieces stay: "a,,b" gives a, an empty string and b.
            return value.Split(',').Select(s => s.Trim()).ToList();
        }
    }
}
