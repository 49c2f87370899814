// Stand-in for Mono.Android's Android.App, Android.Widget, Android.Views and Android.Database:
// activities with the permission request (a system-style allow/deny dialog), dialogs and toasts
// shown on the stood-in phone, and a DownloadManager that downloads for real with HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; set; } = new Context();
    }

    public class Activity : Context
    {
        // The app's permissions on this stood-in phone, as the user answered them.
        readonly HashSet<string> granted = new HashSet<string>(), refused = new HashSet<string>();

        public Permission CheckSelfPermission(string permission)
        {
            // Nothing is granted here at start, unlike Android, which reports what the system has
            // recorded for the app.
            lock (granted) return granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            // True for any refused permission, unlike Android, which gives false once the user has
            // chosen not to be asked again.
            lock (granted) return refused.Contains(permission);
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            void Answer(bool allow)
            {
                lock (granted)
                    foreach (var p in permissions)
                    {
                        (allow ? granted : refused).Add(p);
                        (allow ? refused : granted).Remove(p);
                    }
                // The result is delivered synchronously from the button tap, whereas Android
                // delivers it later through the activity.
                OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => CheckSelfPermission(p)).ToArray());
            }
            new AlertDialog.Builder(this)
                .SetTitle("权限请求")
                .SetMessage("允许应用使用: " + string.Join(", ", permissions))
                .SetPositiveButton("允许", (s, e) => Answer(true))
                .SetNegativeButton("拒绝", (s, e) => Answer(false))
                .SetCancelable(false)
                .Show();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    /// <summary>A dialog on the stood-in phone's screen; tapping a button runs it and closes the dialog.</summary>
    public class Dialog
    {
        public Dialog(Context context) { }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public List<KeyValuePair<string, Action>> Buttons { get; } = new List<KeyValuePair<string, Action>>();
        public bool IsShowing { get; private set; }

        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;
        /// <summary>
        /// Ignored here, so a dialog closes only through a button, while on Android a cancelable
        /// dialog also closes with Back.
        /// </summary>
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void Show()
        {
            IsShowing = true;
            lock (PhoneBridge.OpenDialogs) PhoneBridge.OpenDialogs.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            lock (PhoneBridge.OpenDialogs) PhoneBridge.OpenDialogs.Remove(this);
            PhoneBridge.Report("dialog closed: " + this);
        }

        public override string ToString() => $"[{Title}] {Message}" + (Buttons.Any() ? " | " + string.Join(" | ", Buttons.Select(b => b.Key)) : "");
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) => dialog = new AlertDialog(context);
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -1, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -2, handler);
            public AlertDialog Show() { dialog.Show(); return dialog; }

            Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add(new KeyValuePair<string, Action>(text, () =>
                {
                    dialog.Dismiss();
                    handler?.Invoke(dialog, new DialogClickEventArgs(which));
                }));
                return this;
            }
        }
    }

    public enum ProgressDialogStyle { Spinner, Horizontal }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public int Max { get; set; }
        public int Progress { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public override string ToString() => base.ToString() + $" {Progress}/{Max}";
    }

    [Flags] public enum DownloadStatus { Pending = 1, Running = 2, Paused = 4, Successful = 8, Failed = 16 }
    [Flags] public enum DownloadNetwork { Mobile = 1, Wifi = 2 }
    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2 }

    /// <summary>Downloads with HttpClient into the stood-in storage folder; the response headers are
    /// read in Enqueue, so the total size is known from the first query on.</summary>
    public class DownloadManager
    {
        public const string ColumnUri = "uri", ColumnBytesSoFar = "bytes_so_far", ColumnTotalSize = "total_size", ColumnStatus = "status";
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE", ExtraDownloadId = "extra_download_id";
        internal static readonly DownloadManager Instance = new DownloadManager();

        class Download
        {
            public long Id, SoFar, Total;
            public string Uri, Path;
            public DownloadStatus Status = DownloadStatus.Running;
        }

        readonly List<Download> downloads = new List<Download>();

        public long Enqueue(Request request)
        {
            var download = new Download { Uri = request.Uri.ToString(), Path = request.Destination };
            lock (downloads) { download.Id = downloads.Count + 1; downloads.Add(download); }
            var http = new HttpClient();
            // Blocks until the response headers arrive, unlike Android, where Enqueue returns at
            // once and the system does the download.
            var response = http.GetAsync(download.Uri, HttpCompletionOption.ResponseHeadersRead).Result;
            download.Total = response.Content.Headers.ContentLength ?? -1;
            Task.Run(async () =>
            {
                try
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(download.Path));
                    using (var source = await response.EnsureSuccessStatusCode().Content.ReadAsStreamAsync())
                    using (var target = File.Create(download.Path))
                    {
                        var buffer = new byte[8192];
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read);
                            download.SoFar += read;
                        }
                    }
                    download.Status = DownloadStatus.Successful;
                }
                catch (Exception)
                {
                    download.Status = DownloadStatus.Failed;
                }
                finally { http.Dispose(); }
                Application.Context.SendBroadcast(new Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, download.Id));
            });
            return download.Id;
        }

        public ICursor InvokeQuery(Query query)
        {
            lock (downloads)
                return new Cursor(downloads.Where(d => (query.Status == 0 || (query.Status & d.Status) != 0) && (query.Ids == null || query.Ids.Contains(d.Id)))
                    .Select(d => new Dictionary<string, object> { [ColumnUri] = d.Uri, [ColumnBytesSoFar] = d.SoFar, [ColumnTotalSize] = d.Total, [ColumnStatus] = (int)d.Status }).ToList());
        }

        public Net.Uri GetUriForDownloadedFile(long id)
        {
            // Throws for an unknown id and returns a path even before the download succeeds, where
            // Android gives null.
            lock (downloads) return Net.Uri.Parse("file://" + downloads.Single(d => d.Id == id).Path);
        }

        public class Query
        {
            internal DownloadStatus Status;
            internal long[] Ids;
            public Query SetFilterByStatus(DownloadStatus flags) { Status = flags; return this; }
            public Query SetFilterById(params long[] ids) { Ids = ids; return this; }
        }

        public class Request
        {
            internal readonly Net.Uri Uri;
            internal string Destination;
            public Request(Net.Uri uri) => Uri = uri;
            /// <summary>
            /// These setters are ignored here, so title, type, network, roaming and notification
            /// choices have no effect.
            /// </summary>
            public Request SetTitle(string title) => this;
            public Request SetMimeType(string mimeType) => this;
            public Request SetAllowedNetworkTypes(DownloadNetwork flags) => this;
            public Request SetVisibleInDownloadsUi(bool isVisible) => this;
            public Request SetAllowedOverRoaming(bool allowed) => this;
            public void AllowScanningByMediaScanner() { }
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                // Files land under PhoneBridge.StorageFolder rather than Android's public external
                // storage.
                Destination = System.IO.Path.Combine(PhoneBridge.StorageFolder, dirType, subPath);
                return this;
            }
        }

        class Cursor : ICursor
        {
            readonly List<Dictionary<string, object>> rows;
            readonly List<string> columns = new List<string> { ColumnUri, ColumnBytesSoFar, ColumnTotalSize, ColumnStatus };
            int position = -1;
            public Cursor(List<Dictionary<string, object>> rows) => this.rows = rows;
            public bool MoveToNext() => ++position < rows.Count;
            public bool MoveToFirst() => (position = 0) < rows.Count;
            public int GetColumnIndex(string columnName) => columns.IndexOf(columnName);
            public int GetColumnIndexOrThrow(string columnName) => GetColumnIndex(columnName) is int i && i >= 0 ? i : throw new ArgumentException(columnName);
            public string GetString(int columnIndex) => rows[position][columns[columnIndex]].ToString();
            public long GetLong(int columnIndex) => Convert.ToInt64(rows[position][columns[columnIndex]]);
            public int GetInt(int columnIndex) => Convert.ToInt32(rows[position][columns[columnIndex]]);
            public void Close() { }
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToNext();
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }
}

namespace Android.Views
{
    [Flags] public enum GravityFlags { Top = 48, Bottom = 80, Center = 17 }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) => this.text = text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Gravity and duration are ignored here, and Show only reports the text.
        /// </summary>
        public void SetGravity(Views.GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => PhoneBridge.Report("toast: " + text);
    }
}
