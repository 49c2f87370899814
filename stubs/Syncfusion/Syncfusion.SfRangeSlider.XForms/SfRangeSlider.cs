// Stand-in for Syncfusion's SfRangeSlider: a Xamarin.Forms Slider whose moves, snapped to
// StepFrequency, set Value and raise ValueChanging.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    /// <summary>
    /// Changes to Value, Minimum and Maximum run Sync, which copies the range and Value into the
    /// inner Slider while syncing is set, so that write is neither snapped nor reported. A drag is
    /// snapped relative to Minimum, and a StepFrequency of zero or less counts as 1. With Minimum
    /// 0, step 5 and the slider at 12.4, round(2.48) × 5 gives 10. Writing Value re-enters Sync,
    /// which moves the knob onto the step. The three colours go to the thumb and the tracks, and
    /// Orientation, ticks, labels and TrackThickness are only stored.
    /// </summary>
    public enum Orientation { Horizontal, Vertical }
    public enum TickPlacement { None, BottomRight, TopLeft, Inline, Outside }

    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(double value) => Value = value;
        public double Value { get; }
    }

    public class SfRangeSlider : ContentView
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRangeSlider), 0d, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).Sync());
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfRangeSlider), 0d,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).Sync());
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfRangeSlider), 100d,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).Sync());
        public static readonly BindableProperty StepFrequencyProperty = BindableProperty.Create(nameof(StepFrequency), typeof(double), typeof(SfRangeSlider), 1d);
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfRangeSlider), Orientation.Horizontal);
        public static readonly BindableProperty TrackThicknessProperty = BindableProperty.Create(nameof(TrackThickness), typeof(double), typeof(SfRangeSlider), 2d);
        public static readonly BindableProperty ShowRangeProperty = BindableProperty.Create(nameof(ShowRange), typeof(bool), typeof(SfRangeSlider), false);
        public static readonly BindableProperty ShowValueLabelProperty = BindableProperty.Create(nameof(ShowValueLabel), typeof(bool), typeof(SfRangeSlider), false);
        public static readonly BindableProperty TickPlacementProperty = BindableProperty.Create(nameof(TickPlacement), typeof(TickPlacement), typeof(SfRangeSlider), TickPlacement.None);
        public static readonly BindableProperty KnobColorProperty = BindableProperty.Create(nameof(KnobColor), typeof(Color), typeof(SfRangeSlider), Color.Default,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).slider.ThumbColor = (Color)n);
        public static readonly BindableProperty TickColorProperty = BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfRangeSlider), Color.Default);
        public static readonly BindableProperty TrackColorProperty = BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(SfRangeSlider), Color.Default,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).slider.MaximumTrackColor = (Color)n);
        public static readonly BindableProperty TrackSelectionColorProperty = BindableProperty.Create(nameof(TrackSelectionColor), typeof(Color), typeof(SfRangeSlider), Color.Default,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).slider.MinimumTrackColor = (Color)n);

        public event EventHandler<ValueEventArgs> ValueChanging;

        readonly Slider slider = new Slider(0, 100, 0);
        bool syncing;

        public SfRangeSlider()
        {
            Content = slider;
            slider.ValueChanged += (s, e) =>
            {
                if (syncing) return;
                var step = StepFrequency > 0 ? StepFrequency : 1;
                var value = Math.Round((e.NewValue - Minimum) / step) * step + Minimum;
                if (value == Value) return;
                Value = value;
                ValueChanging?.Invoke(this, new ValueEventArgs(value));
            };
        }

        void Sync()
        {
            syncing = true;
            if (Maximum > slider.Minimum) { slider.Maximum = Maximum; slider.Minimum = Minimum; }
            else { slider.Minimum = Minimum; slider.Maximum = Maximum; }
            slider.Value = Value;
            syncing = false;
        }

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double StepFrequency { get => (double)GetValue(StepFrequencyProperty); set => SetValue(StepFrequencyProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double TrackThickness { get => (double)GetValue(TrackThicknessProperty); set => SetValue(TrackThicknessProperty, value); }
        public bool ShowRange { get => (bool)GetValue(ShowRangeProperty); set => SetValue(ShowRangeProperty, value); }
        public bool ShowValueLabel { get => (bool)GetValue(ShowValueLabelProperty); set => SetValue(ShowValueLabelProperty, value); }
        public TickPlacement TickPlacement { get => (TickPlacement)GetValue(TickPlacementProperty); set => SetValue(TickPlacementProperty, value); }
        public Color KnobColor { get => (Color)GetValue(KnobColorProperty); set => SetValue(KnobColorProperty, value); }
        public Color TickColor { get => (Color)GetValue(TickColorProperty); set => SetValue(TickColorProperty, value); }
        public Color TrackColor { get => (Color)GetValue(TrackColorProperty); set => SetValue(TrackColorProperty, value); }
        public Color TrackSelectionColor { get => (Color)GetValue(TrackSelectionColorProperty); set => SetValue(TrackSelectionColorProperty, value); }
    }
}
