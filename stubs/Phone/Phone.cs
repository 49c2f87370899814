// The stood-in phone: starts the real app on the headless platform, shows its screen as text and
// delivers touch commands as a finger would (taps, typing, picking list items, sliding, pulling,
// scrolling to a list's end, the back button). The program (Program.cs) and the tests share it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Runtime;
using LorvaRel;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRangeSlider.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using XamarinFramework.Droid.Services;

namespace Phone
{
    /// <summary>The platform's activity: hands permission results on to the app's permission service.</summary>
    sealed class MainActivity : Android.App.Activity
    {
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) =>
            PermissionsService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    /// <summary>Passes what is written to standard error on, and reports each line.</summary>
    sealed class ReportingWriter : TextWriter
    {
        readonly TextWriter inner;
        readonly Action<string> report;
        readonly StringBuilder line = new StringBuilder();
        public ReportingWriter(TextWriter inner, Action<string> report) { this.inner = inner; this.report = report; }
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char value)
        {
            inner.Write(value);
            if (value != '\n') { line.Append(value); return; }
            report(line.ToString().TrimEnd('\r'));
            line.Clear();
        }
    }

    public sealed class Phone : IDisposable
    {
        public MainLoop Loop { get; }
        public App App { get; private set; }
        public string OutputFolder { get; }
        public List<string> Reports { get; } = new List<string>();
        readonly TextWriter error = Console.Error;
        int shown, snaps;
        Page appeared;

        public Phone(string apiBase = null, string filesBase = null, string outputFolder = null)
        {
            OutputFolder = Path.GetFullPath(outputFolder ?? "phone-out");
            var data = Path.Combine(OutputFolder, "data");
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data);
            PhoneBridge.StorageFolder = Path.Combine(OutputFolder, "storage");
            PhoneBridge.OutputFolder = OutputFolder;
            PhoneBridge.Reported += Report;
            DeviceReports.Reported += Report;
            Console.SetError(new ReportingWriter(error, Report));
            Loop = new MainLoop(ex => Report("crash: " + ex));
            Loop.Run(() =>
            {
                Platform.Install(Loop, Report);
                if (apiBase != null) Config.ApiBase = apiBase;
                if (filesBase != null) Config.FilesBase = filesBase;
                var activity = new MainActivity();
                TopActivity.Activity = activity;
                Android.App.Application.Context = activity;
                App = new App();
                // What a renderer does for each view it shows: the view is on the platform, so it
                // can be measured and laid out.
                foreach (var view in App.Descendants().OfType<VisualElement>()) view.IsPlatformEnabled = true;
                App.DescendantAdded += (s, e) => { if (e.Element is VisualElement view) view.IsPlatformEnabled = true; };
                App.SendStart();
                return 0;
            });
            Refresh();
        }

        void Report(string what)
        {
            lock (Reports) Reports.Add(what);
        }

        /// <summary>The page on top: the last modal page, else the navigation stack's current page.</summary>
        public Page TopPage
        {
            get
            {
                var page = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
                return page;
            }
        }

        /// <summary>Lets the app's work finish, lays the top page out on the screen and tells it it appears.</summary>
        void Refresh()
        {
            Loop.Settle();
            Loop.Run(() =>
            {
                var top = TopPage;
                if (top != appeared)
                {
                    appeared?.SendDisappearing();
                    appeared = top;
                    top.Layout(new Rectangle(0, 0, Platform.Width, Platform.Height));
                    top.SendAppearing();
                }
                top.ForceLayout();
                return 0;
            });
            Loop.Settle();
        }

        public T OnMain<T>(Func<T> work) => Loop.Run(work);

        /// <summary>Runs one touch command and returns the screen after it.</summary>
        public string Command(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return Screen();
            try
            {
                // Waiting happens off the main thread, so the app's work goes on meanwhile.
                if (parts[0] == "wait")
                    System.Threading.Thread.Sleep(int.Parse(parts[1]));
                else
                    Loop.Run(() => { Do(parts); return 0; });
            }
            catch (Exception ex)
            {
                Report("command failed: " + ex.Message);
            }
            Refresh();
            return Screen();
        }

        void Do(string[] p)
        {
            string Arg(int i) => p.Length > i ? p[i] : throw new ArgumentException($"'{p[0]}' needs more words");
            switch (p[0])
            {
                case "show": break;
                case "tap": Tap(Arg(1) + (p.Length > 2 ? " " + p[2] : "")); break;
                case "type": TypeText(Find(Arg(1)), p.Length > 2 ? p[2] : ""); break;
                case "pick": Pick(Find(Arg(1)), int.Parse(Arg(2))); break;
                case "slide": Slide(Find(Arg(1)), double.Parse(Arg(2))); break;
                case "pull": Pan((View)Find(Arg(1)), 0, 200); break;
                case "more": ScrollToEnd(Find(Arg(1))); break;
                case "back": Back(); break;
                case "snap": Snap(); break;
                default: throw new ArgumentException("unknown command " + p[0]);
            }
        }

        // ---- the screen ----

        /// <summary>The visible views of the top page in tree order, with the names the page's code gives them.</summary>
        IEnumerable<(Element element, string name, int depth)> Visible()
        {
            var names = new Dictionary<Element, string>();
            var result = new List<(Element, string, int)>();
            void Walk(Element element, int depth)
            {
                if (element is VisualElement v && !v.IsVisible) return;
                for (var type = element.GetType(); type != null && type.Assembly == typeof(App).Assembly; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (field.GetValue(element) is Element named && !names.ContainsKey(named))
                            names[named] = field.Name;
                result.Add((element, names.TryGetValue(element, out var name) ? name : null, depth));
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child, depth + 1);
            }
            Walk(TopPage, 0);
            return result;
        }

        static string File(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            StreamImageSource => "(image)",
            null => null,
            _ => source.ToString()
        };

        static string Describe(Element element) => element switch
        {
            Label l => l.Text,
            Button b => $"[{b.Text}]" + (b is SfButton s && s.BackgroundImage != null ? " " + File(s.BackgroundImage) : ""),
            SearchBar s => string.IsNullOrEmpty(s.Text) ? $"({s.Placeholder})" : s.Text,
            Entry e => string.IsNullOrEmpty(e.Text) ? $"({e.Placeholder})" : e.Text,
            Image i => File(i.Source),
            SfSwitch w => w.IsOn == true ? "on" : "off",
            SfSegmentedControl g => string.Join(" | ", (g.ItemsSource ?? new object[0]).Cast<object>().Select((x, n) => n == g.SelectedIndex ? $"*{x}*" : x?.ToString())),
            SfListView list => $"{(list.ItemsSource ?? new object[0]).Cast<object>().Count()} items" + (list.SelectedItem != null ? $", selected #{list.GetSelectedIndex()}" : ""),
            SfRangeSlider r => r.Value.ToString(),
            WebView w when w.Source is HtmlWebViewSource html => html.Html,
            SKCanvasView c => $"canvas {c.Width}x{c.Height}",
            _ => null
        };

        public string Screen() => Loop.Run(() =>
        {
            var text = new StringBuilder($"== {TopPage.GetType().FullName}\n");
            foreach (var (element, name, depth) in Visible())
            {
                var value = Describe(element);
                if (value == null && name == null) continue;
                text.Append(new string(' ', Math.Min(depth, 20))).Append(element.GetType().Name);
                if (name != null) text.Append('#').Append(name);
                if (value != null) text.Append(": ").Append(value.Replace("\n", " "));
                text.Append('\n');
            }
            lock (PhoneBridge.OpenDialogs)
                foreach (var dialog in PhoneBridge.OpenDialogs) text.Append("dialog: ").Append(dialog).Append('\n');
            lock (Reports)
            {
                foreach (var report in Reports.Skip(shown)) text.Append("> ").Append(report.Split('\n')[0].TrimEnd()).Append('\n');
                shown = Reports.Count;
            }
            return text.ToString();
        });

        // ---- touches ----

        /// <summary>The views named key or, failing that, showing it (text or image file), in screen order.</summary>
        List<Element> Matching(string key)
        {
            var visible = Visible().ToList();
            var named = visible.Where(v => v.name == key).Select(v => v.element).ToList();
            return named.Any() ? named : visible.Select(v => v.element).Where(e => e switch
            {
                Button b => b.Text == key || b is SfButton s && File(s.BackgroundImage) == key,
                Image i => File(i.Source) == key,
                Label l => l.Text == key,
                _ => false
            }).ToList();
        }

        public Element Find(string key, int which = 0) =>
            Matching(key).ElementAtOrDefault(which) ?? throw new ArgumentException("nothing on the screen is called " + key + (which > 0 ? $" (match {which})" : ""));

        void Tap(string key)
        {
            lock (PhoneBridge.OpenDialogs)
            {
                var button = PhoneBridge.OpenDialogs.AsEnumerable().Reverse().SelectMany(d => d.Buttons).FirstOrDefault(b => b.Key == key);
                if (button.Value != null) { button.Value(); return; }
                if (PhoneBridge.OpenDialogs.Any()) throw new InvalidOperationException("a dialog covers the screen");
            }
            // "NAME N" is the N-th match of NAME, unless a view shows "NAME N" itself.
            var space = key.LastIndexOf(' ');
            Tap(space > 0 && int.TryParse(key[(space + 1)..], out var which) && !Matching(key).Any() ? Find(key[..space], which) : Find(key));
        }

        public void Tap(Element target)
        {
            for (var e = target; e is VisualElement v; e = e.Parent)
                if (!v.IsEnabled) throw new InvalidOperationException("disabled");
            if (target is Button button)
            {
                IButtonController controller = button;
                controller.SendPressed();
                controller.SendReleased();
                controller.SendClicked();
                return;
            }
            if (target is SKCanvasView canvas && canvas.EnableTouchEvents)
            {
                // A single press at the canvas centre, released only when handled, since
                // SkiaSharp's view delivers no further touches after an unhandled press.
                var touch = new SKTouchEventArgs(1, SKTouchAction.Pressed, new SKPoint((float)canvas.Width / 2, (float)canvas.Height / 2), true);
                ((ISKCanvasViewController)canvas).OnTouch(touch);
                if (touch.Handled) ((ISKCanvasViewController)canvas).OnTouch(new SKTouchEventArgs(1, SKTouchAction.Released, touch.Location, false));
                return;
            }
            // Only the first tap recognizer up the tree fires, once, whatever its
            // NumberOfTapsRequired; on a phone a double-tap recognizer needs two taps.
            for (var e = target; e != null; e = e.Parent)
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            throw new InvalidOperationException("nothing happens on a tap there");
        }

        IEnumerable<Element> Descendants(Element root) => ((IElementController)root).Descendants();

        void Pick(Element control, int index) =>
            Tap(Descendants(control).OfType<View>().Where(v => v.IsVisible && !v.InputTransparent
                && (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || v is SKCanvasView canvas && canvas.EnableTouchEvents)).ElementAt(index));

        void TypeText(Element target, string text)
        {
            switch (target)
            {
                case SearchBar search:
                    // The whole text arrives at once, so TextChanged fires once rather than once
                    // per keystroke.
                    search.Text = text;
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
                case Entry entry:
                    entry.Text = text;
                    ((IEntryController)entry).SendCompleted();
                    break;
                default: throw new InvalidOperationException("no keyboard there");
            }
        }

        void Slide(Element target, double value)
        {
            var slider = target as Slider ?? Descendants(target).OfType<Slider>().First();
            // Value is set directly, without the DragStarted and DragCompleted that a finger on a
            // real slider raises.
            slider.Value = value;
        }

        /// <summary>A finger dragged across the view by dx, dy in a few moves.</summary>
        public void Pan(View view, double dx, double dy)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault() is PanGestureRecognizer pan)
                {
                    pan.SendPanStarted(v, 1);
                    for (var step = 1; step <= 4; step++) pan.SendPan(v, dx * step / 4, dy * step / 4, 1);
                    pan.SendPanCompleted(v, 1);
                    return;
                }
            throw new InvalidOperationException("nothing can be dragged there");
        }

        void ScrollToEnd(Element target)
        {
            // At the end already, the finger pushes on past it a little, as it can on a phone.
            var scroll = target as ScrollView ?? Descendants(target).OfType<ScrollView>().First();
            var horizontal = scroll.Orientation == ScrollOrientation.Horizontal;
            var end = Math.Max(0, horizontal ? scroll.ContentSize.Width - scroll.Width : scroll.ContentSize.Height - scroll.Height);
            if ((horizontal ? scroll.ScrollX : scroll.ScrollY) == end) end += 0.5;
            ((IScrollViewController)scroll).SetScrolledPosition(horizontal ? end : 0, horizontal ? 0 : end);
        }

        void Back()
        {
            // When no page handles Back, the modal page on top is popped; at the root a phone
            // would close the app, but here it is only reported and the app keeps running.
            var navigation = App.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
            {
                if (!navigation.ModalStack.Last().SendBackButtonPressed()) navigation.PopModalAsync();
            }
            else if (!App.MainPage.SendBackButtonPressed())
                Report("back on the home page: the app closes");
        }

        void Snap()
        {
            foreach (var (element, name, _) in Visible())
            {
                byte[] png = element switch
                {
                    SKCanvasView canvas when canvas.Snapshot != null => OnBackground(canvas),
                    Image image when image.Source is StreamImageSource stream => Read(stream),
                    _ => null
                };
                if (png == null) continue;
                var path = Path.Combine(OutputFolder, $"snap-{++snaps:000}-{name ?? element.GetType().Name}.png");
                System.IO.File.WriteAllBytes(path, png);
                Report("saved " + path);
            }
        }

        /// <summary>The canvas as the screen shows it: over the colour of what lies behind it.</summary>
        static byte[] OnBackground(SKCanvasView canvas)
        {
            var behind = Color.Black;
            for (Element e = canvas; e != null; e = e.Parent)
                if (e is VisualElement v && v.BackgroundColor.A > 0) { behind = v.BackgroundColor; break; }
            using var surface = SKSurface.Create(new SKImageInfo(canvas.Snapshot.Width, canvas.Snapshot.Height));
            surface.Canvas.Clear(behind.ToSKColor());
            surface.Canvas.DrawImage(canvas.Snapshot, 0, 0);
            using var image = surface.Snapshot();
            return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>The image's bytes, read off the main loop that the source's own awaits come back to; null when it has no stream.</summary>
        static byte[] Read(IStreamImageSource source)
        {
            using var stream = System.Threading.Tasks.Task.Run(() => source.GetStreamAsync()).GetAwaiter().GetResult();
            if (stream == null) return null;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        public void Dispose()
        {
            PhoneBridge.Reported -= Report;
            DeviceReports.Reported -= Report;
            Console.SetError(error);
            Loop.Stop();
        }
    }
}
