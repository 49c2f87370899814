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
            NavigatioinBar.CenterText = title;
            NavigatioinBar.EnableLeft = false;
            NavigatioinBar.EnableRight = true;
            NavigatioinBar.RightImageSource = ImageSource.FromFile("Close.png");
            listData.ItemsSource = source;
            // Marks the caller's current choice.
            listData.SelectedItem = listData.GetSelectedItem(index);

            listData.SelectionChanged += async (s, e) =>
            {
                ((VisualElement)listData).IsEnabled = false;
                // SetResult throws if the task already completed, so a second selection change
                // before the pop finishes would fail; disabling the list first keeps taps out.
                tcs.SetResult(listData.GetSelectedIndex());
                await Navigation.PopModalAsync();
                ((VisualElement)listData).IsEnabled = true;
            };
            NavigatioinBar.RightClick += async (s, e) =>
            {
                // Close returns the current selection, so without a tap the caller gets the
                // starting index back.
                tcs.SetResult(listData.GetSelectedIndex());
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
