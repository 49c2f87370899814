/*
 * End-to-end checks of the chord page. Each test opens it through Phones.Open, drives it with text
 * commands, and checks the screen text, the device reports, the stored ChordSetting and the PCM of
 * the sound played last. Sounds compares that PCM with the app's embedded WAV resources, with the
 * 44-byte header removed from both.
 */
using System.IO;
using System.Linq;
using LorvaRel.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using XamarinFramework.Services;
using Xunit;

namespace LorvaRel.Tests
{
    static class Sounds
    {
        /// <summary>The PCM of the sound file the phone reported last.</summary>
        public static byte[] LastSound(this Phone.Phone phone)
        {
            // A report reads "sound: <path> (<details>)". The path is the text between the
            // 7-character prefix and " (", and the WAV header is skipped so the result compares
            // directly with Resource.
            var report = phone.Says().Last(r => r.StartsWith("sound: "));
            return File.ReadAllBytes(report.Substring(7, report.IndexOf(" (") - 7)).Skip(44).ToArray();
        }

        public static byte[] Resource(string name)
        {
            // Resources are looked up under LorvaRel.Resources., so Sound.Waves.60.wav becomes
            // LorvaRel.Resources.Sound.Waves.60.wav.
            using var stream = typeof(App).Assembly.GetManifestResourceStream("LorvaRel.Resources." + name);
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray().Skip(44).ToArray();
        }
    }

    public class ChordTests
    {
        /// <summary>
        /// Reads the fret-board buttons on the main thread and sorts them by ClassId as strings.
        /// This puts the muted string's null first and orders two-digit note numbers correctly.
        /// </summary>
        static (string midi, string image)[] Notes(Phone.Phone phone) => phone.OnMain(() =>
            ((AbsoluteLayout)phone.Find("fretBoardNote")).Children.Cast<SfButton>()
                .Select(b => (b.ClassId, ((FileImageSource)b.BackgroundImage).File)).OrderBy(n => n.ClassId).ToArray());

        static Phone.Phone ChordPage() => Phones.Open("和弦", "ChordSetting");

        [Fact]
        public void ChordPageShowsTheChordItsNotesRootsAndPositions()
        {
            using var phone = ChordPage();
            Assert.Contains("SfButton#btnChord: [Cmaj]", phone.Screen());
            // Cmaj's first shape has one muted string and the notes 60 to 76. The notes 60 and 72
            // are C, the root, and show Note0.png; 67 and 76 are open strings.
            Assert.Equal(new[] { ((string)null, "StringClose.png"), ("60", "Note0.png"), ("64", "Note1.png"), ("67", "StringOpen.png"), ("72", "Note0.png"), ("76", "StringOpen.png") }, Notes(phone));
            Assert.Contains("Label: 第3品", phone.Command("pick chordType 1"));
            Assert.Equal(new[] { "60", "67", "72", "76", "79" }, Notes(phone).Where(n => n.midi != null).Select(n => n.midi));
            phone.NoCrash();
        }

        [Fact]
        public void APickedPositionShowsItsShapeWhateverOrderTheShapesAreStoredIn()
        {
            // Reverses the Fret and Data arrays of maj at Step 0 together, so each position keeps
            // its shape but the stored order flips. The page must still open on 第1品, and pick 1
            // must still give the same notes as in the test above.
            string Reversed(string json) => new JArray(JArray.Parse(json).Reverse()).ToString(Formatting.None);
            using var phone = Phones.Open("和弦", "ChordSetting", db =>
            {
                string Column(string name) => db.ExecuteScalar<string>($"SELECT {name} FROM Chord WHERE Step = ? AND Name = ?", 0, "maj");
                db.Execute("UPDATE Chord SET Fret = ?, Data = ? WHERE Step = ? AND Name = ?", Reversed(Column("Fret")), Reversed(Column("Data")), 0, "maj");
            });
            Assert.Contains("Label: 第1品", phone.Screen());
            Assert.Equal(new[] { "60", "64", "67", "72", "76" }, Notes(phone).Where(n => n.midi != null).Select(n => n.midi));
            phone.Command("pick chordType 1");
            Assert.Equal(new[] { "60", "67", "72", "76", "79" }, Notes(phone).Where(n => n.midi != null).Select(n => n.midi));
        }

