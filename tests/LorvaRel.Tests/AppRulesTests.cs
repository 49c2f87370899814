/*
 * xUnit checks of the app library's audio, tempo, setting and database rules, run on small
 * hand-built inputs. TestData's module initializer points HOME at a new temporary folder before
 * any test runs, so paths derived from HOME start out empty for each run. Tests within one run
 * still share that folder, which is why the settings test first removes its stored setting. Pcm
 * and Sample turn 16-bit samples into bytes and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LorvaRel.Library;
using LorvaRel.Models;
using SQLite;
using XamarinFramework.Extensions;
using XamarinFramework.Services;
using Xunit;
using static LorvaRel.Library.Controls.LedBeat;

namespace LorvaRel.Tests
{
    static class TestData
    {
        /// <summary>The app's data folder (the personal folder) is a fresh one for each test run.</summary>
        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            var home = Path.Combine(Path.GetTempPath(), "lorvarel-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
        }

        /// <summary>
        /// Each sample becomes two bytes in the machine's byte order, and Sample reads them back
        /// with the same BitConverter. Sample's index counts samples, not bytes, so index 1 reads
        /// bytes 2 and 3.
        /// </summary>
        public static byte[] Pcm(params short[] samples) => samples.SelectMany(BitConverter.GetBytes).ToArray();
        public static short Sample(byte[] data, int index) => BitConverter.ToInt16(data, index * 2);
    }

    public class SoundRulesTests
    {
        [Fact]
        public void MergeAveragesAndVolumeScalesToFullRange()
        {
            // The merged buffer takes the longer input's length, two samples or 4 bytes. Sample 0
            // mixes 1000 with 3000 and must come out above sample 1, where only the first input
            // has data.
            var merged = WAVFile.MergeAudios(new List<byte[]> { TestData.Pcm(1000, 1000), TestData.Pcm(3000) });
            Assert.Equal(4, merged.Length);
            Assert.True(TestData.Sample(merged, 0) > TestData.Sample(merged, 1));
            // Scaling keeps the ratio between samples and lifts the peak to 32000: 1000 × 32 =
            // 32000 and −500 × 32 = −16000.
            var data = TestData.Pcm(1000, -500);
            WAVFile.AdjustSoundVolume(data);
            Assert.Equal(new short[] { 32000, -16000 }, new[] { TestData.Sample(data, 0), TestData.Sample(data, 1) });
            var silent = TestData.Pcm(0, 0);
            WAVFile.AdjustSoundVolume(silent);
            Assert.All(silent, b => Assert.Equal(0, b));
            // The deeper trough sets the gain, so it stays inside the 16-bit range.
            var trough = TestData.Pcm(10000, -20000);
            WAVFile.AdjustSoundVolume(trough);
            Assert.Equal(new short[] { 10000, -20000 }, new[] { TestData.Sample(trough, 0), TestData.Sample(trough, 1) });
            // Mixing negative samples with silence must keep their sign and order, so −200 ends
            // below −100 and both stay under zero.
            var negative = WAVFile.MergeAudios(new List<byte[]> { TestData.Pcm(-100, -200), TestData.Pcm(0, 0) });
            Assert.True(TestData.Sample(negative, 1) < TestData.Sample(negative, 0) && TestData.Sample(negative, 0) < 0);
        }

        [Fact]
        public void SetStreamSoundCopiesThePcmAfterTheHeaderAtAnEvenOffset()
        {
            var wav = new MemoryStream(new byte[44].Concat(TestData.Pcm(7, 8, 9)).ToArray());
            var data = new byte[8];
            // The odd offset 3 is rounded down to 2 (see Fix2 below), so samples 7, 8 and 9 fill
            // bytes 2 to 7 and sample 0 stays 0.
            WAVFile.SetStreamSound(wav, data, 3);
            Assert.Equal(new short[] { 0, 7, 8, 9 }, Enumerable.Range(0, 4).Select(i => TestData.Sample(data, i)));
            // At offset 6 only one sample fits before the 8-byte end. It must again be 7, the
            // first sample after the header, even though the first call already read the stream.
            WAVFile.SetStreamSound(wav, data, 6);
            Assert.Equal(7, TestData.Sample(data, 3));
            WAVFile.SetStreamSound(null, data, 0);
            Assert.Equal(TestData.Pcm(7, 8, 9), WAVFile.LoadDataFromStream(new MemoryStream(Enumerable.Repeat((byte)1, 44).Concat(TestData.Pcm(7, 8, 9)).ToArray())));
            // Fix2 rounds down to an even number: 5 gives 4 and 4 stays 4.
            Assert.Equal((4, 4), (5.Fix2(), 4.Fix2()));
        }

        [Fact]
        public void SoundEffectSizesAndRanges()
        {
            // One second is 88200 bytes by default, 44100 two-byte samples in mono; stereo doubles
            // that to 176400.
            Assert.Equal(88200, SoundEffect.GetSampleSizeInBytes(TimeSpan.FromSeconds(1)));
            Assert.Equal(176400, SoundEffect.GetSampleSizeInBytes(TimeSpan.FromSeconds(1), 44100, SoundEffect.AudioChannels.Stereo));
            Assert.Equal(TimeSpan.FromSeconds(0.5), SoundEffect.GetSampleDuration(44100, 44100, SoundEffect.AudioChannels.Mono));
            Assert.Equal(TimeSpan.Zero, SoundEffect.GetSampleDuration(0, 8000, SoundEffect.AudioChannels.Mono));
            Assert.Throws<ArgumentException>(() => SoundEffect.GetSampleDuration(-1, 44100, SoundEffect.AudioChannels.Mono));
            // 7999 Hz and 48001 Hz fall outside the accepted rates, while 8000 Hz passes two lines
            // above. A negative byte count or a negative duration is rejected as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => SoundEffect.GetSampleDuration(2, 7999, SoundEffect.AudioChannels.Mono));
            Assert.Throws<ArgumentOutOfRangeException>(() => SoundEffect.GetSampleSizeInBytes(TimeSpan.FromSeconds(-1)));
            Assert.Throws<ArgumentOutOfRangeException>(() => SoundEffect.GetSampleSizeInBytes(TimeSpan.FromSeconds(1), 48001));
        }

        [Fact]
        public void MetronomeBarLastsItsBeatsAndClicksWhereTheAccentsAre()
        {
            var config = new List<LedState> { LedState.Strong, LedState.Weak, LedState.Disable, LedState.LittleStrong };
            var bar = MetronomeSound.BuildSound(60, 4, 4, 0, "Click", config);
            // At 60 bpm each beat lasts 1 s, or 88200 bytes, so four beats give 352800 bytes.
            Assert.Equal(4 * 88200, bar.Length);
            // Loudest takes byte offsets, halves them into sample indices and returns the largest
            // absolute sample in that span; 4410 bytes are the first 0.05 s of a beat.
            int Loudest(int from, int to) => Enumerable.Range(from / 2, (to - from) / 2).Max(i => Math.Abs((int)TestData.Sample(bar, i)));
            // Beat 1 is Strong and beat 2 Weak, so the first click must be louder. Beat 3 is
            // Disable and stays silent for its whole second, and beat 4, LittleStrong, sounds. The
            // second half of beat 1 is also silent, so a click ends within 0.5 s.
            Assert.True(Loudest(0, 4410) > Loudest(88200, 92610));
            Assert.True(Loudest(88200, 92610) > 0);
            Assert.Equal(0, Loudest(176400, 264600));
            Assert.True(Loudest(264600, 269010) > 0);
            Assert.Equal(0, Loudest(44100, 88200));

            // With the fourth argument set to 1, a second click must start right at byte 44100,
            // half the 1 s beat, with bytes 40000 to 43999 silent before it.
            var twoClicks = MetronomeSound.BuildSound(60, 1, 4, 1, "Wood", new List<LedState> { LedState.Weak });
            Assert.True(twoClicks.Skip(44100).Take(200).Any(b => b != 0) && twoClicks.Skip(40000).Take(4000).All(b => b == 0));
            // Four eighths at 120 bpm must fill 88200 bytes, which is a quarter of what four
            // quarters take at 60 bpm.
            var eighthsAtDouble = MetronomeSound.BuildSound(120, 4, 8, 0, "Beep", config);
            Assert.Equal(88200, eighthsAtDouble.Length);
        }

        [Fact]
        public void EveryTempoPatternParses()
        {
            for (var i = 0; i < 90; i++)
            {
                var tempo = TempoConfig.GetData(i);
                Assert.Equal(tempo.MaxStep, tempo.Chord.Count);
                // A step is a rest (0) or strings 1 to 6, and a strum step ends with its negative code.
                Assert.All(tempo.Chord, step => Assert.True(step.SequenceEqual(new[] { 0 }) ||
                    step.Take(step.Count - (tempo.IsStrum ? 1 : 0)).All(s => s >= 1 && s <= 6) && (!tempo.IsStrum || step.Last() < 0)));
            }
            Assert.Equal(90, TempoConfig.Data.Count);
        }
    }

    public class SettingRulesTests
    {
        [Fact]
        public void TempoNamesFollowTheirRanges()
        {
            // Names begin at 40 and stop after 207, so 39 and 208 get an empty name, and each of
            // the five tempos in between gets a different name.
            string Name(int tempo) => new MetronomeSetting { Tempo = tempo }.TempoName;
            Assert.Equal(("", "广板", "小广版", "行版", "急板", "最急板", ""), (Name(39), Name(40), Name(60), Name(107), Name(199), Name(207), Name(208)));
        }

        [Fact]
        public void FretboardPositionsScaleAndCentreTheNote()
        {
            // At factor 1 the first string sits at 47; at factor 2 the sixth sits at 2 × 286 − 34
            // = 538.
            Assert.Equal(47, 1d.GetGuitarStringPostion()[0]);
            Assert.Equal(2 * 286 - 34, 2d.GetGuitarStringPostion()[5]);
            // There are 23 fret positions. The last is 1236 scaled by the factor, less half the
            // note's height at that factor, so a note drawn there is centred on the fret.
            var frets = 0.5.GetGuitarFretPostion();
            Assert.Equal(23, frets.Length);
            Assert.Equal(0.5 * 1236 - 0.5.GetFretNoteSize().Height / 2, frets[22]);
        }

        [Fact]
        public void SettingsStartNewAndRoundTrip()
        {
            // Removes any stored setting first, because every test in the run shares the data
            // folder; only then does Instance return the defaults.
            new MetronomeSetting().Remove("MetronomeSetting");
            var setting = new MetronomeSetting().Instance();
            Assert.Equal((4, 4, 60, null), (setting.Beat, setting.Note, setting.Tempo, setting.LedConfig));
            setting.Tempo = 90;
            // NoteIndex 3 must read back as Note 8, and the LED list must round-trip element by
            // element.
            setting.NoteIndex = 3;
            setting.LedConfig = new List<LedState> { LedState.Strong, LedState.Disable };
            setting.Save(setting);
            var read = new MetronomeSetting().Instance();
            Assert.Equal((90, 8), (read.Tempo, read.Note));
            Assert.Equal(setting.LedConfig, read.LedConfig);
        }

        public class Row
        {
            [PrimaryKey] public string Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void DatabaseSaveInsertsThenUpdates()
        {
            var db = DatabaseExtensions.Open("rules-" + Guid.NewGuid().ToString("N"));
            db.CreateTableAsync<Row>().Wait();
            // Save inserts when the predicate matches no row, so saving a and b leaves two rows.
            db.Save(new Row { Id = "a", Name = "one" }, r => r.Id == "a");
            db.Save(new Row { Id = "b", Name = "two" }, r => r.Id == "b");
            Assert.Equal(2, db.List<Row>().Count);
            db.Save(new Row { Id = "a", Name = "uno" }, r => r.Id == "a");
            Assert.Equal("uno", db.Get(new Row(), r => r.Id == "a").Name);
            // A predicate that matches nothing while Id b already exists must fail with
            // AggregateException, and b keeps the Name two, as the next line checks.
            Assert.Throws<AggregateException>(() => db.Save(new Row { Id = "b", Name = "dos" }, r => r.Name == "none"));
            Assert.Equal(new[] { "b" }, db.List<Row>(r => r.Name == "two").Select(r => r.Id));
            // Get with no matching row gives null rather than the Row passed in.
            Assert.Null(db.Get(new Row(), r => r.Id == "c"));
        }
    }
}
