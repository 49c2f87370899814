using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvaRel.ToolsPage.ScalePage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPage : Library.Controls.BasePage
    {
        /// <summary>
        /// Callers await this to get the picked position; it completes once, on tap or on close.
        /// </summary>
        public Task<object> ReturnValue => tcs.Task;
        TaskCompletionSource<object> tcs { get; set; } = new TaskCompletionSource<object>();
        public SelectPage(string type, string title, List<Models.IdTextModel> source, int index = 0)
        {
            InitializeComponent();
            NavigationBar.CenterText = title;
            NavigationBar.EnableLeft = false;
            NavigationBar.EnableRight = true;
            NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");
            listData.ItemsSource = source;
            // Marks the caller's current choice.
            listData.SelectedItem = listData.GetSelectedItem(index);

            listData.SelectionChanged += async (s, e) =>
            {
                listData.IsEnabled = false;
                // Disabling the list first keeps taps out; a close tap before the pop finishes
                // leaves this result in place and pops nothing more.
                if (!tcs.TrySetResult(listData.GetSelectedIndex())) return;
                await Navigation.PopModalAsync();
                listData.IsEnabled = true;
            };
            NavigationBar.RightClick += async (s, e) =>
            {
                // Close returns the current selection, so without a tap the caller gets the
                // starting index back. Once a result is given, a further tap does nothing.
                if (!tcs.TrySetResult(listData.GetSelectedIndex())) return;
                await Navigation.PopModalAsync();
            };
            HiddenLoading();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
