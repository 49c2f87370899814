/*
 * Home screen of the app that opens each tool in response to a tap. The button handlers in the
 * constructor all follow one pattern: call ShowLoading and stop if it returns false, await the
 * navigation or browser launch, then call HiddenLoading.
 */
using LorvaRel.GuitarTab;
using LorvaRel.Library.Controls;
using LorvaRel.ToolsPage.ChordPage;
using LorvaRel.ToolsPage.MetronomePage;
using LorvaRel.ToolsPage.ScalePage;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvaRel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : BasePage
    {
        private bool isShowLoading = true;

        public MainPage()
        {
            InitializeComponent();
            // The home screen hides the navigation bar that BasePage provides.
            NavigationBar.IsVisible = false;
            // btnWebsite takes a tap gesture recognizer rather than a Clicked handler.
            btnWebsite.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // A false result from ShowLoading ends the handler before anything is opened,
                    // and HiddenLoading is not called on that path.
                    if (!ShowLoading())
                        return;

                    // External mode hands the address to the system browser instead of opening it
                    // inside the app.
                    await Browser.OpenAsync("http://www.music-site.example", BrowserLaunchMode.External);

                    HiddenLoading();
                })
            });

            // Each tool button creates a new page instance on every tap and pushes it onto the
            // navigation stack.
            btnBPMCounter.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new ToolsPage.BPMCounterPage();
                await Navigation.PushAsync(page);

                // HiddenLoading runs only after PushAsync has finished.
                HiddenLoading();
            };
            btnScale.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new ToolsPage.ScalePage.IndexPage();
                await Navigation.PushAsync(page);

                HiddenLoading();
            };

            btnChord.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new ToolsPage.ChordPage.IndexPage();
                await Navigation.PushAsync(page);

                HiddenLoading();
            };

            btnMetronome.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new ToolsPage.MetronomePage.IndexPage();
                await Navigation.PushAsync(page);

                HiddenLoading();
            };

            btnKnowledge.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new Knowledge.IndexPage();
                await Navigation.PushAsync(page);

                HiddenLoading();
            };

            btnTab.Clicked += async (object s, EventArgs e) =>
            {
                if (!ShowLoading())
                    return;

                var page = new GuitarTab.IndexPage();
                await Navigation.PushAsync(page);

                HiddenLoading();
            };

            // Runs once, after every handler has been attached.
            HiddenLoading();
        }

        protected override void OnAppearing()
        {
            // This override adds nothing beyond the base behaviour.
            base.OnAppearing();
        }
    }
}
