/*
 * A base class for update checks. CheckUpdate posts the running version and platform to a URL as
 * JSON and keeps the reply in UpdateInfo. If the reply marks a newer version, it shows a dialog on
 * the main thread, and the dialog's update button calls the subclass's Update. A forced update
 * gets a single-button alert; otherwise a confirm dialog also offers "下次再说". The reply is returned
 * right away, before the user answers.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Framework.Extensions;

namespace XamarinFramework.Services
{
    public abstract class UpdateApp : IUpdateApp
    {
        public class CheckUpdateModel
        {
            public string Version { get; set; }
            public string Platform { get; set; }
        }

        protected UpdateModel UpdateInfo { get; set; }

        public abstract void Update();

        public UpdateModel CheckUpdate(string url)
        {
            // Any platform other than Android is reported as iOS.
            var model = new CheckUpdateModel()
            {
                Version = AppInfo.VersionString,
                Platform = Device.RuntimePlatform == Device.Android ? DevicePlatform.Android.ToString() : DevicePlatform.iOS.ToString(),
            };
            // A null reply skips the prompt and is returned as null.
            UpdateInfo = url.PostJson<CheckUpdateModel, UpdateModel>(model);
            if (UpdateInfo != null && UpdateInfo.IsNewVersion)
            {
                // The dialog is queued to the main thread, so CheckUpdate may be called from
                // another thread. Update runs later, from the dialog's callback.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (UpdateInfo.IsForceUpdate)
                    {
                        DependencyService.Get<IDialogs>().Alert($"{AppInfo.Name}新版本 {UpdateInfo.AppUpdateNo} 提醒", UpdateInfo.AppUpdateInfo, "立即更新", false,
                            () =>
                            {
                                Update();
                            });
                    }
                    else
                    {
                        DependencyService.Get<IDialogs>().Confirm($"{AppInfo.Name}新版本 {UpdateInfo.AppUpdateNo} 提醒", UpdateInfo.AppUpdateInfo, "立即更新", "下次再说", false,
                            () =>
                            {
                                Update();
                            });
                    }
                });
            }
            return UpdateInfo;
        }
    }

    public class UpdateModel
    {
        public string AppUpdateNo { get; set; }
        public string AppUpdateInfo { get; set; }

        public string AppUpdateUrl { get; set; }

        public bool IsForceUpdate { get; set; }
        public bool IsNewVersion { get; set; }

        public DevicePlatform Platform { get; set; }
    }
}
