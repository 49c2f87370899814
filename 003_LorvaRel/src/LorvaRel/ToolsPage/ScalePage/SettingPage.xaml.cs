/*
 * A modal page edits a ScaleSetting. Each time it appears, it copies the model's flags and
 * fretboard style into the switches and picker. Clicking the right navigation button closes the
 * page, writes the controls back into the same model instance and completes ReturnValue with it,
 * so callers can await the edited settings.
 */
using LorvaRel.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvaRel.ToolsPage.ScalePage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : Library.Controls.BasePage
    {
        private ScaleSetting model;

        /// <summary>
        /// This completes only through the close click; if the page goes away any other way, it
        /// stays pending.
        /// </summary>
        public Task<ScaleSetting> ReturnValue => tcs.Task;

        TaskCompletionSource<ScaleSetting> tcs { get; set; } = new TaskCompletionSource<ScaleSetting>();

        public SettingPage(ScaleSetting model)
        {
            InitializeComponent();
            this.NavigationBar.CenterText = "设置";
            NavigationBar.EnableLeft = false;
            NavigationBar.EnableRight = true;
            NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");
            this.model = model;
            this.Appearing += (s, e) =>
            {
                displayRoot.IsOn = model.DisplayRoot;
                trueNote.IsOn = model.TrueNote;
                flatModel.IsOn = model.FlatModel;
                vibrationModel.IsOn = model.VibrationModel;
                fretBoardStyle.SelectedIndex = model.FretBoardStyle;
                keepScreen.IsOn = model.KeepScreen;
            };
            this.NavigationBar.RightClick += (s, e) =>
            {
                this.Navigation.PopModalAsync();
                // IsOn is nullable, so an unset switch is stored as false. PopModalAsync is not
                // awaited, so these writes run while the page is closing.
                this.model.TrueNote = trueNote.IsOn.GetValueOrDefault();
                this.model.DisplayRoot = displayRoot.IsOn.GetValueOrDefault();
                this.model.FlatModel = flatModel.IsOn.GetValueOrDefault();
                this.model.FretBoardStyle = fretBoardStyle.SelectedIndex;
                this.model.VibrationModel = vibrationModel.IsOn.GetValueOrDefault();
                this.model.KeepScreen = keepScreen.IsOn.GetValueOrDefault();
                // TrySetResult makes a repeated click harmless: only the first result is kept.
                this.tcs.TrySetResult(this.model);
            };
            HiddenLoading();
        }
    }
}
