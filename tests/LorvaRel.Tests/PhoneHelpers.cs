using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

// The app, its settings and the HTTP helpers keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorvaRel.Tests
{
    static class Phones
    {
        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "lorvarel-phone-" + Guid.NewGuid().ToString("N"));

        /// <summary>A phone whose server settings point at the given stand-in server, or at a closed port.</summary>
        public static Phone.Phone Start(ApiServer.Server server = null, string folder = null) =>
            new Phone.Phone(server?.ApiBase ?? $"http://127.0.0.1:{LocalServer.FreePort()}/api/", server?.FilesBase, folder ?? NewFolder());

        /// <summary>The server stand-in over its data file, changed as a test needs.</summary>
        public static ApiServer.Server Server(Action<JObject> change = null)
        {
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            change?.Invoke(data);
            var file = Path.Combine(NewFolder() + ".json");
            File.WriteAllText(file, data.ToString());
            return new ApiServer.Server(LocalServer.FreePort(), file);
        }

        /// <summary>A phone started against a server whose update is not newer, so no dialog covers the home page.</summary>
        public static (ApiServer.Server, Phone.Phone) Home(Action<JObject> change = null)
        {
            var server = Server(d => { d["Latest"]["Version"] = "1.0.0.0"; change?.Invoke(d); });
            return (server, Start(server));
        }

        /// <summary>A started phone on one of the home page's tools, its saved settings cleared first
        /// and the database it copied changed as a test needs.</summary>
        public static Phone.Phone Open(string tool, string settingKey, Action<SQLiteConnection> changeDatabase = null)
        {
            new XamarinFramework.Extensions.SettingsExtensions().Remove(settingKey);
            var folder = NewFolder();
            var phone = Start(folder: folder);
            if (changeDatabase != null)
                using (var db = new SQLiteConnection(Path.Combine(folder, "data", "Documents", "Base"))) changeDatabase(db);
            phone.Command("tap " + tool);
            return phone;
        }

        public static string[] Says(this Phone.Phone phone) { lock (phone.Reports) return phone.Reports.ToArray(); }

        /// <summary>Two taps on the page's close button before it has gone.</summary>
        public static void CloseTwice(this Phone.Phone phone) =>
            phone.OnMain(() => { var close = phone.Find("Close.png"); phone.Tap(close); phone.Tap(close); return 0; });

        public static void NoCrash(this Phone.Phone phone) => Assert.DoesNotContain(phone.Says(), r => r.StartsWith("crash") || r.StartsWith("command failed"));
    }
}
