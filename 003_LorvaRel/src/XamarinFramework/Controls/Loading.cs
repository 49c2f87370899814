/*
 * A busy indicator preset with an ECG animation on a translucent black background. IsBusy is set
 * once here. Start and Stop only switch visibility and enablement together.
 */
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    public class Loading : SfBusyIndicator
    {
        public Loading()
        {
            AnimationType = AnimationTypes.ECG;
            IsBusy = true;
            ViewBoxHeight = ViewBoxWidth = 50;
            TextColor = Color.FromHex("#FFFDD000");
            BackgroundColor = Color.Black;
            Opacity = 0.6;
        }

        public void Start()
        {
            IsVisible = true;
            IsEnabled = true;
        }

        public void Stop()
        {
            IsVisible = false;
            IsEnabled = false;
        }
    }
}
