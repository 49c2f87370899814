/*
 * Sets up the Xamarin.Forms app. The constructor registers the Syncfusion license, loads the XAML,
 * copies the bundled base database on the first launch of each version, configures the shared HTTP
 * helper to show toasts on network and request errors, and shows the main page inside a navigation
 * stack. On start, the app asks the update service to check for a newer version.
 */
using Syncfusion.Licensing;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms;
using Framework.Extensions;
using XamarinFramework.Extensions;
using XamarinFramework.Services;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace LorvaRel
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    public partial class App : Xamarin.Forms.Application
    {
        IUpdateApp update = DependencyService.Get<IUpdateApp>();
        IDialogs dialogs = DependencyService.Get<IDialogs>();
        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();

            // Must run before IsFirstLaunchForCurrentVersion is read, because it records the
            // current version.
            VersionTracking.Track();

            if (VersionTracking.IsFirstLaunchForCurrentVersion)
            {
                System.Reflection.Assembly.GetExecutingAssembly().CopyFileFromAssembly(Config.BaseDBNameSource, Config.BaseDbName);
            }
            HttpClientExtensions.Init(Config.ApiBase, (s, message)=> {
                dialogs.Toast("网络错误:" + s.ToString());
            },e=> {
                dialogs.Toast("请求错误:" + e.ToString());
            });
            MainPage = new NavigationPage(new MainPage());
        }
        protected override void OnStart()
        {            
            // ApiBase ends with a slash, so the endpoint name is appended directly.
            update.CheckUpdate(Config.ApiBase + "checkupdate");
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
