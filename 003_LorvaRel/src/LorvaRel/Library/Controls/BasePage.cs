/*
 * Builds a page whose content is a two-row grid: an auto-height navigation bar on top, and below
 * it a stack for page views with a semi-transparent black overlay holding a busy indicator laid
 * over the same row. Subclasses add views through Body and toggle the overlay with ShowLoading and
 * HiddenLoading, which share the isShowLoading flag.
 */
using Syncfusion.SfBusyIndicator.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using XamarinFramework.Controls;

namespace LorvaRel.Library.Controls
{
    public class BasePage : ContentPage
    {
        NavigationBar navigation;
        StackLayout template;
        public NavigationBar NavigationBar => navigation;
        public System.Collections.Generic.IList<View> Body => template.Children;

        public BasePage()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 0 sizes to the navigation bar and row 1 takes all remaining height for the body
            // and the overlay.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });


            // 导航条
            navigation = new NavigationBar();
            grid.Children.Add(NavigationBar);
            Grid.SetRow(NavigationBar, 0);

            // A headless layout gets no native view of its own, which flattens the view tree; the
            // same is done for the body stack.
            CompressedLayout.SetIsHeadless(grid, true);

            //------------------------

            //自定义显
            template = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            grid.Children.Add(template);
            Grid.SetRow(template, 1);
            CompressedLayout.SetIsHeadless(template, true);

            //----------------------


            //设置加载样式
            loadingPannel = new StackLayout();
            loadingPannel.BackgroundColor = Color.Black;
            loadingPannel.Opacity = 0.6;
            loading = new SfBusyIndicator
            {
                IsBusy = true,
                TextColor = Color.FromHex("#FFFDD000"),
                ViewBoxHeight = 50,
                ViewBoxWidth = 50,
                AnimationType = AnimationTypes.Ball,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            loadingPannel.Children.Add(loading);
            // Added after the body stack in the same row, so while visible the overlay covers the
            // page views.
            grid.Children.Add(loadingPannel);
            Grid.SetRow(loadingPannel, 1);

            Content = grid;
        }



        /// <summary>
        /// Starts true because the overlay is visible from construction; a ShowLoading call before
        /// any HiddenLoading returns false and changes nothing.
        /// </summary>
        private bool isShowLoading = true;
        StackLayout loadingPannel;
        SfBusyIndicator loading;

        /// <summary>
        /// Returns true only when this call actually raised the overlay. It runs on the calling
        /// thread, unlike HiddenLoading.
        /// </summary>
        protected bool ShowLoading()
        {
            if (isShowLoading)
                return false;
            loading.IsVisible = true;
            loading.IsEnabled = true;
            loading.IsBusy = true;
            isShowLoading = true;
            loadingPannel.IsVisible = true;
            return true;
        }
        protected void HiddenLoading()
        {
            if (!isShowLoading)
                return;
            // Hiding is posted to the main thread and the flag is cleared only inside that action,
            // so until it runs ShowLoading still sees the overlay as shown and returns false.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                loading.IsVisible = false;
                loading.IsEnabled = false;
                loading.IsBusy = false;
                loadingPannel.IsVisible = false;
                isShowLoading = false;
            });
        }
    }
}
