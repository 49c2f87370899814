/*
 * Downloads an app update APK through Android's DownloadManager and opens the package installer
 * once it finishes. Update first makes sure storage permission is granted, then skips the work if
 * a running download already has the same URL. Otherwise it enqueues the request, registers
 * UpdateAppReceiver, shows a progress dialog and starts a one-second polling timer. The timer
 * callback reads the download's byte counts and updates or closes the dialog on the main thread.
 * The service and the receiver share FileInfo.DownloadId, which the receiver matches against the
 * completion broadcast before it starts the install.
 */
using Android.Content;
using Android.Database;
using System;
using Android.App;
using XamarinFramework.Services;
using Android.OS;
using Dialog = Android.App.Dialog;
using System.Threading;
using System.Linq;
using Android.Net;
using Android.Runtime;
using static Android.App.DownloadManager;
using Environment = Android.OS.Environment;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(XamarinFramework.Droid.Services.UpdateAppService))]
namespace XamarinFramework.Droid.Services
{
    public class UpdateAppService : UpdateApp
    {
        /// <summary>
        /// Kept as a field because the timer callback queries it again on each tick.
        /// </summary>
        DownloadManager manager;
        ProgressDialog progress;
        System.Threading.Timer timer;
        /// <summary>
        /// Captured at the start of Update so the progress dialog, built later, has an activity to
        /// attach to.
        /// </summary>
        Activity activity;
        public async override void Update()
        {
            activity = TopActivity.Activity;
            #region 先获取权限
            // 保证了SD卡权限
            PermissionsService permissions = new PermissionsService();
            PermissionStatus status = await permissions.CheckPermissionStatusAsync(Permission.Storage);
            if (status != PermissionStatus.Granted)
            {
                var newStatus = await permissions.RequestPermissionsAsync(Permission.Storage);
                if (newStatus.FirstOrDefault(s => s.Key == Permission.Storage).Value != PermissionStatus.Granted)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A forced update offers only the settings button, while an optional
                        // update also lets the user skip the upgrade.
                        if (UpdateInfo.IsForceUpdate)
                        {
                            DialogsService.Instance.Alert("请确认", "您拒绝了App更新所需的访问存储卡的权限，请确认!!", "前去设置", false, () => {
                                permissions.OpenAppSettings();
                            });
                        }
                        else
                        {
                            DialogsService.Instance.Confirm("请确认", "您拒绝了App更新所需的访问存储卡的权限，请确认!!", "前去设置", "暂不升级", false, () =>
                            {
                                permissions.OpenAppSettings();
                            });
                        }
                    });
                    // Nothing is downloaded without the permission, so Update has to be called
                    // again after the user grants it.
                    return;
                }
            }
            #endregion
            manager = (DownloadManager)Android.App.Application.Context.GetSystemService(Android.App.Application.DownloadService);
            DownloadManager.Query query = new DownloadManager.Query();
            // Only downloads whose status is Running are compared against the update URL.
            query.SetFilterByStatus(DownloadStatus.Running);
            ICursor c = manager.InvokeQuery(query);
            if (c != null)
            {
                while (c.MoveToNext())
                {
                    // The stored URI string must match AppUpdateUrl exactly for the task to count
                    // as a duplicate.
                    if (UpdateInfo.AppUpdateUrl.Equals(c.GetString(c.GetColumnIndex(DownloadManager.ColumnUri))))
                    {
                        System.Console.WriteLine("相同的下载任务已经存在");
                        c.Close();
                        return;
                    }
                }
                c.Close();
            }
            Request request = new Request(Android.Net.Uri.Parse(UpdateInfo.AppUpdateUrl));
            request.SetTitle(AppInfo.Name + UpdateInfo.AppUpdateNo);
            request.SetMimeType("application/vnd.android.package-archive");
            request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile); // 在wifi以及移动网络
            request.SetVisibleInDownloadsUi(true);
            // The file name is stored in FileInfo for other code to use, for example
            // "com.example.app.apk" for the package "com.example.app".
            FileInfo.FileName = AppInfo.PackageName + ".apk";
            request.SetDestinationInExternalPublicDir(Environment.DirectoryDownloads, FileInfo.FileName);
            request.SetAllowedOverRoaming(true);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
            {
                request.AllowScanningByMediaScanner();
                request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
            }
            FileInfo.DownloadId = manager.Enqueue(request);
            // The receiver, the dialog and the polling start only when Enqueue returns a nonzero
            // id.
            if (FileInfo.DownloadId != 0)
            {
                Android.App.Application.Context.RegisterReceiver(new UpdateAppReceiver(), new IntentFilter(DownloadManager.ActionDownloadComplete));
                BuildPercentDialog();
                // With a due time of 0 and a period of 1000 ms, the callback runs at once and then
                // every second on a pool thread, so all UI work inside it is posted to the main
                // thread.
                timer = new System.Threading.Timer(DownloadPercent, null, 0, 1000);
            }
        }

        void DownloadPercent(object value)
        {
            Query downloadQuery = new DownloadManager.Query().SetFilterById(FileInfo.DownloadId);
            ICursor cursor = manager.InvokeQuery(downloadQuery);
            // A missing row means the download was removed, and either that case or a failed
            // status stops the polling.
            if (!cursor.MoveToFirst() || cursor.GetInt(cursor.GetColumnIndexOrThrow(DownloadManager.ColumnStatus)) == (int)DownloadStatus.Failed)
            {
                // A download that was removed or failed ends the polling and the dialog.
                cursor.Close();
                MainThread.BeginInvokeOnMainThread(() => { timer.Dispose(); progress.Dismiss(); });
                return;
            }
            int progressColumn = cursor.GetColumnIndexOrThrow(DownloadManager.ColumnBytesSoFar);
            int totalBytesColumn = cursor.GetColumnIndexOrThrow(DownloadManager.ColumnTotalSize);
            long total = cursor.GetLong(totalBytesColumn);
            long soFar = cursor.GetLong(progressColumn);
            cursor.Close();
            // The total is not known (-1) until the download has started.
            var step = total > 0 ? (int)((soFar * 100) / total) : 0;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // When the download reaches 100 the timer stops and the dialog closes, while the
                // install itself is started by the receiver.
                if (step == 100)
                {
                    timer.Dispose();
                    progress.Dismiss();
                }
                else
                {
                    progress.Progress = step;
                }
            });
        }

        void BuildPercentDialog()
        {
            // The dialog is built and shown on the main thread, because Update can be resumed
            // after an await on another thread.
            MainThread.BeginInvokeOnMainThread(() => 
            {
                progress = new ProgressDialog(activity);
                progress.SetProgressStyle(ProgressDialogStyle.Horizontal);
                // The dialog cannot be cancelled, so the user waits until the polling closes it.
                progress.SetCancelable(false);
                progress.SetCanceledOnTouchOutside(false);
                progress.SetTitle(AppInfo.Name + UpdateInfo.AppUpdateNo);
                progress.Max = 100;
                progress.SetMessage("下载中...");
                progress.Show();
            });
        }
    }

    public class UpdateAppReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(DownloadManager.ActionDownloadComplete))
            {
                // The id is -1 when the broadcast carries no download id extra.
                long downId = intent.GetLongExtra(DownloadManager.ExtraDownloadId, -1);
                if (FileInfo.DownloadId == downId)
                {
                    // The receiver unregisters itself, so later download broadcasts no longer
                    // reach this instance.
                    context.UnregisterReceiver(this);
                    try
                    {
                        DownloadManager downloadManager = (DownloadManager)context.GetSystemService(Context.DownloadService);
                        Intent install = new Intent(Intent.ActionView);
                        Android.Net.Uri uri = downloadManager.GetUriForDownloadedFile(downId);
                        install.SetDataAndType(uri, "application/vnd.android.package-archive");
                        // NewTask is needed because the install activity is started from a
                        // receiver context rather than an activity.
                        install.AddFlags(ActivityFlags.NewTask);
                        context.StartActivity(install);
                    }
                    catch (Exception e)
                    {
                        // Failures here are only written to the console, and no install screen
                        // appears.
                        System.Console.WriteLine(e.Message);
                    }
                }
            }
        }
    }
}
