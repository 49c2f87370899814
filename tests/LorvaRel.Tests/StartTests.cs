/*
 * Checks the home page at start: its tool buttons, the update check, the one-time database copy,
 * navigation to each tool and back, a double tap, and the website link.
 */
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace LorvaRel.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Home-page labels in the same order as the page types zipped with them below.
        /// </summary>
        static readonly string[] Tools = { "计拍器", "和弦", "音阶", "节拍器", "知识库", "吉他谱" };

        [Fact]
        public void AppStartsHomeWithToolsChecksForUpdateAndCopiesTheDatabaseOnce()
        {
            var folder = Phones.NewFolder();
            using (var phone = Phones.Start(folder: folder))
            {
                var screen = phone.Screen();
                Assert.All(Tools.Append("访问网站"), tool => Assert.Contains(tool, screen));
                Assert.Equal(typeof(LorvaRel.MainPage), phone.TopPage.GetType());
                // Phones.Start without a server points at a closed port, so the update check fails
                // with a refused connection.
                Assert.Contains(phone.Says(), r => r.StartsWith("toast: 请求错误:") && r.Contains("Connection refused"));
                // The licence notice is reported exactly once.
                Assert.Single(phone.Says(), r => r.Contains("Syncfusion licence: the key is not valid"));
                phone.NoCrash();
            }
            var db = Path.Combine(folder, "data", "Documents", "Base");
            // The first start copies Base.db from the app's resources; after the file is
            // overwritten, a second start in the same folder leaves it as it is.
            Assert.Equal(File.ReadAllBytes(db), File.ReadAllBytes(Path.Combine(TestPaths.Resources, "Base.db")));
            File.WriteAllText(db, "kept");
            using (Phones.Start(folder: folder))
                Assert.Equal("kept", File.ReadAllText(db));
        }

        [Fact]
        public void EachHomeButtonOpensItsPageAndBackReturnsHome()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                var pages = new[] { typeof(ToolsPage.BPMCounterPage), typeof(ToolsPage.ChordPage.IndexPage), typeof(ToolsPage.ScalePage.IndexPage),
                    typeof(ToolsPage.MetronomePage.IndexPage), typeof(Knowledge.IndexPage), typeof(GuitarTab.IndexPage) };
                foreach (var (tool, page) in Tools.Zip(pages))
                {
                    phone.Command("tap " + tool);
                    Assert.Equal(page, phone.TopPage.GetType());
                    phone.Command("back");
                    Assert.Equal(typeof(LorvaRel.MainPage), phone.TopPage.GetType());
                }
                phone.NoCrash();
            }
        }

        [Fact]
        public void ASecondTapWhileAPageOpensOpensNothing()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                // Both taps run in one UI-thread turn, so the second lands while the first page is
                // still opening; only that page opens, and the stack holds home plus it, 2 pages.
                phone.OnMain(() =>
                {
                    var (chord, scale) = (phone.Find("btnChord"), phone.Find("btnScale"));
                    phone.Tap(chord);
                    phone.Tap(scale);
                    return 0;
                });
                phone.Command("show");
                Assert.Equal(typeof(ToolsPage.ChordPage.IndexPage), phone.TopPage.GetType());
                Assert.Equal(2, phone.App.MainPage.Navigation.NavigationStack.Count);
            }
        }

        [Fact]
        public void WebsiteLinkOpensTheBrowser()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                phone.Command("tap 访问网站");
                Assert.Contains("browser (External): http://www.music-site.example", phone.Says());
            }
        }
    }

    static class TestPaths
    {
        /// <summary>
        /// Resolved five folders up from the test output folder, so it depends on the build layout.
        /// </summary>
        public static string Resources => Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../../../003_LorvaRel/src/LorvaRel/Resources"));
    }
}
