// Stand-in for Syncfusion.Buttons.XForms: SfButton, SfSwitch and SfSegmentedControl built from
// Xamarin.Forms views. Buttons raise Clicked, switches toggle IsOn on a tap and go to the visual
// state On or Off, segmented controls select a segment on a tap and raise SelectionChanged.
using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
        /// <summary>
        /// BackgroundImage and PressedBackgroundColor are only stored in this stub and nothing
        /// draws them, where Syncfusion's button shows the image and takes the pressed colour while
        /// pressed.
        /// </summary>
        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(ImageSource), typeof(SfButton), null);
        public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(SfButton), Color.Default);

        public ImageSource BackgroundImage { get => (ImageSource)GetValue(BackgroundImageProperty); set => SetValue(BackgroundImageProperty, value); }
        public Color PressedBackgroundColor { get => (Color)GetValue(PressedBackgroundColorProperty); set => SetValue(PressedBackgroundColorProperty, value); }
    }

    public enum VisualType { Default, Material, Cupertino, Custom }
    public class OnState { }
    public class OffState { }

    public class DefaultSwitchSettings<T> : BindableObject
    {
        public static readonly BindableProperty ThumbColorProperty = BindableProperty.Create(nameof(ThumbColor), typeof(Color), typeof(DefaultSwitchSettings<T>), Color.Default);
        public static readonly BindableProperty TrackColorProperty = BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(DefaultSwitchSettings<T>), Color.Default);

        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public Color TrackColor { get => (Color)GetValue(TrackColorProperty); set => SetValue(TrackColorProperty, value); }
    }

    public class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).UpdateState());
        /// <summary>
        /// VisualType is only stored in this stub and does not change how the switch looks, unlike
        /// Syncfusion, which draws the Material or Cupertino style.
        /// </summary>
        public static readonly BindableProperty VisualTypeProperty = BindableProperty.Create(nameof(VisualType), typeof(VisualType), typeof(SfSwitch), VisualType.Default);
        public static readonly BindableProperty SwitchSettingsProperty = BindableProperty.Create(nameof(SwitchSettings), typeof(BindableObject), typeof(SfSwitch), null,
            propertyChanged: (b, o, n) => ((SfSwitch)b).UpdateColors());

        readonly BoxView track = new BoxView { WidthRequest = 44, HeightRequest = 20, CornerRadius = 10, Color = Color.Gray };
        readonly BoxView thumb = new BoxView { WidthRequest = 20, HeightRequest = 20, CornerRadius = 10, Color = Color.White };

        public SfSwitch()
        {
            Content = new Grid { Children = { track, thumb }, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsOn = IsOn != true) });
            UpdateState();
        }

        void UpdateState()
        {
            thumb.HorizontalOptions = IsOn == true ? LayoutOptions.End : LayoutOptions.Start;
            VisualStateManager.GoToState(this, IsOn == true ? "On" : "Off");
        }

        /// <summary>
        /// The settings' type argument is ignored in this stub: ThumbColor and TrackColor apply in
        /// both states, and only when SwitchSettings is set, where Syncfusion applies settings
        /// typed on OnState or OffState in that state alone.
        /// </summary>
        void UpdateColors()
        {
            if (SwitchSettings == null) return;
            var type = SwitchSettings.GetType();
            thumb.Color = (Color)type.GetProperty("ThumbColor").GetValue(SwitchSettings);
            track.Color = (Color)type.GetProperty("TrackColor").GetValue(SwitchSettings);
        }

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
        public VisualType VisualType { get => (VisualType)GetValue(VisualTypeProperty); set => SetValue(VisualTypeProperty, value); }
        public BindableObject SwitchSettings { get => (BindableObject)GetValue(SwitchSettingsProperty); set => SetValue(SwitchSettingsProperty, value); }
    }

    public enum SelectionIndicatorPosition { Top, Bottom, Fill, Border }

    public class SelectionIndicatorSettings : BindableObject
    {
        public double CornerRadius { get; set; }
        public SelectionIndicatorPosition Position { get; set; }
        public Color Color { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index) => Index = index;
        public int Index { get; }
    }

    public class SfSegmentedControl : ContentView
    {
        static BindableProperty Create<T>(string name, T value, bool relayout = false) =>
            BindableProperty.Create(name, typeof(T), typeof(SfSegmentedControl), value,
                propertyChanged: relayout ? (b, o, n) => ((SfSegmentedControl)b).Build() : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => ((SfSegmentedControl)b).Paint()));

        public static readonly BindableProperty ItemsSourceProperty = Create<IEnumerable>(nameof(ItemsSource), null, true);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).OnSelected((int)n));
        /// <summary>
        /// VisibleSegmentsCount is only stored in this stub, and segments keep their text width
        /// inside a horizontal scroll view, where Syncfusion divides the width among that many
        /// segments.
        /// </summary>
        public static readonly BindableProperty VisibleSegmentsCountProperty = Create(nameof(VisibleSegmentsCount), 0);
        public static readonly BindableProperty SegmentHeightProperty = Create(nameof(SegmentHeight), 40d);
        public static readonly BindableProperty SegmentPaddingProperty = Create(nameof(SegmentPadding), 0d);
        public static readonly BindableProperty SegmentBackgroundColorProperty = Create(nameof(SegmentBackgroundColor), Color.Transparent);
        public static readonly BindableProperty SegmentBorderColorProperty = Create(nameof(SegmentBorderColor), Color.Transparent);
        /// <summary>
        /// Border, corner radius, padding and Color values are only stored in this stub and nothing
        /// draws them, unlike Syncfusion.
        /// </summary>
        public static readonly BindableProperty SegmentBorderThicknessProperty = Create(nameof(SegmentBorderThickness), 0d);
        public static readonly BindableProperty SegmentCornerRadiusProperty = Create(nameof(SegmentCornerRadius), 0d);
        public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), Color.Transparent);
        public static readonly BindableProperty BorderThicknessProperty = Create(nameof(BorderThickness), 0d);
        public static readonly BindableProperty ColorProperty = Create(nameof(Color), Color.Transparent);
        public static readonly BindableProperty FontColorProperty = Create(nameof(FontColor), Color.Black);
        public static readonly BindableProperty SelectionTextColorProperty = Create(nameof(SelectionTextColor), Color.Black);
        public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), 0d);
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = Create(nameof(SelectionIndicatorSettings), new SelectionIndicatorSettings());

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        readonly StackLayout segments = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };

        public SfSegmentedControl() => Content = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = segments };

        void Build()
        {
            segments.Children.Clear();
            if (ItemsSource is INotifyCollectionChanged changing)
            {
                changing.CollectionChanged -= OnItemsChanged;
                changing.CollectionChanged += OnItemsChanged;
            }
            var index = 0;
            foreach (var item in ItemsSource ?? new object[0])
            {
                var i = index++;
                var label = new Label { Text = item?.ToString(), Padding = new Thickness(10, 0), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center };
                label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = i) });
                segments.Children.Add(label);
            }
            Paint();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        void Paint()
        {
            for (var i = 0; i < segments.Children.Count; i++)
            {
                var label = (Label)segments.Children[i];
                label.HeightRequest = SegmentHeight;
                label.TextColor = i == SelectedIndex ? SelectionTextColor : FontColor;
                // The selected segment is filled with the indicator colour whatever its Position,
                // where Syncfusion draws the indicator at the top, at the bottom, as a border or
                // as a fill.
                label.BackgroundColor = i == SelectedIndex ? SelectionIndicatorSettings?.Color ?? Color.Default : SegmentBackgroundColor;
            }
        }

        void OnSelected(int index)
        {
            Paint();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(index));
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public int VisibleSegmentsCount { get => (int)GetValue(VisibleSegmentsCountProperty); set => SetValue(VisibleSegmentsCountProperty, value); }
        public double SegmentHeight { get => (double)GetValue(SegmentHeightProperty); set => SetValue(SegmentHeightProperty, value); }
        public double SegmentPadding { get => (double)GetValue(SegmentPaddingProperty); set => SetValue(SegmentPaddingProperty, value); }
        public Color SegmentBackgroundColor { get => (Color)GetValue(SegmentBackgroundColorProperty); set => SetValue(SegmentBackgroundColorProperty, value); }
        public Color SegmentBorderColor { get => (Color)GetValue(SegmentBorderColorProperty); set => SetValue(SegmentBorderColorProperty, value); }
        public double SegmentBorderThickness { get => (double)GetValue(SegmentBorderThicknessProperty); set => SetValue(SegmentBorderThicknessProperty, value); }
        public double SegmentCornerRadius { get => (double)GetValue(SegmentCornerRadiusProperty); set => SetValue(SegmentCornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public Color SelectionTextColor { get => (Color)GetValue(SelectionTextColorProperty); set => SetValue(SelectionTextColorProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }
    }
}
