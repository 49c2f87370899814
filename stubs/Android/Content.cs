// Stand-in for Mono.Android (Android.Runtime, Android.Content, Android.Net, Android.OS, Android.Provider):
// what the Android services call, doing the real work where it can be done on this machine.
// PhoneBridge is where the stood-in phone meets it: the storage and output folders, what the device
// reports (intents, toasts, sounds) and the dialogs open on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Runtime
{
    public static class PhoneBridge
    {
        public static string StorageFolder { get; set; } = System.IO.Path.GetTempPath();
        public static string OutputFolder { get; set; } = System.IO.Path.GetTempPath();
        public static event Action<string> Reported;
        public static readonly List<Dialog> OpenDialogs = new List<Dialog>();

        public static void Report(string what) => Reported?.Invoke(what);
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string DownloadService = "download";
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        /// <summary>
        /// Only the download service is known here; Android returns many other system services for
        /// other names.
        /// </summary>
        public virtual object GetSystemService(string name) => name == DownloadService ? DownloadManager.Instance : null;

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers) receivers.RemoveAll(r => r.receiver == receiver);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> matching;
            lock (receivers) matching = receivers.Where(r => r.filter.Action == intent.Action).Select(r => r.receiver).ToList();
            // Receivers run synchronously on the sender's thread, unlike Android, which delivers
            // broadcasts on the main thread.
            foreach (var receiver in matching) receiver.OnReceive(this, intent);
        }

        /// <summary>
        /// Nothing starts here; the intent is only reported.
        /// </summary>
        public virtual void StartActivity(Intent intent) => Runtime.PhoneBridge.Report("intent: " + intent);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter
    {
        public IntentFilter(string action) => Action = action;
        public string Action { get; }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        /// <summary>
        /// Extras hold only long values here, unlike Android's Intent, which takes many types.
        /// </summary>
        readonly Dictionary<string, long> extras = new Dictionary<string, long>();
        Net.Uri data;
        string type;
        ActivityFlags flags;

        public Intent(string action) => Action = action;
        public string Action { get; set; }

        public Intent PutExtra(string name, long value) { extras[name] = value; return this; }
        public long GetLongExtra(string name, long defaultValue) => extras.TryGetValue(name, out var value) ? value : defaultValue;
        public Intent SetData(Net.Uri uri) { data = uri; return this; }
        public Intent SetDataAndType(Net.Uri uri, string mimeType) { data = uri; type = mimeType; return this; }
        public Intent AddFlags(ActivityFlags add) { flags |= add; return this; }

        public override string ToString() => string.Join(" ", new object[] { Action, data, type, flags == 0 ? null : (object)flags }.Where(p => p != null));
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) => this.text = text;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri($"{scheme}:{ssp}{(fragment == null ? "" : "#" + fragment)}");
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Honeycomb = 11, M = 23, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at P here, whatever the device runs.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
    }
}
