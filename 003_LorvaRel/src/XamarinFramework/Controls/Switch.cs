/*
 * A two-segment on/off control built on a segmented control, where the selected index stands for
 * the toggled state. IsToggled and SelectedIndex follow each other both ways, and Items turns
 * comma-separated text into the segments.
 */
using System;
using System.Linq;
using Framework.Extensions;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// 进度效果开关
    /// </summary>
    public class Switch : SfSegmentedControl
    {
        public Switch()
        {
            this.SizeChanged += (s,e) =>
            {
                // Half the height rounds the ends into a pill; it runs on each resize because
                // Height is only known after layout.
                this.CornerRadius = this.Height / 2;
            };
            SegmentHeight = HeightRequest = 28;
            WidthRequest = 80;
            VisibleSegmentsCount = 2;
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = LayoutOptions.End;
            BorderColor = Color.FromHex("#FFeec303");
            BorderThickness = 2;
            Color = Color.FromHex("#FFf9ed48");
            FontColor = Color.FromHex("#FFd58a05");
            SelectionTextColor = Color.FromHex("#fdd000");
            SelectionIndicatorSettings = new SelectionIndicatorSettings()
            {
                CornerRadius = 12,
                Position = SelectionIndicatorPosition.Fill,
                Color = Color.Black
            };
            // Setting Items fires its change handler, which builds the two segments; index 0
            // stands for off and index 1 for on.
            Items = "关,开";
            // A tap on a segment sets the stored value too, so a two-way binding sees it.
            SelectionChanged += (s, e) => SetValue(IsToggledProperty, SelectedIndex == 1);
        }

        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(propertyName: nameof(IsToggled), returnType: typeof(bool), declaringType: typeof(Switch), defaultValue: false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newValue) =>
        {
            var model = (Switch)bindable;
            // If moving the selection raises SelectionChanged, that handler writes the same value
            // back, which does not fire this handler again.
            if ((bool)newValue)
            {
                model.SelectedIndex = 1;
            }
            else
            {
                model.SelectedIndex = 0;
            }
        });

        public bool IsToggled
        {
            get
            {
                // The getter reads SelectedIndex rather than the stored value, so it always
                // reports the visible selection.
                if (SelectedIndex == 1) return true;
                else
                {
                    return false;
                }
            }
            set => SetValue(IsToggledProperty, value);
        }

        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(propertyName: nameof(Items), returnType: typeof(string), declaringType: typeof(Switch), defaultValue: "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: (bindable, oldvalue, newValue) =>
        {
            var model = bindable as Switch;
            // Only text containing a comma replaces ItemsSource; empty or comma-free text leaves
            // the current segments unchanged.
            if (newValue != null && newValue.ToString().Contains(","))
            {
                model.ItemsSource = newValue.ToString().ToSplitString();
                return;
            }
        });

        public string Items
        {
            get => (string)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }
    }
}
