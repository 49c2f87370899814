// The stood-in phone's platform: what Xamarin.Forms asks of a platform (a main thread, timers, a
// ticker for animations, sizes of native views, the assemblies to scan for [Dependency]) on a
// 360x640 screen at density 3, with no renderer. Sizes of native views are estimates.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The phone's main thread: runs posted work in order, and is the synchronization context there.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        long lastBusy = Environment.TickCount64;
        int running;

        public MainLoop(Action<Exception> crashed)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    Interlocked.Exchange(ref running, 1);
                    try { action(); }
                    catch (Exception ex) { crashed(ex); }
                    lastBusy = Environment.TickCount64;
                    Interlocked.Exchange(ref running, 0);
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;
        public void Post(Action action)
        {
            lastBusy = Environment.TickCount64;
            // Once the phone is off, timers still running post nothing more.
            if (!queue.IsAddingCompleted) try { queue.Add(action); } catch (InvalidOperationException) { }
        }
        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public T Run<T>(Func<T> work)
        {
            if (IsMainThread) return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(work()); } catch (Exception ex) { done.SetException(ex); } });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until nothing has run for quietMs, or maxMs have passed.</summary>
        public void Settle(int quietMs = 250, int maxMs = 1500)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < maxMs)
            {
                Thread.Sleep(20);
                if (queue.Count == 0 && running == 0 && Environment.TickCount64 - lastBusy >= quietMs) return;
            }
        }

        public void Stop() => queue.CompleteAdding();
    }

    sealed class PhoneTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;
        public PhoneTicker(MainLoop loop) => this.loop = loop;
        protected override void EnableTimer() => timer = new Timer(_ => loop.Post(() => SendSignals()), null, 0, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Platform.Width * Platform.Density, Platform.Height * Platform.Density);
        public override Size ScaledScreenSize => new Size(Platform.Width, Platform.Height);
        public override double ScalingFactor => Platform.Density;
    }

    public sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary in this stub, where the Android platform fills it with the
        /// device text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    public sealed class Platform : IPlatformServices
    {
        public const double Width = 360, Height = 640, Density = 3;
        readonly MainLoop loop;
        readonly Action<string> report;

        Platform(MainLoop loop, Action<string> report) { this.loop = loop; this.report = report; }

        /// <summary>Installs the headless platform for Xamarin.Forms on the given main thread.</summary>
        public static void Install(MainLoop loop, Action<string> report)
        {
            Device.PlatformServices = new Platform(loop, report);
            // Animations run on this phone's main thread, not on a phone started before it.
            Ticker.SetDefault(null);
            Device.Info = new PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        public bool IsInvokeRequired => !loop.IsMainThread;
        /// <summary>
        /// Always Light in this stub, where Android reports the theme the system is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);
        public Ticker CreateTicker() => new PhoneTicker(loop);

        public Assembly[] GetAssemblies()
        {
            // The app's Android services carry the [assembly: Dependency] registrations.
            typeof(XamarinFramework.Droid.Services.TopActivity).Assembly.GetName();
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium => 17,
            NamedSize.Large or NamedSize.Title => 22, NamedSize.Header => 18, NamedSize.Subtitle => 16, _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var http = new HttpClient();
            return new MemoryStream(await http.GetByteArrayAsync(uri, cancellationToken));
        }

        /// <summary>
        /// Gives null in this stub, where the Android platform returns an isolated storage file for
        /// the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => null;
        /// <summary>
        /// Only reports the address in this stub, where Android opens it in a browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => report("browser: " + uri);
        public void QuitApplication() => report("app quit");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Text is sized by guess from its characters, not measured by a native view: ten Latin
            // characters at size 14 are 84 wide and 18.2 tall, and with a width constraint of 50
            // they take ceil(84 / 50) = 2 lines, giving 50 by 36.4.
            Size Text(string text, double fontSize, double padX, double padY)
            {
                var width = (text ?? "").Sum(c => c > 0x2E80 ? fontSize : fontSize * 0.6) + padX;
                var lines = double.IsInfinity(widthConstraint) || width <= widthConstraint ? 1 : Math.Ceiling(width / Math.Max(1, widthConstraint));
                return new Size(Math.Min(width, double.IsInfinity(widthConstraint) ? width : widthConstraint), lines * fontSize * 1.3 + padY);
            }
            var size = view switch
            {
                Label l => Text(l.Text ?? l.FormattedText?.ToString(), l.FontSize, 0, 0),
                Button b => Text(b.Text, b.FontSize, 32, 20),
                SearchBar or Entry or Editor => new Size(200, 44),
                Slider => new Size(200, 40),
                WebView => new Size(double.IsInfinity(widthConstraint) ? Width : widthConstraint, 300),
                _ => new Size(40, 40)
            };
            return new SizeRequest(size, new Size(Math.Min(size.Width, 40), Math.Min(size.Height, 20)));
        }
    }
}
