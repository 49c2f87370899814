/*
 * Extension helpers that map between a Syncfusion SfListView's selection and positions in its
 * ItemsSource, which must implement the non-generic IList. The single-item helpers look up an item
 * by index, or find the selected item's index with IndexOf. The multi-select helpers copy items at
 * given indexes into an ObservableCollection, or turn SelectedItems into a list of indexes. None
 * of them keep state; each reads the view's current source and selection at call time.
 */
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;

namespace System
{
    public static class SfListViewExtensions
    {
        /// <summary>
        /// 扩展选择行的数据
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static object GetSelectedItem(this SfListView listView, int index)
        {
            // A null source gives null instead of an item; the index must lie within the list's
            // count.
            if (listView.ItemsSource == null)
            {
                return null;
            }
            return (listView.ItemsSource as IList)[index];
        }

        /// <summary>
        /// 获取选择行的索引
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static  int  GetSelectedIndex(this SfListView listView)
        {
            if (listView.SelectedItem == null)
            {
                // -1 when nothing is selected, the same value IndexOf returns for "not found".
                return -1;
            }
            return (listView.ItemsSource as IList).IndexOf(listView.SelectedItem);
        }

        /// <summary>
        /// 获取多选行的数据
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static object GetSelectedItems(SfListView listView, int[] index)
        {
            if (listView.ItemsSource == null)
            {
                return null;
            }
            ObservableCollection<object> observable = new ObservableCollection<object>();
            var list = listView.ItemsSource as IList;
            // Items come out in the order of the index array, so {2, 0} yields item 2 then item 0,
            // and a repeated index adds the same item twice.
            for (int i = 0; i < index.Length; i++)
            {
                var item = index[i];
                observable.Add(list[item]);
            }
            return observable;
        }

        /// <summary>
        /// 获取多选的索引集合
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static List<int> GetSelectedIndexes(this SfListView listView)
        {
            if (listView.SelectedItem == null)
            {
                // Returns null, not an empty list, when there is no SelectedItem, so callers must
                // check for null.
                return null;
            }
            List<int> indexes = new List<int>();
            var list = listView.ItemsSource as IList;
            // Each index comes from IndexOf, so a selected item equal to an earlier one in the
            // source maps to that earlier position.
            foreach (var  item in listView.SelectedItems)
            {
                indexes.Add(list.IndexOf(item));
            }
            return indexes;
        }
    }
}
