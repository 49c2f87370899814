/*
 * A ListView that asks for more data when its last item scrolls into view. On each ItemAppearing
 * it compares the appearing item with the final element of ItemsSource. If they match and the
 * bound LoadMoreCommand allows it, the command runs with a null parameter. The command is a
 * bindable property, so a view model supplies it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// 无限滚动列表
    /// </summary>
    public class InfiniteListView : ListView
    {
        public InfiniteListView()
        {
            ItemAppearing += InfiniteListView_ItemAppearing;
        }

        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ItemsSource as System.Collections.IList;
            // The == here compares object references, so only the very instance stored last in the
            // list triggers loading, not an equal copy.
            if (items != null && e.Item == items[items.Count - 1])
            {
                // The last item can appear again after scrolling away, and each time the command
                // runs once more unless CanExecute returns false.
                if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                    LoadMoreCommand.Execute(null);
            }
        }

        /// <summary>
        /// Registered under the name string shown, with two-way binding by default. The
        /// LoadMoreCommand wrapper below reads and writes it.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(
            propertyName: "LoadMoreCommandProperty",            //绑定名
            returnType: typeof(ICommand),                       //属性类型
            declaringType: typeof(InfiniteListView),            //公开类型
            defaultValue: default(ICommand),                    //默认值
            defaultBindingMode: BindingMode.TwoWay,             //绑定方式
              validateValue: null,                              //验证有效性判断
              propertyChanged: null,                            //绑定数据变化通知
              propertyChanging: null,                           //绑定数据变化通知
              coerceValue: null,                                //强制数值处理
              defaultValueCreator: null);                       //自定义默认值构造函数

        /// <summary>
        /// 滚动加载命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }
    }
}
