/*
 * A grid overlay that plays a "3, 2, 1, 开始" countdown over a black circle and raises Complate when
 * it ends. Start shows the grid and grows the circle. It then awaits PlayLabel once per text so
 * the texts appear one after another. Stop clears the label, shrinks the circle and hides the
 * grid. All UI changes run through MainThread. A SizeChanged handler keeps the circle square and
 * sized to the grid's width.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    /// <summary>
    /// 倒计时
    /// </summary>
    public class Countdown : Grid
    {
        Label label;
        /// <summary>
        /// Raised with null EventArgs after the last text, from Start's main-thread block.
        /// </summary>
        public EventHandler Complate;

        BoxView boxView;

        public Countdown()
        {
            IsVisible = false;
            // Scale 0 keeps the circle invisible until Start scales it up.
            Children.Add(boxView = new BoxView() {BackgroundColor= Color.FromHex("#FF000000"), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center , Scale = 0 , Opacity  = 0.8});
            SetColumn(boxView, 0);
            SetRow(boxView, 0);

            Children.Add(label = new Label() {TextColor = Color.White, FontAttributes   = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center , FontSize = 100 });
            SetColumn(label, 0);
            SetRow(label, 0);

            SizeChanged += (sender, e) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    boxView.WidthRequest = (sender as Grid).Width;
                    boxView.HeightRequest = (sender as Grid).Width;
                    // Width and height both follow the grid's width, so the box is square. The
                    // radius is width/2 (100 wide gives 50), or width*2 on Android.
                    boxView.CornerRadius = Device.RuntimePlatform == Device.Android ? (sender as Grid).Width * 2 : (sender as Grid).Width / 2;
                });
            };
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Start()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                IsVisible = true;
                await boxView.ScaleTo(3.0, 300);
                await PlayLabel("3");
                await PlayLabel("2");
                await PlayLabel("1");
                await PlayLabel("开始");
                // Stop returns void, so Complate is raised without waiting for the circle's shrink
                // animation to finish.
                Stop();
                Complate?.Invoke(this, null);
            });
        }

        /// <summary>
        /// Each text grows over 400 ms, holds for 200 ms and shrinks over 400 ms, about 1 s. The
        /// four texts plus the 300 ms circle growth take about 4.3 s.
        /// </summary>
        private async Task PlayLabel(string text)
        {
            label.Text = text;
            // Snapping to scale 0 with zero duration makes every text grow from nothing, whatever
            // scale the previous one ended at.
            await label.ScaleTo(0, 0, Easing.CubicIn);
            await label.ScaleTo(1, 400, Easing.CubicIn);
            await Task.Delay(200);
            await label.ScaleTo(0, 400, Easing.CubicOut);
        }

        /// <summary>
        /// 结束
        /// </summary>
        public void Stop()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                label.Text = string.Empty;
                await boxView.ScaleTo(0, 300);
                IsVisible = false;
            });
        }
    }
}
