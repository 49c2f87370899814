/*
 * Checks the scale page's fretboard, staff, selectors and settings on a simulated phone, with the
 * scale setting cleared first. Fretboard notes are buttons whose ClassId holds a MIDI value.
 * Expected takes, for each open string, the frets 0 to 22 whose pitch class relative to the root
 * is among the scale's semitone steps, open strings always included, and tests compare that with
 * the sorted ClassIds.
 */
using System.Linq;
using LorvaRel.Library.Controls;
using LorvaRel.Models;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;

namespace LorvaRel.Tests
{
    public class ScaleTests
    {
        static SfButton[] Notes(Phone.Phone phone) => phone.OnMain(() =>
            ((AbsoluteLayout)phone.Find("fretBoardNote")).Children.Cast<SfButton>().ToArray());

        /// <summary>The MIDI values a scale places over frets 0-22 of each open string, open strings always.</summary>
        static int[] Expected(int[] tuning, int root, params int[] steps) =>
            tuning.SelectMany(open => Enumerable.Range(0, 23).Where(f => f == 0 || steps.Contains((open + f - root + 120) % 12)).Select(f => open + f)).OrderBy(m => m).ToArray();

        static Phone.Phone ScalePage() => Phones.Open("音阶", "ScaleSetting");

        [Fact]
        public void ScalePageShowsTheScaleOnEveryStringTheRootAndTheStaff()
        {
            using var phone = ScalePage();
            var screen = phone.Screen();
            foreach (var shown in new[] { "lblScaleName: 大调", "lblTuningName: 标准", "lblNoteName: C,D,E,F,G,A,B", "lblFormulaName: 1,2,3,4,5,6,7" })
                Assert.Contains(shown, screen);
            var notes = Notes(phone);
            // Root 0 with steps 0,2,4,5,7,9,11: on open string 52 (52 % 12 = 4), fret 1 gives 53 %
            // 12 = 5, in the scale, while fret 2 gives 6 and is left out.
            Assert.Equal(Expected(new[] { 52, 57, 62, 67, 71, 76 }, 0, 0, 2, 4, 5, 7, 9, 11), notes.Select(n => int.Parse(n.ClassId)).OrderBy(m => m));
            // In key C the roots are the values with value % 12 == 0, and they alone get
            // Note0.png.
            Assert.All(notes, n => Assert.Equal(int.Parse(n.ClassId) % 12 == 0 ? "Note0.png" : "Note1.png", ((FileImageSource)n.BackgroundImage).File));
            // 65 % 12 = 5, the F of a count that starts at C.
            Assert.Equal("F", notes.First(n => n.ClassId == "65").Text);
            var staff = phone.OnMain(() => ((ScoreBoardControl)phone.Find("scoreBoard")).Snapshot);
            Assert.NotNull(staff);
            phone.NoCrash();
        }

        [Fact]
        public void TappingANotePlaysItsSound()
        {
            using var phone = ScalePage();
            phone.OnMain(() => { phone.Tap(Notes(phone).First(n => n.ClassId == "64")); return 0; });
            phone.Command("show");
            Assert.Contains("vibrate 500 ms", phone.Says());
            // The sound file is named by the tapped MIDI value.
            Assert.Equal(Sounds.Resource("Sound.Waves.64.wav"), phone.LastSound());
        }

        [Fact]
        public void SelectorsChooseKeyScaleTuningAndGuitar()
        {
            using var phone = ScalePage();
            // The key list has 12 entries with C selected; picking entry 2 gives D.
            Assert.Contains("SfListView#listData: 12 items, selected #0", phone.Command("tap btnKey"));
            var screen = phone.Command("pick listData 2");
            Assert.Contains("lblNoteName: D,E,F#,G,A,B,C#", screen);
            Assert.Contains("btnKey: [D]", screen);
            phone.Command("tap 音阶");
            // Formula 1,#2,4,5,#6 over root D is the steps 0,3,5,7,10 passed to Expected below.
            Assert.Contains("lblFormulaName: 1,#2,4,5,#6", phone.Command("pick listData 4"));
            var notes = Notes(phone);
            Assert.Equal(Expected(new[] { 52, 57, 62, 67, 71, 76 }, 2, 0, 3, 5, 7, 10), notes.Select(n => int.Parse(n.ClassId)).OrderBy(m => m));
            // Open strings outside the scale show at half opacity: 52 and 76 give (4 − 2) = 2 and
            // 71 gives (11 − 2) = 9, none among the steps, while 57, 62 and 67 give 7, 0 and 5,
            // which are.
            Assert.Equal(new[] { "52", "71", "76" }, notes.Where(n => n.Opacity == 0.5).Select(n => n.ClassId).OrderBy(m => m));
            Assert.Contains("SfListView#listData: 2 items", phone.Command("tap 调弦"));
            Assert.Contains("lblTuningName: 开放E", phone.Command("pick listData 1"));
            // 68 gives (8 − 2) = 6, outside the scale, so it can only be there as an open string
            // of the new tuning.
            Assert.Contains(Notes(phone), n => n.ClassId == "68");
            Assert.Contains("Label: 吉他", phone.Command("tap 类别"));
            // Choosing the guitar again sets the tuning back to entry 0.
            Assert.Contains("lblTuningName: 标准", phone.Command("pick listData 0"));
            var saved = new ScaleSetting().Instance();
            Assert.Equal((2, 4, 0, 0), (saved.SelectKey, saved.SelectScale, saved.SelectTuning, saved.SelectGuitar));
            phone.NoCrash();
        }

