/*
 * Drives the metronome, the BPM counter and the metronome pointer through a simulated phone, using
 * text commands whose replies are the screen's text. Tests check that screen, the phone's reports
 * and the settings saved in the store. Phones.Open clears the metronome setting first, so each
 * metronome test starts at 4/4 and tempo 60, while the BPM tests start from home with
 * Phones.Start. Controls are looked up and tapped inside OnMain, which runs code on the phone's UI
 * thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LorvaRel.Library;
using LorvaRel.Library.Controls;
using LorvaRel.Models;
using Xamarin.Forms;
using Xunit;
using static LorvaRel.Library.Controls.LedBeat;

namespace LorvaRel.Tests
{
    public class MetronomeTests
    {
        static Phone.Phone MetronomePage() => Phones.Open("节拍器", "MetronomeSetting");

        [Fact]
        public void ShowsAndSavesBeatNoteTempoEffectAndRhythm()
        {
            using var phone = MetronomePage();
            var screen = phone.Screen();
            Assert.Contains("txtBeatNote: 4/4", screen);
            Assert.Contains("lblTempoName: 小广版", screen);
            Assert.Contains("sliderTempo: 60", screen);
            phone.Command("tap Add.png 0");
            phone.Command("tap Add.png 1");
            // Command returns the screen after the action, so asserting on its reply checks the
            // redraw right away.
            Assert.Contains("txtBeatNote: 5/8", phone.Command("tap Minus.png 2"));
            Assert.Contains("lblTempoName: 广板", phone.Command("pick listEffect 2"));
            phone.Command("pick listRhythm 8");
            phone.Command("slide sliderTempo 250");
            // The slider is at 250, and one more Add on the tempo brings it round to 20, as the
            // saved tuple shows.
            phone.Command("tap Add.png 2");
            // A new MetronomeSetting reads the saved values from the store rather than from the
            // page.
            var saved = new MetronomeSetting().Instance();
            Assert.Equal((5, 8, 20, 2, 8), (saved.Beat, saved.Note, saved.Tempo, saved.Effect, saved.Rhythm));
            // Five Minus taps from 5 go 4, 3, 2, 1, then 16, so the beat wraps from its lowest
            // value round to 16.
            for (var i = 0; i < 5; i++) phone.Command("tap Minus.png 0");
            for (var i = 0; i < 3; i++) phone.Command("tap Add.png 1");
            Assert.Contains("txtBeatNote: 16/1", phone.Screen());
            phone.Command("back");
            // Reopening from home builds the page from the saved settings, so 16/1 here shows that
            // the taps after the first save were stored too.
            screen = phone.Command("tap 节拍器");
            Assert.Contains("txtBeatNote: 16/1", screen);
            Assert.Contains("sliderTempo: 20", screen);
            Assert.Contains("listEffect: 3 items, selected #2", screen);
            Assert.Equal(16, phone.OnMain(() => ((LedBeat)phone.Find("ledBeat")).Config.Count));
        }

        [Fact]
        public void PlayLoopsOneBarWithTheLedsAndTimerUntilStopOrLeaving()
        {
            using var phone = MetronomePage();
            Assert.Contains("btnPlay: [停止]", phone.Command("tap 开始"));
            // The looping sound is one bar: 4 beats at 60 bpm is 4 × 1 s = 4 s, one more beat
            // makes 5 s, and at 120 bpm 5 × 0.5 s = 2.5 s.
            Assert.EndsWith("(4 s, looping)", phone.Says().Last(r => r.StartsWith("sound")));
            var config = new List<LedState> { LedState.Strong, LedState.Weak, LedState.Weak, LedState.Weak };
            // The expected bytes come from the same BuildSound with the default values and an
            // accent row of Strong on the first beat and Weak on the rest.
            Assert.Equal(MetronomeSound.BuildSound(60, 4, 4, 0, "Click", config), phone.LastSound());
            Assert.DoesNotContain("totalTime: 00:00:00", phone.Command("wait 1200"));
            phone.Command("tap Add.png 0");
            Assert.EndsWith("(5 s, looping)", phone.Says().Last(r => r.StartsWith("sound:")));
            phone.Command("slide sliderTempo 120");
            phone.Command("wait 1200");
            Assert.EndsWith("(2.5 s, looping)", phone.Says().Last(r => r.StartsWith("sound:")));
            Assert.Contains("btnPlay: [开始]", phone.Command("tap 停止"));
            Assert.Equal("sound stopped", phone.Says().Last());
            phone.Command("tap 开始");
            phone.Command("back");
            Assert.Equal("sound stopped", phone.Says().Last());
            phone.NoCrash();
        }

        [Fact]
        public void TappingAnLedCyclesItsAccentForTheNextBar()
        {
            using var phone = MetronomePage();
            // One pick moves LED 1 from Weak to LittleStrong and three picks move LED 2 to
            // Disable; the row is saved at once and the next bar played is built from it.
            phone.Command("pick ledBeat 1");
            for (var i = 0; i < 3; i++) phone.Command("pick ledBeat 2");
            var config = new List<LedState> { LedState.Strong, LedState.LittleStrong, LedState.Disable, LedState.Weak };
            Assert.Equal(config, new MetronomeSetting().Instance().LedConfig);
            phone.Command("tap 开始");
            Assert.Equal(MetronomeSound.BuildSound(60, 4, 4, 0, "Click", config), phone.LastSound());
        }

        [Fact]
        public void BpmCounterCountsDownThenMeasuresTapsAndResets()
        {
            using var phone = Phones.Start();
            phone.Command("tap 计拍器");
            // Shown again after another page, the page still counts each tap once.
            phone.OnMain(() => phone.App.MainPage.Navigation.PushAsync(new ContentPage()));
            phone.Command("show");
            phone.Command("back");
            Assert.Contains("lblState: 停止", phone.Command("tap tapStart"));
            // Waits 4.7 s so the countdown is over before the taps.
            phone.Command("wait 4700");
            var ripple = phone.OnMain(() => phone.Find("ripple"));
            // Four taps 500 ms apart, each on the UI thread; 500 ms between taps is 60000 / 500 =
            // 120 BPM.
            for (var i = 0; i < 4; i++)
            {
                phone.OnMain(() => { phone.Tap(ripple); return 0; });
                Thread.Sleep(500);
            }
            var screen = phone.Command("wait 1500");
            Assert.Contains("txtTotalHits: 5", screen);
            var last = decimal.Parse(phone.OnMain(() => ((Label)phone.Find("txtLastBPM")).Text));
            var average = decimal.Parse(phone.OnMain(() => ((Label)phone.Find("txtAvgBPM")).Text));
            // The last BPM must lie near 120, within 105 to 135 to allow for timing jitter; the
            // average is bounded only loosely.
            Assert.InRange(last, 105, 135);
            Assert.InRange(average, 20, 135);
            Assert.DoesNotContain("txtTotalTime: 00:00:00", screen);
            // A second tapStart resets every figure; the newline after 0 makes each assertion
            // match the whole value.
            screen = phone.Command("tap tapStart");
            Assert.Contains("lblState: 开始", screen);
            foreach (var figure in new[] { "txtAvgBPM", "txtLastBPM", "txtLastBPMDiff", "txtAvgBPMDiff", "txtTotalHits" })
                Assert.Contains($"{figure}: 0\n", screen);
            phone.NoCrash();
        }

        [Fact]
        public void BpmCounterStoppedRightAfterATapOrDuringTheCountdownStaysStopped()
        {
            using var phone = Phones.Start();
            phone.Command("tap 计拍器");
            phone.Command("tap tapStart");
            phone.Command("wait 4700");
            // A ripple tap and a stop in the same UI-thread turn: the hit must not be counted once
            // stopped.
            phone.OnMain(() => { phone.Tap(phone.Find("ripple")); phone.Tap(phone.Find("tapStart")); return 0; });
            Assert.Contains("txtTotalHits: 0\n", phone.Command("wait 800"));

            // Start and stop back to back during the countdown; 5 s later, past the countdown, the
            // page must still be stopped with the ripple disabled.
            phone.OnMain(() => { phone.Tap(phone.Find("tapStart")); phone.Tap(phone.Find("tapStart")); return 0; });
            Assert.Contains("lblState: 开始", phone.Command("wait 5000"));
            Assert.False(phone.OnMain(() => ((VisualElement)phone.Find("ripple")).IsEnabled));
            phone.NoCrash();
        }

        [Fact]
        public void MachineMetronomePointerFollowsTheDragWithinItsRange()
        {
            using var phone = Phones.Start();
            var pointer = phone.OnMain(() =>
            {
                var control = new MachineMetronomePointer();
                phone.App.MainPage.Navigation.PushAsync(new ContentPage { Content = control });
                return control;
            });
            phone.Command("show");
            var image = phone.OnMain(() => pointer.Children.OfType<Image>().Single());
            var start = phone.OnMain(() => pointer.Value);
            // A drag of -60 in y moves the value up, never beyond 250; a 5000 drag down clamps it
            // to 0, and a 5000 drag up brings it back between the earlier value and 250.
            phone.OnMain(() => { phone.Pan(image, 0, -60); return 0; });
            var up = phone.OnMain(() => pointer.Value);
            Assert.True(up > start && up <= 250);
            phone.OnMain(() => { phone.Pan(image, 0, 5000); return 0; });
            Assert.Equal(0, phone.OnMain(() => pointer.Value));
            phone.OnMain(() => { phone.Pan(image, 0, -5000); return 0; });
            Assert.InRange(phone.OnMain(() => pointer.Value), up, 250);
        }
    }
}
