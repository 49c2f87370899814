/*
 * Lists guitar scores a page at a time and opens the detail page for a tapped score. Searching and
 * pull-to-refresh both reset pageIndex to 0 and clear tabSource before calling loadData. Load-more
 * calls loadData with the current pageIndex, so each new page is appended.
 */
using System;
using System.Collections.ObjectModel;
using Framework.Extensions;
using Framework.Models;
using Evderix.Shared.HttpModels;
using LorvaRel.Library.Controls;
using Evderix.Enums;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFramework.Services;

namespace LorvaRel.GuitarTab
{
	/// <summary>
	/// 吉他谱页
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IndexPage : BasePage
	{
		public IndexPage()
		{
			InitializeComponent();

			NavigationBar.CenterText = "吉他谱";
			NavigationBar.EnableRight = false;

			// Clearing before loading keeps results of an earlier key from mixing with the new
			// search.
			search.SearchCommand = new Command(() =>
			{
				pageIndex = 0;
				this.tabSource.Clear();
				loadData();
			});

			loadData();

			// loadData runs synchronously, so IsRefreshing stays true only while it runs.
			pullToRefresh.Refreshing += delegate
			{
				this.tabSource.Clear();
				pullToRefresh.IsRefreshing = true;
				this.pageIndex = 0;
				this.loadData();
				pullToRefresh.IsRefreshing = false;
			};

			listTab.ItemsSource = this.tabSource;

			listTab.LoadMoreCommand = new Command(this.loadData);
			// Setting SelectedItem to null below raises this event again, hence the null guard;
			// the reset lets the same row be tapped twice.
			listTab.SelectionChanged += async (s, e) =>
			{
				if (listTab.SelectedItem == null)
				{
					return;
				}

				await this.Navigation.PushAsync(new DetailPage(((GuitarTabList.Result)listTab.SelectedItem).Id));
				
				listTab.SelectedItem = null;
			};

			this.HiddenLoading();
		}

		ObservableCollection<GuitarTabList.Result> tabSource = new ObservableCollection<GuitarTabList.Result>();
		IDialogs dialogs = DependencyService.Get<IDialogs>();
		/// <summary>
		/// Page to request next, starting at 0; it grows only when a page returned rows, e.g. 2
		/// after two non-empty pages.
		/// </summary>
		int pageIndex = 0;
		APIResultModel<System.Collections.Generic.List<GuitarTabCategory.Result>> categoryRequest;

		/// <summary>
		/// Posts the request on the calling thread, with no category filter and the search box text
		/// as key. An empty page leaves pageIndex unchanged and shows a "no more data" toast.
		/// </summary>
		void loadData()
		{
			this.listTab.IsBusy = true;

			var response = HttpClientExtensions.PostJson<ModelBase<GuitarTabList.Request>, APIResultModel<System.Collections.Generic.List<GuitarTabList.Result>>>("GuitarTabList", new ModelBase<GuitarTabList.Request>()
			{
				Data = new GuitarTabList.Request()
				{
					PageIndex = this.pageIndex,
					CategoryId = Guid.Empty,
					Key = this.search.Text
				}
			}, "");

			// A request that failed (null) has been told by the request error handler already.
			if (response?.Code == 0)
			{
				if (response.Data.Count > 0)
				{
					foreach (var item in response.Data)
					{
						tabSource.Add(item);
					}
					this.pageIndex++;
				}
				else
				{
					this.dialogs.Toast("没数据了", ToastLength.Short, ToastPosition.Top);
				}
			}
			else if (response != null)
			{
				this.dialogs.Toast(response.Message, ToastLength.Short, ToastPosition.Top);
			}

			this.listTab.IsBusy = false;

		}
	}
}
