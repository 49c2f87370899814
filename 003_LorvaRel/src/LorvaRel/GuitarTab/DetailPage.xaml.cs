/*
 * Shows one guitar score, fetched by id. A background task downloads the score's JSON text,
 * rejects a body that contains "<Error>", parses it and takes its first track. A callback on the
 * main thread then sets the title and starts a ScoreRenderer sized to the display width. Each
 * finished part of the render is added as an Image.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evderix.Tablature;
using Evderix.Tablature.Rendering;
using LorvaRel.Library.Controls;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFramework.Services;

namespace LorvaRel.GuitarTab
{
	/// <summary>
	/// 吉他谱展示页
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetailPage : BasePage
	{
		private IDialogs dialogs;
		/// <summary>
		/// Encodes the SKImage to PNG once and keeps only the byte array, so the caller may dispose
		/// the SKImage right after construction. Each stream request gets a fresh MemoryStream over
		/// the same bytes.
		/// </summary>
		class SkImageSource : StreamImageSource
		{
			public SkImageSource(SKImage image): base()
			{
				byte[] imageBytes;
				using (SKData d = image.Encode(SKEncodedImageFormat.Png, 100))
				{
					imageBytes = d.ToArray();
				}

				Stream = token => Task.FromResult((System.IO.Stream)new System.IO.MemoryStream(imageBytes));
			}
		}
		public DetailPage(Guid id)
		{
			this.dialogs = DependencyService.Get<IDialogs>();

			InitializeComponent();
			// The download and parsing run off the UI thread, so a bad score or one with no tracks
			// ends in the toast below. Rendering and every change to controls are sent back to the
			// main thread.
			Task.Run(() =>
			{
				try
				{
					using (HttpClient http = new HttpClient())
					{
						// Blocking on .Result is acceptable here because this runs on a pool
						// thread, not the UI thread; the URL is Config.FilesBase followed by the
						// id.
						var response = http.GetAsync(Config.FilesBase + id.ToString()).Result.Content.ReadAsStringAsync().Result;
						if (response.Contains("<Error>"))
						{
							throw new Exception("当前文件不存在");
						}
						var score = response.FromScoreJson();
						// Only the first track is rendered.
						var track = score.Tracks[0];
						MainThread.BeginInvokeOnMainThread(() =>
						{
							this.NavigationBar.CenterText = score.ScoreInfo.Title;

							// Layout width is the device's main display width, so parts are laid
							// out to fit the screen.
							ScoreRenderer renderer = new ScoreRenderer(new LayoutSetting((float)DeviceDisplay.MainDisplayInfo.Width));

							renderer.PreRender += r => { };
							// Parts are appended to txtContent in the order the renderer reports
							// them; the SKImage is disposed once its PNG bytes are copied.
							renderer.PartialRenderFinished += r =>
							{
								using (var result = (SKImage)r.RenderResult)
								{
									txtContent.Children.Add(new Image() { Source = new SkImageSource(result), WidthRequest = r.Width, HeightRequest = r.Height });
								}
							};
							renderer.RenderFinished += r => { };

							// The toast text concatenates the exception itself, not just its
							// message.
							renderer.Error += (string arg, Exception err) =>
							{
								this.dialogs.Toast("出错了:" + err, ToastLength.Short, ToastPosition.Top);
							};
							renderer.Render(score, new int[] { track.Index });
						});
					}
				}
				catch (Exception ex)
				{
					MainThread.BeginInvokeOnMainThread(() =>
					{
						this.HiddenLoading();
						this.dialogs.Toast(ex.Message, ToastLength.Short, ToastPosition.Top);
					});
				}

				// Runs on both paths, so after a failure the loading hide is queued twice.
				MainThread.BeginInvokeOnMainThread(() => this.HiddenLoading());
			});
		}
	}
}