        [Fact]
        public void ClosingThePickerOrTheSettingsTwiceQuicklyKeepsTheFirstClose()
        {
            using var phone = ChordPage();
            phone.Command("tap Cmaj");
            phone.Command("pick listKey 2");
            // Only the first of the two closes may count: the picked key 2 must give Dmaj, and
            // closing the settings twice must leave the chord page on top instead of leaving it
            // too.
            phone.CloseTwice();
            Assert.Contains("[Dmaj]", phone.Command("show"));
            phone.Command("tap Setting.png");
            phone.Command("tap flatModel");
            phone.CloseTwice();
            Assert.Equal(typeof(ToolsPage.ChordPage.IndexPage), phone.TopPage.GetType());
            phone.NoCrash();
        }

        [Fact]
        public void TappingANotePlaysItsSoundAndVibrates()
        {
            using var phone = ChordPage();
            phone.Command("tap 3");
            Assert.Contains("vibrate 500 ms", phone.Says());
            Assert.Equal(Sounds.Resource("Sound.Waves.60.wav"), phone.LastSound());
        }

        [Fact]
        public void PlayLoopsTheRhythmOverTheChordUntilStopOrLeaving()
        {
            using var phone = ChordPage();
            phone.Command("tap Cmaj");
            phone.Command("pick listKey 2");
            phone.Command("pick listChord 1");
            Assert.Contains("[Dm]", phone.Command("tap Close.png"));
            Assert.Contains("[停止]", phone.Command("tap 播放"));
            Assert.EndsWith("(3.75 s, looping)", phone.Says().Last());
            // Pattern 0 starts on string 5, muted in Dm: the first of its 8 steps is silent, the next
            // (strings 1, 2, 3) starts sounding where its step begins.
            var pcm = phone.LastSound();
            // At 88200 bytes per second, 3.75 s is 330750 bytes. One of the 8 steps is 41343
            // bytes, made even as 41342 so that a step starts on a whole 16-bit sample.
            var step = SoundEffect.GetSampleSizeInBytes(System.TimeSpan.FromMilliseconds(3750)) / 8 / 2 * 2;
            Assert.Equal(SoundEffect.GetSampleSizeInBytes(System.TimeSpan.FromMilliseconds(3750)), pcm.Length);
            Assert.All(pcm.Take(step), b => Assert.Equal(0, b));
            Assert.Contains(pcm.Skip(step).Take(200), b => b != 0);
            Assert.Contains("[播放]", phone.Command("tap 停止"));
            Assert.Equal("sound stopped", phone.Says().Last());
            // Leaving the page while it plays must also stop the sound.
            phone.Command("tap 播放");
            phone.Command("back");
            Assert.Equal("sound stopped", phone.Says().Last());
        }

        [Fact]
        public void RhythmSelectorSetsTheStrumPatternThatPlays()
        {
            using var phone = ChordPage();
            phone.Command("tap lblTempo");
            phone.Command("pick listTempo 81");
            phone.Command("tap Close.png");
            // Closing the rhythm picker stores pattern 81 as SelectTempo in the saved
            // ChordSetting.
            Assert.Equal(81, new ChordSetting().Instance().SelectTempo);
            phone.Command("tap 播放");
            Assert.EndsWith("looping)", phone.Says().Last());
            phone.NoCrash();
        }

        [Fact]
        public void SettingsCloseAndTakeEffect()
        {
            using var phone = ChordPage();
            phone.Command("tap Cmaj");
            phone.Command("pick listKey 1");
            phone.Command("tap Close.png");
            Assert.Contains("[C#maj]", phone.Screen());
            phone.Command("tap Setting.png");
            foreach (var command in new[] { "tap displayRoot", "tap flatModel", "tap vibrationModel", "tap keepScreen", "pick soundModel 1", "pick fretBoardStyle 1" })
                phone.Command(command);
            var screen = phone.Command("tap Close.png");
            Assert.Equal(typeof(ToolsPage.ChordPage.IndexPage), phone.TopPage.GetType());
            // flatModel must name the chosen C# key as Dbmaj, fretBoardStyle 1 must swap the board
            // image, and turning displayRoot off must drop the root image Note0.png.
            Assert.Contains("[Dbmaj]", screen);
            Assert.Contains("Image#fretboard: FretBoard1.png", screen);
            Assert.DoesNotContain(Notes(phone), n => n.image == "Note0.png");
            // DeviceDisplay reports only when KeepScreenOn changes, so this last report means
            // keepScreen switched it from on to off.
            Assert.Equal("keep screen on: False", phone.Says().Last());
            // With vibration off no vibrate report may appear, and the overdrive sound set must
            // play 61, the C# of the chosen key.
            phone.Command("tap 1");
            Assert.DoesNotContain("vibrate 500 ms", phone.Says());
            Assert.Equal(Sounds.Resource("Sound.Overdrive.61.wav"), phone.LastSound());
        }
    }
}
