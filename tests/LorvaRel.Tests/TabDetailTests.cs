using System.Linq;
using Newtonsoft.Json.Linq;
using LorvaRel.Library.Controls;
using Xamarin.Forms;
using Xunit;

namespace LorvaRel.Tests
{
    public class TabDetailTests
    {
        static (ApiServer.Server, Phone.Phone) OpenTab(string title, System.Action<JObject> change = null)
        {
            var (server, phone) = Phones.Home(change);
            phone.Command("tap 吉他谱");
            phone.Command("type search " + title);
            phone.Command("tap " + title);
            phone.Command("wait 300");
            return (server, phone);
        }

        /// <summary>
        /// The tab's content is a stack of images, one per drawn line.
        /// </summary>
        static Image[] Lines(Phone.Phone phone) => phone.OnMain(() => ((StackLayout)phone.Find("txtContent")).Children.Cast<Image>().ToArray());

        [Fact]
        public void OpeningATabShowsItsTitleAndOneImagePerLine()
        {
            var (server, phone) = OpenTab("小星星");
            using (server)
            using (phone)
            {
                Assert.Equal("小星星", phone.OnMain(() => ((BasePage)phone.TopPage).NavigationBar.CenterText));
                var lines = Lines(phone);
                Assert.Equal(2, lines.Length);
                Assert.All(lines, l => Assert.Equal(1080, l.WidthRequest));
                // The snap command's reply lists the images it saved.
                Assert.Contains(phone.Command("snap").Split('\n'), l => l.StartsWith("> saved") && l.EndsWith("Image.png"));
                // The loading panel must be gone once drawing ends.
                Assert.DoesNotContain("loadingPannel", phone.Screen());
                phone.NoCrash();
            }
        }

        [Fact]
        public void AMissingScoreFileIsToldAndTheLoadingGoes()
        {
            var (server, phone) = OpenTab("没有文件的谱");
            using (server)
            using (phone)
            {
                Assert.Contains("toast: 当前文件不存在", phone.Says());
                Assert.Empty(Lines(phone));
                Assert.DoesNotContain("loadingPannel", phone.Screen());
            }
        }

        [Fact]
        public void AScoreTheRendererCannotDrawIsTold()
        {
            var (server, phone) = OpenTab("七弦吉他谱");
            using (server)
            using (phone)
            {
                // A score with a seventh string makes the renderer throw, and its error text is
                // shown in the toast.
                Assert.Contains(phone.Says(), r => r.StartsWith("toast: 出错了:System.ArgumentOutOfRangeException") && r.Contains("string 7"));
                Assert.Empty(Lines(phone));
            }
        }

        [Fact]
        public void AScoreWithNoTracksIsToldWithoutACrash()
        {
            // The first tab in the data gets no tracks; the result must be a toast, no line images
            // and no crash.
            var (server, phone) = OpenTab("小星星", d => d["Tabs"][0]["Score"]["Tracks"] = new JArray());
            using (server)
            using (phone)
            {
                Assert.Contains(phone.Says(), r => r.StartsWith("toast: ") && r.Contains("out of range"));
                Assert.Empty(Lines(phone));
                Assert.DoesNotContain("loadingPannel", phone.Screen());
                phone.NoCrash();
            }
        }
    }
}
