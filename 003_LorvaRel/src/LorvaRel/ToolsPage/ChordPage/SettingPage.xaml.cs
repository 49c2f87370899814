/*
 * Shows a ChordSetting in switch and picker controls and, when the navigation bar's right button
 * is pressed, closes the modal page, writes the control values back into that same object and
 * completes ReturnValue with it. Callers await ReturnValue to get the edited settings.
 */
using LorvaRel.Library.Controls;
using LorvaRel.Models;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFramework;

namespace LorvaRel.ToolsPage.ChordPage
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingPage : BasePage
	{
        private ChordSetting model;

        public Task<ChordSetting> ReturnValue
        {
            // Only the right-button handler completes this task.
            get { return tcs.Task; }
        }

        TaskCompletionSource<ChordSetting> tcs { get; set; } = new TaskCompletionSource<ChordSetting>();
        public SettingPage(ChordSetting model)
		{
			InitializeComponent ();

            NavigationBar.CenterText = "设置";
            NavigationBar.EnableLeft = false;
            NavigationBar.EnableRight = true;
            NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");

            this.model = model;
            displayRoot.IsOn = model.DisplayRoot;
            flatModel.IsOn = model.FlatModel;
            vibrationModel.IsOn = model.VibrationModel;
            // Picker positions are stored as plain indexes, so the model's values are read and
            // saved by item position.
            fretBoardStyle.SelectedIndex = model.FretBoardStyle;
            soundModel.SelectedIndex = model.SoundModel;
            keepScreen.IsOn = model.KeepScreen;

            NavigationBar.RightClick += (s, e) =>
            {
                Navigation.PopModalAsync();

                // A null switch state is saved as false.
                this.model.DisplayRoot = displayRoot.IsOn ?? false;
                this.model.FlatModel = flatModel.IsOn ?? false;
                this.model.VibrationModel = vibrationModel.IsOn ?? false;
                this.model.FretBoardStyle = fretBoardStyle.SelectedIndex;
                this.model.SoundModel = soundModel.SelectedIndex;
                this.model.KeepScreen = keepScreen.IsOn ?? false;

                // The parameter and this.model are the same object; TrySetResult keeps a second
                // press from throwing.
                tcs.TrySetResult(model);
            };

            HiddenLoading();
        }
	}
}
