using System.IO;
using System.Linq;
using Framework.Extensions;
using Xunit;

namespace LorvaRel.Tests
{
    public class KnowledgeAndTabTests
    {
        [Fact]
        public void KnowledgeListsCategoriesPagesRefreshesAndEnds()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                var screen = phone.Command("tap 知识库");
                Assert.Contains("listCategory: *基础乐理* | 吉他入门 | 扫弦技巧", screen);
                // The first page holds 5 items, one more request brings 7, and a further one finds
                // nothing and toasts instead.
                Assert.Contains("listKnowledge: 5 items", screen);
                Assert.Contains("listKnowledge: 7 items", phone.Command("more listKnowledge"));
                phone.Command("more listKnowledge");
                Assert.Equal("toast: 没数据了", phone.Says().Last());
                screen = phone.Command("pick listCategory 1");
                Assert.Contains("listKnowledge: 2 items", screen);
                Assert.Contains("Label: 如何选择第一把吉他", screen);
                // Pulling to refresh reloads the chosen category, which still has 2 items.
                Assert.Contains("listKnowledge: 2 items", phone.Command("pull pullToRefresh"));
                phone.NoCrash();
            }
        }

        [Fact]
        public void KnowledgeArticleOpensAndCloses()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                phone.Command("tap 知识库");
                var screen = phone.Command("tap 认识五线谱");
                Assert.Equal(typeof(Knowledge.DetailPage), phone.TopPage.GetType());
                foreach (var shown in new[] { "txtTitle: 认识五线谱", "txtCreatetime: 2019-05-14", "txtPageView: 128", "txtContent: <h1>认识五线谱</h1><p>第5课: 认识五线谱。</p>" })
                    Assert.Contains(shown, screen);
                phone.Command("tap Close.png");
                Assert.Equal(typeof(Knowledge.IndexPage), phone.TopPage.GetType());
            }
        }

        [Fact]
        public void AFailedRequestShowsTheServersMessage()
        {
            // A different SignKey on the server makes it reject the phone's requests; the toast
            // carries the server's own message, and refreshing and paging after it must not crash.
            using var server = Phones.Server(d => { d["SignKey"] = "another key"; d["Latest"]["Version"] = "1.0.0.0"; });
            using var phone = Phones.Start(server);
            phone.Command("tap 知识库");
            Assert.Equal("toast: 签名错误", phone.Says().Last());
            phone.Command("pull pullToRefresh");
            phone.Command("more listKnowledge");
            phone.NoCrash();
        }

        [Fact]
        public void WithNoServerTheListsOpenEmptyAfterTheRequestError()
        {
            // With no server the phone points at a closed port: the lists still open, empty, after
            // a request-error toast.
            using var phone = Phones.Start();
            phone.Command("tap 知识库");
            Assert.Equal(typeof(Knowledge.IndexPage), phone.TopPage.GetType());
            phone.Command("pull pullToRefresh");
            phone.Command("back");
            phone.Command("tap 吉他谱");
            Assert.Equal(typeof(GuitarTab.IndexPage), phone.TopPage.GetType());
            Assert.Contains(phone.Says(), r => r.StartsWith("toast: 请求错误:"));
            phone.NoCrash();
        }

        [Fact]
        public void TabListSearchesPagesAndOpensATab()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
            {
                Assert.Contains("listTab: 5 items", phone.Command("tap 吉他谱"));
                // Tabs page the same way: 5, then 8, then a toast.
                Assert.Contains("listTab: 8 items", phone.Command("more listTab"));
                phone.Command("more listTab");
                Assert.Equal("toast: 没数据了", phone.Says().Last());
                Assert.Contains("listTab: 5 items", phone.Command("pull pullToRefresh"));
                // Typing in search filters the list to the 2 matching tabs.
                var screen = phone.Command("type search 欢乐");
                Assert.Contains("listTab: 2 items", screen);
                Assert.Contains("Label: 欢乐颂(简易版)", screen);
                phone.Command("tap 欢乐颂");
                Assert.Equal(typeof(GuitarTab.DetailPage), phone.TopPage.GetType());
                phone.NoCrash();
            }
        }
    }

    public class UpdateTests
    {
        [Fact]
        public void OptionalUpdateDownloadsAfterPermissionAndStartsTheInstall()
        {
            // The unchanged data serves a newer version, so the update dialog shows at start.
            using var server = Phones.Server();
            using var phone = Phones.Start(server);
            Assert.Contains("dialog: [吉他公园新版本 1.1.0 提醒] 新增音阶练习, 修正已知问题 | 立即更新 | 下次再说", phone.Screen());
            // Updating first asks for the storage permission.
            Assert.Contains("| 允许 | 拒绝", phone.Command("tap 立即更新"));
            phone.Command("tap 允许");
            phone.Command("wait 1500");
            var apk = Path.Combine(phone.OutputFolder, "storage", "Download", "com.evderix.lorvarel.apk");
            // After 1.5 s the downloaded package, 65536 bytes, is in the phone's download folder,
            // its progress dialog is closed and an install intent for that file has been sent.
            Assert.Equal(65536, new FileInfo(apk).Length);
            Assert.Contains(phone.Says(), r => r.StartsWith("dialog closed: [吉他公园1.1.0] 下载中..."));
            Assert.Contains($"intent: android.intent.action.VIEW file://{apk} application/vnd.android.package-archive NewTask", phone.Says());
        }

        [Fact]
        public void AFailedDownloadClosesItsProgressDialog()
        {
            // The handler reads url on each request, so it can be set after the server exists and
            // its port is known.
            string url = null;
            // Only the update check answers; the package URL gets 404, so the download fails.
            using var server = new LocalServer((method, path, body) => path == "/api/checkupdate"
                ? (200, new { AppUpdateNo = "1.1.0", AppUpdateInfo = "新", AppUpdateUrl = url + "missing.apk", IsForceUpdate = false, IsNewVersion = true }.ToJson())
                : (404, "missing"));
            url = server.Url;
            using var phone = new Phone.Phone(server.Url + "api/", null, Phones.NewFolder());
            phone.Command("tap 立即更新");
            phone.Command("tap 允许");
            phone.Command("wait 2500");
            Assert.Contains(phone.Says(), r => r.StartsWith("dialog closed: [吉他公园1.1.0] 下载中..."));
            phone.NoCrash();
        }

        [Fact]
        public void ForcedUpdateWithPermissionRefusedLeadsToTheAppSettings()
        {
            using var server = Phones.Server(d => d["Latest"]["IsForceUpdate"] = true);
            using var phone = Phones.Start(server);
            // A forced update offers only the update button.
            Assert.EndsWith("修正已知问题 | 立即更新", phone.Screen().Split('\n').Single(l => l.StartsWith("dialog:")));
            phone.Command("tap 立即更新");
            // Refusing the permission on a forced update brings a dialog whose one button opens
            // the app's system settings.
            Assert.Contains("dialog: [请确认] 您拒绝了App更新所需的访问存储卡的权限，请确认!! | 前去设置", phone.Command("tap 拒绝"));
            phone.Command("tap 前去设置");
            Assert.Equal("intent: android.settings.APPLICATION_DETAILS_SETTINGS package:com.evderix.lorvarel NewTask", phone.Says().Last());
        }

        [Fact]
        public void NoPromptWhenTheServersVersionIsNotNewer()
        {
            var (server, phone) = Phones.Home();
            using (server)
            using (phone)
                Assert.DoesNotContain("dialog:", phone.Screen());
        }
    }
}