        [Fact]
        public void TuningsAreThoseOfTheGuitarAndAPickerClosedTwiceClosesOnce()
        {
            // An extra tuning row for another instrument; the tuning list must still show only the
            // guitar's 2 entries.
            using var phone = Phones.Open("音阶", "ScaleSetting", db =>
                db.Execute("INSERT INTO Tunings VALUES (?, ?, ?, ?, ?)", "9", "另一种乐器", "[53,58,63,68,72,77]", 0, 1));
            Assert.Contains("lblTuningName: 标准", phone.Screen());
            Assert.Equal(Expected(new[] { 52, 57, 62, 67, 71, 76 }, 0, 0, 2, 4, 5, 7, 9, 11), Notes(phone).Select(n => int.Parse(n.ClassId)).OrderBy(m => m));
            Assert.Contains("SfListView#listData: 2 items", phone.Command("tap 调弦"));
            phone.Command("pick listData 1");
            phone.Command("tap btnKey");
            // After the doubled close the page keeps the chosen tuning and the key stays C.
            phone.CloseTwice();
            var screen = phone.Command("show");
            Assert.Contains("lblTuningName: 开放E", screen);
            Assert.Contains("btnKey: [C]", screen);
            phone.NoCrash();
        }

        [Fact]
        public void SettingsAreSavedAndRedrawThePage()
        {
            using var phone = ScalePage();
            phone.Command("tap btnKey");
            phone.Command("pick listData 1");
            phone.Command("tap 音阶");
            phone.Command("pick listData 4");
            phone.Command("tap Setting.png");
            foreach (var command in new[] { "tap displayRoot", "tap flatModel", "tap vibrationModel", "tap keepScreen", "pick fretBoardStyle 1" })
                phone.Command(command);
            var screen = phone.Command("tap Close.png");
            Assert.Contains("btnKey: [Db]", screen);
            Assert.Contains("lblNoteName: Db,Eb,F,Gb,Ab,Bb,C", screen);
            Assert.Contains("lblFormulaName: 1,b3,4,5,b7", screen);
            Assert.Contains("fretboard: FretBoard1.png", screen);
            // One displayRoot tap has turned root marking off, so no note has Note0.png.
            Assert.DoesNotContain(Notes(phone), n => ((FileImageSource)n.BackgroundImage).File == "Note0.png");
            // 54 % 12 = 6, named Gb now that flat naming is on.
            Assert.Equal("Gb", Notes(phone).First(n => n.ClassId == "54").Text);
            phone.Command("tap Setting.png");
            phone.Command("tap displayRoot");
            phone.Command("tap Close.png");
            // With marking back on and key Db, the roots are the values with value % 12 == 1.
            Assert.All(Notes(phone), n => Assert.Equal(int.Parse(n.ClassId) % 12 == 1 ? "Note0.png" : "Note1.png", ((FileImageSource)n.BackgroundImage).File));
            var saved = new ScaleSetting().Instance();
            Assert.Equal((true, true, false, false, 1), (saved.DisplayRoot, saved.FlatModel, saved.VibrationModel, saved.KeepScreen, saved.FretBoardStyle));
            phone.OnMain(() => { phone.Tap(Notes(phone).First()); return 0; });
            phone.Command("show");
            // Vibration was switched off, so tapping a note no longer vibrates.
            Assert.DoesNotContain("vibrate 500 ms", phone.Says());
        }
    }
}
