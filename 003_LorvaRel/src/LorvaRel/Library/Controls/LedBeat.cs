/*
 * Draws a row of three-segment LEDs, one per Config entry, that can be tapped to change level and
 * animated as a beat indicator. Setting Config rebuilds the grid with two canvas views per entry:
 * a touchable base view and a transparent overlay drawn with the highlight fill. Tapping a base
 * view cycles its entry through the LedState values, repaints it, replaces its overlay and raises
 * Changed. Start builds one animation that fades each overlay in and out in turn over a bar; Stop
 * aborts it and hides the overlays again.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace LorvaRel.Library.Controls
{
    public class LedBeat : Grid
    {
        /// <summary>
        /// Led的显示状态
        /// </summary>
        public enum LedState
        {
            [Description("禁用")]
            Disable = 0,
            [Description("弱")]
            Weak = 1,
            [Description("次强")]
            LittleStrong = 2,
            [Description("强")]
            Strong = 3
        }

        public static readonly BindableProperty ConfigProperty =
           BindableProperty.Create(
               propertyName: "Config",
               returnType: typeof(List<LedState>),
               declaringType: typeof(LedBeat),
               defaultValue: null,
               defaultBindingMode: BindingMode.TwoWay,
               propertyChanged: (b, o, n) =>
               {
                   // A null Config leaves the existing columns and children as they are.
                   if (n == null)
                   {
                       return;
                   }
                   var view = b as LedBeat;
                   view.ColumnDefinitions.Clear();
                   view.Children.Clear();
                   var margin = 0;
                   // Fewer than six entries get a 20-unit margin on each side of every LED; six or
                   // more get none.
                   if (view.Config.Count < 6)
                   {
                       margin = 20;
                   }
                   // Children are added in pairs, so entry i has its base at child 2*i and its
                   // overlay at 2*i+1; Start, Stop and the tap handler all index by this layout.
                   for (var i = 0; i < view.Config.Count; ++i)
                   {
                       view.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                       var ledBeat = view.BuildLedBeat(view.Config[i], false, margin, i);
                       view.Children.Add(ledBeat);

                       var ledBeatFoggy = view.BuildLedBeat(view.Config[i], true, margin, i);
                       view.Children.Add(ledBeatFoggy);
                   }
               });

        public List<LedState> Config
        {
            get => (List<LedState>)GetValue(ConfigProperty);
            set => SetValue(ConfigProperty, value);
        }

        Animation animation;

        /// <summary>
        /// Public delegate field, invoked with the Config list as sender after each tap.
        /// </summary>
        public EventHandler Changed;

        public LedBeat()
        {

        }

        SKPaint normalBorder = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColor.Parse("#FF8a4e66"),
            IsAntialias = true,
            StrokeCap = SKStrokeCap.Round,
            StrokeWidth = 2
        };
        SKPaint normalFill = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColor.Parse("#FF8a4e66"),
            IsAntialias = true,
            StrokeCap = SKStrokeCap.Round,
            StrokeWidth = 2
        };
        SKPaint disableBorder = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColor.Parse("#FF666666"),
            IsAntialias = true,
            StrokeCap = SKStrokeCap.Round,
            StrokeWidth = 2
        };
        SKPaint activeFill = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColor.Parse("#FF51eef7"),
            IsAntialias = true,
            StrokeCap = SKStrokeCap.Round,
            StrokeWidth = 2
        };


        /// <summary>
        /// Each call keeps its own finish and finishSize, shared by that view's paint handler and,
        /// for base views, its tap handler.
        /// </summary>
        private SKCanvasView BuildLedBeat(LedState state, bool active, int margin, int index)
        {
            var finish = false;
            var finishSize = SKSizeI.Empty;
            // 渲染器
            var view = new SKCanvasView()
            {
                Margin = new Thickness(margin, 0, margin, 0),
                ClassId = index.ToString()
            };

            // 单击Led灯事件
            if (active)
            {
                // The overlay starts invisible and lets touches pass through to the base view
                // beneath it.
                view.Opacity = 0;
                view.InputTransparent = true;
            }
            else
            {
                view.EnableTouchEvents = true;
                view.Touch += (s, e) =>
                {
                    switch (state)
                    {
                        case LedState.Disable:
                            Config[index] = LedState.Weak;
                            break;
                        case LedState.Weak:
                            Config[index] = LedState.LittleStrong;
                            break;
                        case LedState.LittleStrong:
                            Config[index] = LedState.Strong;
                            break;
                        case LedState.Strong:
                            Config[index] = LedState.Disable;
                            break;
                    }
                    finish = false;
                    // Reads back the new level into the captured state so the next paint draws it.
                    state = Config[index];
                    view.InvalidateSurface();
                    // A fresh overlay is built because the old one's paint handler holds the old
                    // level; Start's animation looks overlays up by index on each tick, so the
                    // replacement is animated too.
                    this.Children[index * 2 + 1] = BuildLedBeat(state, true, margin, index);
                    Changed?.Invoke(Config, e);
                };
            }


            // 渲染画布
            view.PaintSurface += (s, e) =>
            {
                // Draws once for each surface size, since a resized surface starts blank; a tap
                // clears the flag before invalidating so the new state gets repainted.
                if (finish && e.Info.Size == finishSize)
                    return;
                // Integer third of the pixel height; for a height of 90 the bottom, middle and top
                // segments start at y 60, 30 and 0.
                int third = e.Info.Height / 3;
                var canvas = e.Surface.Canvas;
                // Overlays light their segments with the highlight fill, base views with the
                // normal fill.
                var bottomFill = active ? activeFill : normalFill;

                canvas.Clear();
                // The number of filled segments from the bottom equals the level: Weak 1,
                // LittleStrong 2, Strong 3; Disable draws all three as grey outlines.
                switch (state)
                {
                    case LedState.Disable:
                        canvas.DrawRect(SKRect.Create(0, third * 2, e.Info.Width, third * 3), disableBorder);
                        canvas.DrawRect(SKRect.Create(0, third * 1, e.Info.Width, third * 2), disableBorder);
                        canvas.DrawRect(SKRect.Create(0, 0, e.Info.Width, third), disableBorder);
                        break;
                    case LedState.Weak:
                        canvas.DrawRect(SKRect.Create(0, third * 2, e.Info.Width, third * 3), bottomFill);
                        canvas.DrawRect(SKRect.Create(0, third * 1, e.Info.Width, third * 2), normalBorder);
                        canvas.DrawRect(SKRect.Create(0, 0, e.Info.Width, third), normalBorder);
                        break;
                    case LedState.LittleStrong:
                        canvas.DrawRect(SKRect.Create(0, third * 2, e.Info.Width, third * 3), bottomFill);
                        canvas.DrawRect(SKRect.Create(0, third * 1, e.Info.Width, third * 2), bottomFill);
                        canvas.DrawRect(SKRect.Create(0, 0, e.Info.Width, third), normalBorder);
                        break;
                    case LedState.Strong:
                        canvas.DrawRect(SKRect.Create(0, third * 2, e.Info.Width, third * 3), bottomFill);
                        canvas.DrawRect(SKRect.Create(0, third * 1, e.Info.Width, third * 2), bottomFill);
                        canvas.DrawRect(SKRect.Create(0, 0, e.Info.Width, third), bottomFill);
                        break;
                }
                finish = true;
                finishSize = e.Info.Size;
            };

            SetColumn(view, index);
            view.InvalidateSurface();
            return view;
        }

        /// <summary>
        /// beatTime is in milliseconds: tempo 120 with note 4 gives 60000 / 120 / 1 = 500 ms, and
        /// beat 4 makes a 2000 ms cycle with each overlay owning a quarter of it. The repeat
        /// callback returns IsEnabled, so the cycle restarts until Stop clears it.
        /// </summary>
        public void Start(int tempo, int beat, int note)
        {

            IsEnabled = true;
            var timeWidth = 1.0 / beat;
            var beatTime = 60 * 1000.0 / tempo / (note / 4.0);
            var cycle = beat * beatTime;
            animation = new Animation();
            for (var i = 0; i < beat; ++i)
            {
                var begin = i * timeWidth;
                var end = begin + timeWidth;
                var index = i * 2 + 1;
                // Each overlay fades in over the first thousandth of its slot and out over the
                // last; for slot 1 of 4 that is 0.25 to 0.25025 and 0.4995 to 0.5. For slot 0 the
                // fade-in end would be 0, so FixZero keeps the range from being empty.
                animation.Add(begin, FixZero(begin + begin / 1000.0),
                    new Animation(
                        s => this.Children[index].Opacity = s, 0.0, 1.0));
                animation.Add(end - end / 1000.0, end,
                    new Animation(
                        s => this.Children[index].Opacity = s, 1.0, 0.0));
                animation.Commit(this, "animation", (uint)beatTime, (uint)cycle, null, (x, y) => { }, () => IsEnabled);
            }
        }

        public void Stop()
        {
            IsEnabled = false;
            this.AbortAnimation("animation");

            // Odd indices are the overlays, so this hides every highlight left lit when the
            // animation stopped.
            for (var i = 1; i < this.Children.Count; i += 2)
            {
                this.Children[i].Opacity = 0;
            }
        }

        private double FixZero(double value)
        {
            if (value == 0)
            {
                return 0.000001;
            }
            return value;
        }
    }
}
