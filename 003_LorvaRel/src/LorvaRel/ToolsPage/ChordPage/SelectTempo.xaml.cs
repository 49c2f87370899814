/*
 * Shows ninety tempo images in a modal page and returns the chosen index to the caller through an
 * awaitable task that completes when the close button is tapped.
 */
using System;
using Evderix.Shared;
using LorvaRel.ToolsPage.ChordPage;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Essentials;
using Syncfusion.SfBusyIndicator.XForms;
using Evderix.Tablature;
using Evderix.Enums;
using LorvaRel.Library.Controls;
using LorvaRel.Library;

namespace LorvaRel.ToolsPage.ChordPage
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectTempo : BasePage
	{
		TaskCompletionSource<int> tcs { get; set; } = new TaskCompletionSource<int>();

		/// <summary>
		/// Callers await this task, which has no result until the close button is tapped.
		/// </summary>
		public Task<int> ReturnValue
		{
			get { return tcs.Task; }
		}

		public SelectTempo(int selectTempo = 0)
		{
			InitializeComponent();

			NavigationBar.CenterText = "节奏";
			NavigationBar.EnableLeft = false;
			NavigationBar.EnableRight = true;
			NavigationBar.RightImageSource = ImageSource.FromFile("Close.png");
			NavigationBar.RightClick += delegate
			{
				Navigation.PopModalAsync();
				// TrySetResult lets repeated taps pass without throwing, since only the first
				// result is kept.
				tcs.TrySetResult(listTempo.GetSelectedIndex());
			};

			List<ImageSource> imageList = new List<ImageSource>();
			// Bounds 1 to 90 match the numbering of the embedded tempo resources.
			for (int i = 1; i < 91; i++)
				imageList.Add(ImageSource.FromResource(string.Format("LorvaRel.Resources.Tempo.{0}.png", i)));
			listTempo.ItemsSource = imageList;
			// The preselected item comes from the constructor argument, which defaults to 0.
			listTempo.SelectedItem = listTempo.GetSelectedItem(selectTempo);
			listTempo.SelectionChanged += (sender, e) =>
			{
				selectTempo = listTempo.GetSelectedIndex();
			};

			HiddenLoading();
		}
	}
}
