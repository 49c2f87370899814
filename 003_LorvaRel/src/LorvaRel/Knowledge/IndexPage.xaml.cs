/*
 * Shows a knowledge base screen with a row of category tabs, filled once by a "KnowledgeCategory"
 * request in the constructor, and a paged article list filled by "KnowledgeList" requests.
 * Changing the category and pulling to refresh both clear the list and reset pageIndex before
 * calling loadData. The list's load-more command calls loadData directly, so the next page is
 * appended. pageIndex and knowledgeSource are shared by all three paths, and tapping an article
 * opens its detail page modally.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using LorvaRel.Library;
using LorvaRel.Library.Controls;
using XamarinFramework;
using XamarinFramework.Services;
using Framework.Models;
using Framework.Extensions;

using Evderix.Shared;
using Evderix.Shared.HttpModels;
using KnowledgeCategory = Evderix.Shared.HttpModels.KnowledgeCategory;
using KnowledgeList = Evderix.Shared.HttpModels.KnowledgeList;
using static Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.ListView.XForms;
namespace LorvaRel.Knowledge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IndexPage : BasePage
	{
        /// <summary>
        /// Zero-based number of the next page to request. It goes back to 0 whenever the list is
        /// cleared, and loadData raises it only after a page that returned items.
        /// </summary>
        private int pageIndex;
        private ObservableCollection<KnowledgeList.Result> knowledgeSource = new ObservableCollection<KnowledgeList.Result>();
        private APIResultModel<List<KnowledgeCategory.Result>> categoryRequest;
        private IDialogs dialogs = DependencyService.Get<IDialogs>();

        public IndexPage()
		{
            InitializeComponent();
            
            this.NavigationBar.CenterText = "知识库";
            this.NavigationBar.Margin = 0;
            this.NavigationBar.Padding = 0;
            
            // Clearing and resetting pageIndex first makes the new category start from page 0
            // rather than appending to the previous category's items.
            this.listCategory.SelectionChanged += (sender, args) => {
                knowledgeSource.Clear();
                pageIndex = 0;
                loadData();
            };
            
            // The result is kept in a field because loadData maps the selected tab index back into
            // its Data to find the category id.
            this.categoryRequest = HttpClientExtensions.PostJson<ModelBase<KnowledgeCategory.Request>, APIResultModel<List<KnowledgeCategory.Result>>>
                                        ("KnowledgeCategory", new ModelBase<KnowledgeCategory.Request>());
            // Code 0 is taken as success; otherwise no tabs are filled and no list is loaded. A
            // request that failed (null) has been told by the request error handler already.
            if (this.categoryRequest?.Code == 0)
            {
                this.listCategory.ItemsSource = this.categoryRequest.Data.Select(s => s.Title).ToList();
                this.listCategory.SelectedIndex = 0;
            }
            else if (this.categoryRequest != null)
            {
                this.dialogs.Toast(categoryRequest.Message, ToastLength.Short, ToastPosition.Top, "");
            }

            this.pullToRefresh.Refreshing += (s, e) =>
            {
                knowledgeSource.Clear();
                // The load is synchronous, so the refresh indicator is switched off as soon as
                // loadData returns.
                this.pullToRefresh.IsRefreshing = true;
                pageIndex = 0;
                loadData();
                this.pullToRefresh.IsRefreshing = false;
            };
            this.listKnowledge.ItemsSource = knowledgeSource;
            // Unlike the two handlers above, load-more does not clear the list, so each call
            // appends the page at the current pageIndex.
            this.listKnowledge.LoadMoreCommand = new Command(loadData);
            this.listKnowledge.SelectionChanged += async(s, e) =>
            {
                if (this.ShowLoading() == false) return;

                if (this.listKnowledge.SelectedItem == null) return;
                await this.Navigation.PushModalAsync(new DetailPage((this.listKnowledge.SelectedItem as KnowledgeList.Result).Id));
                // Clearing the selection after the modal push completes lets the same article be
                // chosen again.
                this.listKnowledge.SelectedItem = null;

                this.HiddenLoading();
            };
            // Hides the loading indicator once the category request and the handler setup are
            // done.
            this.HiddenLoading();
        }

        void loadData()
        {
            // IsBusy is set back to false at the end on every path, including when no category is
            // available.
            this.listKnowledge.IsBusy = true;
            // SelectedIndex picks the entry in categoryRequest.Data, so it relies on the tab
            // titles being built from that same list in the same order. With no categories
            // loaded there is nothing to fetch.
            Guid? categoryId = categoryRequest?.Data?[this.listCategory.SelectedIndex]?.Id;
            if (categoryId != null)
            {
                var request = new ModelBase<KnowledgeList.Request>()
                {
                    Data = new KnowledgeList.Request
                    {
                        PageIndex = pageIndex,
                        CategoryId = categoryId
                    }
                };
                var result = HttpClientExtensions.PostJson<ModelBase<KnowledgeList.Request>, APIResultModel<List<KnowledgeList.Result>>>
                                        ("KnowledgeList", request);
                if (result?.Code == 0)
                {
                    // For example, if page 2 returns 10 items, they are appended and pageIndex
                    // becomes 3. An empty page shows the end-of-data toast and leaves pageIndex at
                    // 2, so further scrolling requests page 2 again.
                    if (result.Data.Count > 0)
                    {
                        foreach (KnowledgeList.Result item in result.Data)
                        {
                            this.knowledgeSource.Add(item);
                        }
                        pageIndex++;
                    }
                    else
                    {
                        this.dialogs.Toast("没数据了", ToastLength.Short, ToastPosition.Top, "");
                    }
                }
                else if (result != null)
                {
                    // A non-zero code shows the server's message. A null result shows nothing here
                    // and leaves the list unchanged.
                    this.dialogs.Toast(result.Message, ToastLength.Short, ToastPosition.Top, "");
                }
            }
            this.listKnowledge.IsBusy = false;
        }
    }
}
