/*
 * A Syncfusion segmented control with a fixed style: transparent backgrounds, grey text and
 * segment borders, and yellow for the selected text and its indicator. Segments come from the
 * Items string, turned into ItemsSource by ToSplitString.
 */
using Framework.Extensions;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LorvaRel.Library.Controls
{
    public class Segmented : SfSegmentedControl
    {
        public Segmented()
        {
            SegmentPadding = 5;
            // Eight-digit hex is ARGB, so the leading FF means fully opaque.
            FontColor = Color.FromHex("#FF9c9b97");
            BackgroundColor = Color.Transparent;
            Color = Color.Transparent;
            BorderColor = Color.Transparent;
            BorderThickness = 4;
            SelectionTextColor = Color.FromHex("#FFFDD000");
            CornerRadius = 5;
            SegmentHeight = 30;
            SegmentBackgroundColor = Color.Transparent;
            SegmentBorderColor = Color.FromHex("#FF575652");
            SegmentBorderThickness = 2;
            SegmentCornerRadius = 5;
            // Position Border draws the selection as a yellow 2-unit outline around the chosen
            // segment.
            SelectionIndicatorSettings = new SelectionIndicatorSettings()
            {
                CornerRadius = 5,
                Position = SelectionIndicatorPosition.Border,
                Color = Color.FromHex("#FFFDD000"),
                StrokeThickness = 2
            };
        }

        public string Items
        {
            get { return (string)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// ItemsSource is replaced only when the new text contains a comma: "A,B" goes through
        /// ToSplitString, while a lone "A" or the default empty string leaves the previous segments
        /// in place.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items),
                                                                         typeof(string),
                                                                          typeof(Segmented), "", BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newValue) =>
                                                                          {
                                                                              Segmented segmented = bindable as Segmented;
                                                                              if (newValue != null && newValue.ToString().Contains(","))
                                                                              {
                                                                                  segmented.ItemsSource = newValue.ToString().ToSplitString();
                                                                              }
                                                                          });
    }
}
