/*
 * Platform dialog calls: an alert and a confirm with optional callbacks, and a toast with length,
 * position, icon and colors. Defaults fill most arguments, e.g. the OK button text.
 */
using System;
using Xamarin.Forms;
namespace XamarinFramework.Services
{
	public interface IDialogs
	{
		void Alert(string title, string message = "", string okText = "确定", bool cancelable = false, Action callback = null);

		void Confirm(string title, string message = "", string okText = "确定", string cancelText = "", bool cancelable = false, Action okCallback = null, Action cancelCallback = null);

		void Toast(string message, ToastLength toastLength = ToastLength.Short, ToastPosition position = ToastPosition.Top, string icon = "", Color? backgroundColor = null, Color? messageColor = null);
	}
}
