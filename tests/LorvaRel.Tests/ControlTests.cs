/*
 * Tests the XamarinFramework controls and the LedBeat view by putting each one on a page of a
 * started phone and driving it on the main thread. Showing builds the view inside phone.OnMain,
 * pushes a ContentPage that holds it, sends "show", and returns both the phone and the view. Each
 * test disposes the phone with a using declaration. Code that touches a view runs inside OnMain
 * lambdas, which return a value (often 0) so OnMain can pass a result back. Assertions on counters
 * and properties come after those calls return.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using XamarinFramework.Controls;
using Xunit;

namespace LorvaRel.Tests
{
    /// <summary>The XamarinFramework controls no page places, on the phone's platform.</summary>
    public class ControlTests
    {
        /// <summary>Shows the view on a page of its own on a started phone.</summary>
        static (Phone.Phone, T) Showing<T>(System.Func<T> create) where T : View
        {
            var phone = Phones.Start();
            // The view is built through OnMain, the same route every later touch of it takes in
            // these tests.
            var view = phone.OnMain(create);
            phone.OnMain(() => phone.App.MainPage.Navigation.PushAsync(new ContentPage { Content = view }));
            // Sent only after the page holding the view has been pushed. Screen reads and taps in
            // the tests act on this page.
            phone.Command("show");
            return (phone, view);
        }

        [Fact]
        public void InfiniteListViewLoadsMoreWhenItsLastItemAppears()
        {
            var loads = 0;
            var canLoad = true;
            // The command's CanExecute reads canLoad, so setting canLoad to false later blocks
            // further loads. loads counts how many times the command ran.
            var (phone, list) = Showing(() => new InfiniteListView { ItemsSource = new List<string> { "a", "b", "c" }, LoadMoreCommand = new Command(() => loads++, () => canLoad) });
            using var _ = phone;
            phone.OnMain(() =>
            {
                IListViewController controller = list;
                // The first item appearing is not the last item, so no load is expected from it.
                controller.SendCellAppearing(list.TemplatedItems[0]);
                // The last item (index 2) appears while canLoad is true. This is the one load the
                // final assertion counts.
                controller.SendCellAppearing(list.TemplatedItems[2]);
                canLoad = false;
                // The same last item appears again after canLoad is false. With CanExecute false,
                // loads must stay at 1.
                controller.SendCellAppearing(list.TemplatedItems[2]);
                return 0;
            });
            Assert.Equal(1, loads);
        }

        [Fact]
        public void MaskTopShowsHidesAndHidesOnATapOfItsMask()
        {
            var hidden = 0;
            // The MaskTop sits inside an AbsoluteLayout and is read back below as Children[0].
            var (phone, layout) = Showing(() => new AbsoluteLayout { Children = { new MaskTop() } });
            using var _ = phone;
            var mask = (MaskTop)layout.Children[0];
            // Attached before any Show or Hidden call, so every OnHidden raised in the test is
            // counted.
            mask.OnHidden += (s, e) => hidden++;
            phone.OnMain(() =>
            {
                // Show and Hidden are each called twice, so the visibility checks cover repeated
                // calls too.
                mask.Show();
                mask.Show();
                Assert.True(mask.IsVisible);
                mask.Hidden();
                mask.Hidden();
                Assert.False(mask.IsVisible);
                mask.Show();
                // Children[1] of the mask is the part the test taps. After the tap the mask must
                // be hidden, and the two Hidden calls plus this tap together leave the OnHidden
                // count at 1.
                phone.Tap(mask.Children[1]);
                return 0;
            });
            Assert.False(mask.IsVisible);
            Assert.Equal(1, hidden);
        }

        [Fact]
        public void SwitchFillsItsSegmentsAndTogglesWithThem()
        {
            var (phone, toggle) = Showing(() => new XamarinFramework.Controls.Switch());
            using var _ = phone;
            // The rendered screen must list the switch's two segment labels, with 关 first.
            Assert.Contains("Switch: 关 | 开", phone.Screen());
            // Setting IsToggled to true moves the selection to index 1, and false moves it back to
            // 0.
            phone.OnMain(() => toggle.IsToggled = true);
            Assert.Equal(1, toggle.SelectedIndex);
            phone.OnMain(() => toggle.IsToggled = false);
            Assert.Equal(0, toggle.SelectedIndex);
            // The last Label among the switch's descendants is its second segment. Tapping it must
            // turn IsToggled on, as seen through both the CLR property and the bindable property.
            phone.OnMain(() => { phone.Tap(((IElementController)toggle).Descendants().OfType<Label>().Last()); return 0; });
            Assert.True(toggle.IsToggled);
            Assert.True((bool)toggle.GetValue(XamarinFramework.Controls.Switch.IsToggledProperty));
        }

        [Fact]
        public void ANavigationBarTemplateReplacesTheOneBefore()
        {
            // All three slots are set to ItemType.Template, so each is filled from its template
            // property.
            var (phone, bar) = Showing(() => new NavigationBar { CenterType = ItemType.Template, LeftType = ItemType.Template, RightType = ItemType.Template });
            using var _ = phone;
            DataTemplate Template(string text) => new DataTemplate(() => new Label { Text = text });
            // Collects the Text of every Label under the bar, read on the main thread.
            string[] Texts() => phone.OnMain(() => ((IElementController)bar).Descendants().OfType<Label>().Select(l => l.Text).ToArray());
            phone.OnMain(() =>
            {
                // Each slot gets two templates in a row. Only the second Label of each slot may
                // remain, which gives c2, l2 and r2.
                bar.CenterItemTemplate = Template("c1");
                bar.CenterItemTemplate = Template("c2");
                bar.LeftItemTemplate = Template("l1");
                bar.LeftItemTemplate = Template("l2");
                bar.RightItemTemplate = Template("r1");
                bar.RightItemTemplate = Template("r2");
                return 0;
            });
            // The texts are sorted first, so only which labels exist is checked, not their order.
            Assert.Equal(new[] { "c2", "l2", "r2" }, Texts().OrderBy(t => t));
            // Setting every template to null must remove all template Labels from the bar.
            phone.OnMain(() => { bar.CenterItemTemplate = null; bar.LeftItemTemplate = null; bar.RightItemTemplate = null; return 0; });
            Assert.Empty(Texts());
        }

        [Fact]
        public void AResizedLedIsPaintedAgain()
        {
            // A LedBeat with a single Strong state. Its first child is expected to be an
            // SKCanvasView.
            var (phone, leds) = Showing(() => new LorvaRel.Library.Controls.LedBeat { Config = new List<LorvaRel.Library.Controls.LedBeat.LedState> { LorvaRel.Library.Controls.LedBeat.LedState.Strong } });
            using var _ = phone;
            var light = (SkiaSharp.Views.Forms.SKCanvasView)leds.Children[0];
            // Copies the canvas snapshot into a bitmap and reports whether any pixel has nonzero
            // alpha, meaning something was drawn. The bitmap is disposed by the using declaration.
            bool Painted() => phone.OnMain(() => { using var bitmap = SkiaSharp.SKBitmap.FromImage(light.Snapshot); return bitmap.Pixels.Any(p => p.Alpha > 0); });
            Assert.True(Painted());
            // A new 200 by 100 layout must still leave drawn pixels on the canvas.
            phone.OnMain(() => { leds.Layout(new Rectangle(0, 0, 200, 100)); return 0; });
            Assert.True(Painted());
        }

        [Fact]
        public void ImageResourceExtensionLoadsTheNamedResourceOfItsAssembly()
        {
            using var phone = Phones.Start();
            // With no Source set, ProvideValue returns null.
            Assert.Null(new ImageResourceExtension().ProvideValue(null));
            // The resource is looked up by its full dotted name. The result, cast to
            // StreamImageSource, is read to its end and compared byte for byte with the file of
            // the same name under TestPaths.Resources.
            var source = (StreamImageSource)new ImageResourceExtension { Source = "LorvaRel.Resources.Base.db" }.ProvideValue(null);
            using var stream = source.Stream(CancellationToken.None).Result;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            Assert.Equal(File.ReadAllBytes(Path.Combine(TestPaths.Resources, "Base.db")), copy.ToArray());
        }
    }
}
