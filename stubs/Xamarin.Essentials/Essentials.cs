// Stand-in for Xamarin.Essentials on the stood-in phone. Preferences live in a JSON file in the
// app's data folder; what a device would show or do (open a browser, vibrate, keep the screen on)
// is reported through DeviceReports, which the phone stand-in shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Each Preferences write loads the whole file, edits one named map under a lock and writes the
    /// file back, while Get reads only the unnamed map. VersionTracking keeps the versions it has
    /// seen there, joined by '|', and Track must be called before IsFirstLaunchForCurrentVersion.
    /// Unlike the device APIs, Browser.OpenAsync opens nothing and returns true, and Vibrate only
    /// reports. PackageName is built from the assembly's company and name.
    /// </summary>
    public static class DeviceReports
    {
        public static event Action<string> Reported;
        internal static void Report(string what) => Reported?.Invoke(what);
    }

    public static class Preferences
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "preferences.json");

        static Dictionary<string, Dictionary<string, string>> Load() =>
            File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath)) : new Dictionary<string, Dictionary<string, string>>();

        static void Change(string sharedName, Action<Dictionary<string, string>> change)
        {
            lock (gate)
            {
                var all = Load();
                if (!all.TryGetValue(sharedName ?? "", out var values)) all[sharedName ?? ""] = values = new Dictionary<string, string>();
                change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (gate)
                return Load().TryGetValue("", out var values) && values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value) => Change("", v => v[key] = value);
        public static void Remove(string key) => Change("", v => v.Remove(key));
        public static void Clear(string sharedName) => Change(sharedName, v => v.Clear());
    }

    public static class VersionTracking
    {
        const string Key = "VersionTracking.Versions";
        static bool? firstLaunchForCurrentVersion;

        public static void Track()
        {
            var seen = Preferences.Get(Key, "").Split('|');
            firstLaunchForCurrentVersion = !seen.Contains(AppInfo.VersionString);
            if (firstLaunchForCurrentVersion == true) Preferences.Set(Key, string.Join("|", seen.Append(AppInfo.VersionString).Where(s => s != "")));
        }

        public static bool IsFirstLaunchForCurrentVersion =>
            firstLaunchForCurrentVersion ?? throw new InvalidOperationException("VersionTracking.Track has not been called.");
    }

    public static class AppInfo
    {
        static Assembly App => Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
        public static string Name => App.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
        public static string VersionString => App.GetName().Version.ToString();
        public static string PackageName => $"com.{App.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company}.{App.GetName().Name}".ToLowerInvariant();
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            DeviceReports.Report($"browser ({launchMode}): {uri}");
            return Task.FromResult(true);
        }
    }

    public static class Vibration
    {
        public static void Vibrate() => DeviceReports.Report("vibrate 500 ms");
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        static bool keepScreenOn;

        public static DisplayInfo MainDisplayInfo =>
            new DisplayInfo(Device.Info.PixelScreenSize.Width, Device.Info.PixelScreenSize.Height, Device.Info.ScalingFactor);

        public static bool KeepScreenOn
        {
            get => keepScreenOn;
            set
            {
                if (keepScreenOn != value) DeviceReports.Report($"keep screen on: {value}");
                keepScreenOn = value;
            }
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public override string ToString() => name ?? "";
    }
}
