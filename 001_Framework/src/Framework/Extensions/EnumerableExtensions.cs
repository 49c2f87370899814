/*
 * Supplies LINQ-style helpers over sequences: joining items into one string with a separator,
 * emptiness tests, conditional filtering that leaves the source untouched when its flag is false,
 * key-based de-duplication and copying objects into a DataTable by their public properties.
 * Several helpers first turn the input into a list when it is not already an IList, so counting
 * and iterating do not run a lazy query more than once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;

namespace Framework.Extensions
{
    public static class EnumerableExtensions
    {
        public static string JoinAsString(this IEnumerable<string> source, string separator)
        {
            return string.Join(separator, source);
        }

        public static string ExpandAndToString<T>(this IEnumerable<T> collection, string separator = ",")
        {
            return collection.ExpandAndToString(t => t.ToString(), separator);
        }
        public static string ExpandAndToString<T>(this IEnumerable<T> collection, Func<T, string> itemFormatFunc, string separator = ",")
        {
            // Materialized so that Count and the loop below see the same items; an empty input
            // returns null, not an empty string.
            collection = collection as IList<T> ?? collection.ToList();

            if (!collection.Any())
                return null;

            var result = new System.Text.StringBuilder();
            var indexIterator = 0;
            var collectionCount = collection.Count();
            // The separator follows every item but the last; e.g. [1, 2, 3] with "," gives
            // "1,2,3".
            foreach (var item in collection)
            {
                if (indexIterator == collectionCount - 1)
                    result.Append(itemFormatFunc(item));
                else
                    result.Append(itemFormatFunc(item) + separator);
                indexIterator++;
            }

            return result.ToString();
        }


        public static bool IsEmpty<T>(this IEnumerable<T> collection)
        {
            collection = collection as IList<T> ?? collection.ToList();
            return !collection.Any();
        }

        /// <summary>
        /// Builds one column per public property of T, named and typed after it (a nullable type
        /// by its underlying type, a null value as DBNull). Rows keep the source order.
        /// </summary>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> array)
        {
            DataTable dt = new DataTable();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(T)))
                dt.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);

            // An empty sequence yields a table that has the columns but no rows.
            foreach (T item in array)
            {
                DataRow row = dt.NewRow();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(T)))
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                dt.Rows.Add(row);
            }
            return dt;
        }

        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate, bool condition)
        {
                // With condition false the predicate is never applied, which lets a caller chain
                // optional filters.
                return condition ? source.Where(predicate) :
                                   source;
        }

        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, int, bool> predicate, bool condition)
        {
            return condition ? source.Where(predicate) :
                               source;
        }

        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            source = source as IList<T> ?? source.ToList();
            // GroupBy keeps groups in order of first appearance, so each key yields its earliest
            // item and the result preserves source order.
            return source.GroupBy(keySelector)
                         .Select(group => group.First());
        }

    }
}
