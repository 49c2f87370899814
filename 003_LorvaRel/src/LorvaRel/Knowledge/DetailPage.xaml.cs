/*
 * Shows one knowledge-base entry in a page. The navigation bar keeps only a close button. The
 * constructor posts the id to "KnowledgeDetail" and fills the title, date, view count and HTML
 * body from the result, or toasts the returned message when Code is not 0.
 */
using Framework.Extensions;
using Evderix.Shared.HttpModels;
using static Evderix.Shared.HttpModels.KnowledgeDetail;
using LorvaRel.Library.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFramework.Services;

namespace LorvaRel.Knowledge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailPage : BasePage
    {
        IDialogs dialogs = DependencyService.Get<IDialogs>();

        public DetailPage(Guid id)
        {
            InitializeComponent();

            NavigationBar.CenterText = "知识库";
            NavigationBar.EnableLeft = false;
            NavigationBar.EnableRight = true;
            NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");
            // Closes by popping the modal stack, so the page has to be shown modally.
            NavigationBar.RightClick += (s, e) =>
            {
                Navigation.PopModalAsync();
            };

            // PostJson returns the result directly rather than a task, so the constructor waits
            // for the reply.
            var result = "KnowledgeDetail"
                .PostJson<ModelBase<Request>, Framework.Models.APIResultModel<Result>>(new ModelBase<Request>()
                {
                    Data = new Request()
                    {
                        Id = id,
                    },
                }, "", null, null, null);

            if (result.Code == 0)
            {
                txtTitle.Text = result.Data.Title;
                txtCreatetime.Text = result.Data.CreateTime.ToString("yyyy-MM-dd");
                txtPageView.Text = result.Data.PageView.ToString();
                txtContent.Source = new HtmlWebViewSource() { Html = result.Data.Comment };
            }
            else
            {
                dialogs.Toast(result.Message, ToastLength.Short, ToastPosition.Top);
            }
            // Sits after both branches, so the failure path reaches it too.
            HiddenLoading();
        }
    }
}
