/*
 * Shows alert and confirm dialogs on the activity held by TopActivity, and toasts on the
 * application context. Each method returns once the dialog is shown. The answer reaches the caller
 * only through the optional button callbacks, which run when that button is tapped.
 */
using System;
using Android.App;
using Android.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using XamarinFramework.Services;

[assembly: Dependency(typeof(XamarinFramework.Droid.Services.DialogsService))]
namespace XamarinFramework.Droid.Services
{
    /// <summary>
    /// Android 对话框与提示
    /// </summary>
    public class DialogsService : IDialogs
    {
        /// <summary>
        /// A shared object for direct callers, separate from the instance DependencyService creates
        /// from the assembly attribute.
        /// </summary>
        public static DialogsService Instance { get; } = new DialogsService();

        public void Alert(string title, string message = "", string okText = "确定", bool cancelable = false, Action callback = null)
        {
            // TopActivity.Activity must be set before this is called.
            new AlertDialog.Builder(TopActivity.Activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetCancelable(cancelable)
                .SetPositiveButton(okText, (s, e) => callback?.Invoke())
                .Show();
        }

        public void Confirm(string title, string message = "", string okText = "确定", string cancelText = "", bool cancelable = false, Action okCallback = null, Action cancelCallback = null)
        {
            new AlertDialog.Builder(TopActivity.Activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetCancelable(cancelable)
                .SetPositiveButton(okText, (s, e) => okCallback?.Invoke())
                .SetNegativeButton(cancelText, (s, e) => cancelCallback?.Invoke())
                .Show();
        }

        public void Toast(string message, ToastLength toastLength = ToastLength.Short, ToastPosition position = ToastPosition.Top, string icon = "", Color? backgroundColor = null, Color? messageColor = null)
        {
            // Requests report their errors from any thread; a toast is shown from the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The application context lets a toast show without a current activity.
                var toast = Android.Widget.Toast.MakeText(Android.App.Application.Context, message,
                    toastLength == ToastLength.Long ? Android.Widget.ToastLength.Long : Android.Widget.ToastLength.Short);
                // Top and Center map directly, and any other position falls to Bottom; all use a
                // zero offset.
                toast.SetGravity(position == ToastPosition.Top ? GravityFlags.Top : position == ToastPosition.Center ? GravityFlags.Center : GravityFlags.Bottom, 0, 0);
                toast.Show();
            });
        }
    }
}
