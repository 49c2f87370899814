/*
 * A ripple control: three white circles stacked in one grid cell pulse outward in staggered waves,
 * and a red circle flashes on tap. The constructor builds one Animation whose child ranges offset
 * each ring's scale and fade, so the rings follow one another in each 1500 ms pass. Start commits
 * that animation with a repeat callback that reads IsEnabled. Stop clears IsEnabled and aborts the
 * animation by the same "animation" name. The tap handler plays the red flash and raises Tapped
 * between its grow and shrink phases.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// 点击波纹控件
    /// </summary>
    public class DoubleBarRipple : Grid
    {
        Animation animation;
        BoxView box1;
        BoxView box2;
        BoxView box3;

        /// <summary>
        /// All ranges are fractions of one pass. step ≈ 0.714 is box1's span, and the later rings
        /// are placed as multiples of it.
        /// </summary>
        double step = 1.0 / 1.4;
        double scale = 1.5;
        double opacity = 0.7;

        /// <summary>
        /// 点击事件
        /// </summary>
        public EventHandler Tapped;

        public DoubleBarRipple()
        {
            // IsEnabled also acts as the repeat flag for the committed animation, so it starts
            // false.
            this.IsEnabled = false;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            box1 = BuildBox();
            Grid.SetRow(box1, 0);
            Grid.SetColumn(box1, 0);
            Children.Add(box1);

            box2 = BuildBox();
            Grid.SetRow(box2, 0);
            Grid.SetColumn(box2, 0);
            Children.Add(box2);

            box3 = BuildBox();
            Grid.SetRow(box3, 0);
            Grid.SetColumn(box3, 0);
            Children.Add(box3);

            // Like every box from BuildBox, it starts at opacity 0. After each tap it is left at
            // scale 0 and opacity 0 until the next one.
            var active = BuildBox();
            active.Color = Color.FromHex("#FFFD0000");
            Grid.SetRow(active, 0);
            Grid.SetColumn(active, 0);
            Children.Add(active);

            animation = new Animation();

            // box1 scales from 0 to 1.5 over [0, 0.714]. It fades in to 0.7 over the first half of
            // that range and back to 0 over the second half.
            animation.Add(0, step, new
            Animation(v => box1.Scale = v, 0, scale));
            animation.Add(0, step * 0.5, new
            Animation(v => box1.Opacity = v, 0, opacity));
            animation.Add(step * 0.5, step, new
            Animation(v => box1.Opacity = v, opacity, 0));


            // box2 starts at step*0.2 ≈ 0.143 and scales until 0.85. It fades in until ≈ 0.5 and
            // fades out until ≈ 0.857.
            animation.Add(step * 0.2, 0.85, new
             Animation(v => box2.Scale = v, 0, scale));

            animation.Add(step * 0.2, step * 0.7, new
            Animation(v => box2.Opacity = v, 0, opacity));

            animation.Add(step * 0.7, step * 1.2, new
            Animation(v => box2.Opacity = v, opacity, 0));

            // box3 starts at step*0.4 ≈ 0.286 and scales until 1. It fades in until ≈ 0.643 and
            // fades out by the end of the pass.
            animation.Add(step * 0.4, 1, new
             Animation(v => box3.Scale = v, 0, scale));

            animation.Add(step * 0.4, step * 0.9, new
            Animation(v => box3.Opacity = v, 0, opacity));

            animation.Add(step * 0.9, 1, new
            Animation(v => box3.Opacity = v, opacity, 0));

            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Each step is awaited, so the phases run in sequence. Tapped fires about
                        // 400 ms after the tap, once the red circle is fully shown, and the hide
                        // phases follow it.
                        await active.ScaleTo(1, 200);
                        await active.FadeTo(1, 200);
                        Tapped?.Invoke(this, null);
                        await active.ScaleTo(0, 200);
                        await active.FadeTo(0, 200);
                    });
                })
            });
        }

        /// <summary>
        /// Every box is 100×100 and starts transparent. InputTransparent lets taps reach the grid's
        /// own recognizer. The corner radius is 200 on Android and 50 elsewhere.
        /// </summary>
        BoxView BuildBox()
        {
            return new BoxView()
            {
                BackgroundColor = Color.White,
                WidthRequest = 100,
                HeightRequest = 100,
                CornerRadius = Device.RuntimePlatform == Device.Android ? 200 : 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Opacity = 0,
                InputTransparent = true
            };
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void Start()
        {
            this.IsEnabled = true;
            // Runs at 16 ms per frame for 1500 ms. When a pass finishes, the finished callback
            // puts the three ring scales back to 0. The repeat callback returns IsEnabled, so
            // passes continue until Stop.
            animation.Commit(this, "animation", 16, 1500, null, (x, y) =>
            {
                box1.Scale = 0;
                box2.Scale = 0;
                box3.Scale = 0;
            }, () => { return this.IsEnabled; });
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Stop()
        {
            this.IsEnabled = false;
            // The name must match the one given to Commit for the abort to find this animation.
            this.AbortAnimation("animation");
        }
    }
}
