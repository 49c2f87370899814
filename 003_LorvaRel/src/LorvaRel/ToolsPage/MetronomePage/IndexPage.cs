using LorvaRel.Library.Controls;

namespace LorvaRel.ToolsPage.MetronomePage
{
    /// <summary>
    /// 节拍器: hosts the electronic metronome and stops it when the page leaves the screen.
    /// </summary>
    public class IndexPage : BasePage
    {
        readonly IMetronomePage metronome;

        public IndexPage()
        {
            NavigationBar.CenterText = "节拍器";
            NavigationBar.EnableRight = false;
            var page = new ElectronicsPages();
            metronome = page;
            Body.Add(page);
            HiddenLoading();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            metronome.Stop();
        }
    }
}
