// Stand-in for Syncfusion's SfListView: a scroll view that shows ItemTemplate (SelectedItemTemplate
// for the selected item) for each item of ItemsSource, in columns under a GridLayout. A tap on an
// item selects it and raises SelectionChanged; with LoadMoreOption AutoOnScroll, scrolling to the
// end runs LoadMoreCommand.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum LoadMoreOption { None, Manual, Auto, AutoOnScroll }
    public enum TouchGesture { None, Tap, DoubleTap, Hold }
    public enum Orientation { Vertical, Horizontal }

    public abstract class LayoutBase : BindableObject { }
    public class LinearLayout : LayoutBase { }
    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 2;
    }

    /// <summary>
    /// Carries no data in this stub, where Syncfusion's arguments list the added and removed items.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs { }

    public class SfListView : ContentView
    {
        static BindableProperty Create<T>(string name, T value, bool rebuild = false) =>
            BindableProperty.Create(name, typeof(T), typeof(SfListView), value,
                propertyChanged: rebuild ? (b, o, n) => ((SfListView)b).Build() : (BindableProperty.BindingPropertyChangedDelegate)null);

        public static readonly BindableProperty ItemsSourceProperty = Create<IEnumerable>(nameof(ItemsSource), null, true);
        public static readonly BindableProperty ItemTemplateProperty = Create<DataTemplate>(nameof(ItemTemplate), null, true);
        public static readonly BindableProperty SelectedItemTemplateProperty = Create<DataTemplate>(nameof(SelectedItemTemplate), null, true);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItem(n));
        public static readonly BindableProperty LoadMoreCommandProperty = Create<ICommand>(nameof(LoadMoreCommand), null);
        public static readonly BindableProperty LoadMoreOptionProperty = Create(nameof(LoadMoreOption), LoadMoreOption.None);
        public static readonly BindableProperty IsBusyProperty = Create(nameof(IsBusy), false);
        /// <summary>
        /// AutoFitMode is only stored in this stub: each item takes the height its view asks for
        /// unless ItemSize is positive, where Syncfusion uses the mode to fit item heights to their
        /// content.
        /// </summary>
        public static readonly BindableProperty AutoFitModeProperty = Create(nameof(AutoFitMode), AutoFitMode.None);
        public static readonly BindableProperty IsScrollBarVisibleProperty = Create(nameof(IsScrollBarVisible), true);
        public static readonly BindableProperty SelectionBackgroundColorProperty = Create(nameof(SelectionBackgroundColor), Color.Default, true);
        public static readonly BindableProperty ItemSpacingProperty = Create(nameof(ItemSpacing), new Thickness(0), true);
        public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), -1d, true);
        public static readonly BindableProperty SelectionGestureProperty = Create(nameof(SelectionGesture), TouchGesture.Tap);
        public static readonly BindableProperty OrientationProperty = Create(nameof(Orientation), Orientation.Vertical, true);
        public static readonly BindableProperty LayoutManagerProperty = Create<LayoutBase>(nameof(LayoutManager), new LinearLayout(), true);

        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        readonly ScrollView scroll = new ScrollView();
        readonly Grid items = new Grid { RowSpacing = 0, ColumnSpacing = 0 };

        public SfListView()
        {
            scroll.Content = items;
            Content = scroll;
            scroll.Scrolled += (s, e) =>
            {
                var end = Orientation == Orientation.Horizontal ? e.ScrollX >= scroll.ContentSize.Width - scroll.Width - 1 : e.ScrollY >= scroll.ContentSize.Height - scroll.Height - 1;
                // Only AutoOnScroll loads more in this stub; Manual and Auto load nothing, unlike
                // Syncfusion, where Manual shows a load-more button.
                if (end && LoadMoreOption == LoadMoreOption.AutoOnScroll && !IsBusy && LoadMoreCommand?.CanExecute(null) == true)
                    LoadMoreCommand.Execute(null);
            };
        }

        void Build()
        {
            scroll.Orientation = Orientation == Orientation.Horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
            if (ItemsSource is INotifyCollectionChanged changing)
            {
                changing.CollectionChanged -= OnItemsChanged;
                changing.CollectionChanged += OnItemsChanged;
            }
            items.Children.Clear();
            items.RowDefinitions.Clear();
            items.ColumnDefinitions.Clear();
            var span = LayoutManager is GridLayout grid ? Math.Max(1, grid.SpanCount) : 1;
            for (var c = 0; c < span; c++) items.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var index = 0;
            foreach (var item in ItemsSource ?? new object[0])
            {
                var selected = Equals(item, SelectedItem);
                var template = selected && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
                var view = (template?.CreateContent() as View) ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                view.Margin = ItemSpacing;
                if (ItemSize > 0)
                {
                    if (Orientation == Orientation.Horizontal) view.WidthRequest = ItemSize; else view.HeightRequest = ItemSize;
                }
                var cell = new ContentView { Content = view, BindingContext = item, BackgroundColor = selected ? SelectionBackgroundColor : Color.Default };
                cell.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Tapped(item)) });
                if (Orientation == Orientation.Horizontal)
                    items.Children.Add(cell, index, 0);
                else
                    items.Children.Add(cell, index % span, index / span);
                index++;
            }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        void Tapped(object item)
        {
            // Only None is checked in this stub, so DoubleTap and Hold still select on a single
            // tap, where Syncfusion selects only on the chosen gesture.
            if (!IsEnabled || SelectionGesture == TouchGesture.None) return;
            SelectedItem = item;
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
        }

        void OnSelectedItem(object item)
        {
            SelectedItems.Clear();
            if (item != null) SelectedItems.Add(item);
            Build();
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate SelectedItemTemplate { get => (DataTemplate)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }
    }
}
