/*
 * Runs a guitar chord page: it picks one chord shape from the chord database using the saved
 * guitar, key, chord and shape indexes, and places a marker button on each string of a scaled
 * fretboard image. Tapping a marker plays that string's sound, and the play button loops a
 * strummed chord mixed from a tempo pattern. The first size change of rootScroll computes the
 * scale and the string and fret positions, and only then calls SetChordType, because SetChord
 * indexes those arrays. SetChord builds the buttons on a background task and fills chordMidiValue
 * per string, then adds the buttons on the main thread. PlaySound reads chordMidiValue, and all
 * steps share the setting object, which the modal pages can change or replace.
 */
using Framework.Domain;
using Framework.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvaRel.Library;
using LorvaRel.Models;
using static LorvaRel.Models.TempoConfig;
using XamarinFramework.Services;
using static XamarinFramework.Services.SoundEffect;

namespace LorvaRel.ToolsPage.ChordPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndexPage
    {
        /// <summary>
        /// Only events and images are set up here; the chord itself is first drawn when
        /// RootScroll_SizeChanged runs.
        /// </summary>
        public IndexPage()
        {
            InitializeComponent();
            NavigationBar.CenterText = "和弦";
            NavigationBar.RightImageSource = ImageSource.FromFile("Setting.png");
            NavigationBar.ClassId = "setting";
            NavigationBar.RightClick += Pannel_Click;
            SetGuitar();
            rootScroll.SizeChanged += RootScroll_SizeChanged;
            chordType.SelectionChanged += (s, e) =>
            {
                // When ShowLoading returns false the handler does nothing; otherwise HiddenLoading
                // is called later, in the main-thread step of SetChord.
                if (!ShowLoading()) return;
                setting.SelectChordType = chordType.GetSelectedIndex();
                SetChord();
            };
            // The tempo image is numbered from one, so SelectTempo 0 loads
            // "LorvaRel.Resources.Tempo.1.png".
            lblTempo.Source = ImageSource.FromResource($"LorvaRel.Resources.Tempo.{setting.SelectTempo + 1}.png");
            lblTempo.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    if (!ShowLoading()) return;
                    SelectTempo page = new SelectTempo(setting.SelectTempo);
                    await Navigation.PushModalAsync(page);
                    // ReturnValue is awaited after the modal is pushed, so execution resumes once
                    // the tempo page hands back its choice, which is then saved.
                    setting.SelectTempo = await page.ReturnValue;
                    setting.Save(setting);
                    lblTempo.Source = ImageSource.FromResource($"LorvaRel.Resources.Tempo.{setting.SelectTempo + 1}.png");
                    // Rebuilding the chord restarts a running loop in SetChord, so PlaySound reads
                    // the new tempo.
                    SetChordType();
                })
            });
            HiddenLoading();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Applied on every appearance, so a value changed on the settings page takes effect on
            // return.
            DeviceDisplay.KeepScreenOn = setting.KeepScreen;
        }
        private void RootScroll_SizeChanged(object sender, EventArgs e)
        {
            // The scale is the view width over the design width of the board; for example, a
            // 360-wide view on a 720-wide design gives 0.5, so fontSize becomes 8.
            fretboardScale = rootScroll.Width / fretboardSize.Width;
            fretboard.HeightRequest = fretboardSize.Height * fretboardScale;
            fretNoteSize = fretboardScale.GetFretNoteSize();
            stringPostions = fretboardScale.GetGuitarStringPostion();
            fretPostions = fretboardScale.GetGuitarFretPostion();
            fontSize = (int)(16 * fretboardScale);
            SetChordType();
            // Unsubscribing makes the positions fixed at the first layout; later resizes do not
            // recompute them.
            rootScroll.SizeChanged -= RootScroll_SizeChanged;
        }
        private void SetChord()
        {
            List<NoteItem> allItems = new List<NoteItem>();
            // A new array is made on each call; strings whose marker is a muted one never reach
            // SetChordMidiValue, so their slot stays 0, which PlaySound treats as silent.
            chordMidiValue = new int[6];
            // The shape list is sorted by fret, so the picked position is mapped back to the
            // stored shape.
            var frets = currentChordSource.GetFret;
            // For example, if GetFret holds first frets 5, 1 and 3 and SelectChordType is 1, the
            // sorted list yields the entry with 3, and IndexOf returns 2.
            var shape = frets.IndexOf(frets.OrderBy(s => s[0]).ElementAt(setting.SelectChordType));
            var currentChord = frets[shape];
            // The view scrolls one fret above the shape's first fret, clamped at 0, so a shape
            // starting at fret 5 scrolls to fretPostions[4], and one at fret 0 or 1 to
            // fretPostions[0].
            int scrollIndex = currentChord[0] - 1;
            if (scrollIndex < 0)
            {
                scrollIndex = 0;
            }
            // The scroll is started but not awaited; the buttons are built while it animates.
            if (rootScroll.ScrollY != fretPostions[scrollIndex])
            {
                rootScroll.ScrollToAsync(0, fretPostions[scrollIndex], true);
            }
            // Old markers are cleared on the calling thread before the task starts, so the board
            // stays empty until the new set is added.
            fretBoardNote.Children.Clear();
            var allNotes = currentChordSource.GetData[shape];
            // Buttons and their bounds are prepared off the main thread; only adding them to
            // fretBoardNote happens on the main thread below.
            Task.Run(() =>
            {
                foreach (int[] note in allNotes)
                {
                    // Each note entry is fret, string index and display number; fret -1 marks a
                    // muted string.
                    int fret = note[0];
                    int gauge = note[1];
                    int display = note[2];
                    if (fret > -1)
                    {
                        // For example, string 1 at fret 3 gives 57 + 3 = 60; ClassId carries this
                        // value so Note_Clicked can name the sound resource.
                        int midiValue = baseMidiValue[gauge] + fret;
                        SfButton btn = new SfButton
                        {
                            TextColor = Color.Black,
                            FontSize = fontSize,
                            FontAttributes = FontAttributes.Bold,
                            BackgroundColor = Color.Transparent,
                            ClassId = midiValue.ToString()
                        };
                        // A display value of 0 leaves the button without text.
                        if (display != 0)
                        {
                            btn.Text = display.ToString();
                        }
                        // With DisplayRoot on, a note whose MIDI entry has the same base name as
                        // the selected key, compared case-insensitively, gets Note0.png; every
                        // other note gets Note1.png.
                        if (setting.DisplayRoot && midiSource.FirstOrDefault(s => s.Value == midiValue).BaseName.Equals(keySource[setting.SelectKey].Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            btn.BackgroundImage = "Note0.png";
                        }
                        else
                        {
                            btn.BackgroundImage = "Note1.png";
                        }
                        btn.Clicked += Note_Clicked;
                        SetChordMidiValue(gauge, midiValue);
                        allItems.Add(new NoteItem(btn, stringPostions[gauge], fretPostions[fret], fretNoteSize.Width, fretNoteSize.Height));
                    }
                    else
                    {
                        // Muted strings get a marker with no click handler and add nothing to
                        // chordMidiValue, so they stay silent in PlaySound.
                        SfButton btn = new SfButton
                        {
                            BackgroundImage = "StringClose.png",
                            BackgroundColor = Color.Transparent,
                        };
                        // Markers that are not on a fret are drawn at the scrolled fret position,
                        // so they sit at the top of the visible board.
                        allItems.Add(new NoteItem(btn, stringPostions[gauge], fretPostions[scrollIndex], fretNoteSize.Width, fretNoteSize.Height));
                    }
                }
                // Any string with no entry in the shape counts as open: it plays its open value
                // and is tappable like a fretted note.
                for (int i = 0; i < baseMidiValue.Length; i++)
                {
                    if (allNotes.FirstOrDefault(s => s[1] == i) == null)
                    {
                        int midiValue = baseMidiValue[i];
                        SfButton btn = new SfButton
                        {
                            BackgroundImage = "StringOpen.png",
                            BackgroundColor = Color.Transparent,
                            ClassId = midiValue.ToString()
                        };
                        btn.Clicked += Note_Clicked;
                        SetChordMidiValue(i, midiValue);
                        allItems.Add(new NoteItem(btn, stringPostions[i], fretPostions[scrollIndex], fretNoteSize.Width, fretNoteSize.Height));
                    }
                }
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    foreach (var item in allItems)
                    {
                        // Flags None makes the x (string position), y (fret position), width and
                        // height absolute units within fretBoardNote.
                        AbsoluteLayout.SetLayoutBounds(item.Button, new Rectangle(item.Strings, item.Fret, item.Width, item.Height));
                        AbsoluteLayout.SetLayoutFlags(item.Button, AbsoluteLayoutFlags.None);
                        fretBoardNote.Children.Add(item.Button);
                    }
                    HiddenLoading();
                    // A running loop is restarted on the main thread, since Stop and Start change
                    // the play button, so it picks up the new chordMidiValue.
                    if (playing)
                    {
                        Stop();
                        Start();
                    }
                });
            });
        }
        private void Note_Clicked(object sender, EventArgs e)
        {
            if (setting.VibrationModel)
            {
                Vibration.Vibrate();
            }
            // The sound resource is chosen by sound set and MIDI value, for example
            // "LorvaRel.Resources.Sound.{GetSound}.60.wav" for a note valued 60, and must be
            // loaded before Play.
            player.Load(assembly.GetManifestResourceStream("LorvaRel.Resources.Sound." + setting.GetSound + "." + (sender as Element).ClassId + ".wav"));
            player.Play();
        }
        private void SetChordType()
        {
            // SelectChord indexes the list filtered by guitar and key, not the full database, so
            // the same index can mean a different chord in another key.
            currentChordSource = chordSource.Where(s => s.GuitarType == setting.SelectGuitar && s.Step == setting.SelectKey).ToList()[setting.SelectChord];
            if (setting.FlatModel)
            {
                // Flat mode only changes the key part of the label; the chord suffix is the same
                // in both branches.
                btnChord.Text = keySource[setting.SelectKey].NameFlat + currentChordSource.Name;
            }
            else
            {
                btnChord.Text = keySource[setting.SelectKey].Name + currentChordSource.Name;
            }
            // The fret list is sorted for display; SetChord maps SelectChordType back to the
            // stored order of GetFret and GetData.
            chordType.ItemsSource = currentChordSource.GetFret.OrderBy(s => s[0]).Select(s => new { Text = $"第{s[0]}品" ,Id =Guid.NewGuid().ToString()}).ToList();
            // The saved shape index is restored into the new list before SetChord reads it.
            chordType.SelectedItem = chordType.GetSelectedItem(setting.SelectChordType);
            SetChord();
        }
        private void SetGuitar()
        {
            // The board style number picks the image, for example style 2 loads "FretBoard2.png".
            fretboard.Source = $"FretBoard{setting.FretBoardStyle}.png";
        }
        private async void Pannel_Click(object sender, EventArgs e)
        {
            // The sender's ClassId chooses the action: the navigation bar carries "setting", and
            // "chord" opens the chord picker.
            switch ((sender as Element).ClassId)
            {
                case "setting":
                    if (!ShowLoading()) return;
                    SettingPage page = new SettingPage(setting);
                    await Navigation.PushModalAsync(page);
                    // The returned object replaces setting, so all later reads use the values
                    // chosen on the settings page.
                    setting = await page.ReturnValue;
                    SetGuitar();
                    SetChordType();
                    break;
                case "chord":
                    if (!ShowLoading()) return;
                    var keyModel = keySource.Select(s => new SelectChordPage.ListModel { Id = s.Step, Text = setting.FlatModel ? s.NameFlat : s.Name }).ToList();
                    SelectChordPage childPage = new SelectChordPage(keyModel, chordSource, setting.SelectKey, setting.SelectChord, setting.SelectGuitar);
                    await Navigation.PushModalAsync(childPage);
                    var result = await childPage.ReturnValue;
                    setting.SelectKey = result.keyIndex;
                    setting.SelectChord = result.chordIndex;
                    // The shape index goes back to 0 so it stays within the new chord's shape
                    // list, which can be shorter than the old one.
                    setting.SelectChordType = 0;
                    setting.Save(setting);
                    SetChordType();
                    break;
            }
        }
        private void SetChordMidiValue(int strings, int value)
        {
            // The order is reversed: string index 0 fills slot 5 and string index 5 fills slot 0;
            // indexes outside 0 to 5 change nothing.
            switch (strings)
            {
                case 0:
                    chordMidiValue[5] = value;
                    break;
                case 1:
                    chordMidiValue[4] = value;
                    break;
                case 2:
                    chordMidiValue[3] = value;
                    break;
                case 3:
                    chordMidiValue[2] = value;
                    break;
                case 4:
                    chordMidiValue[1] = value;
                    break;
                case 5:
                    chordMidiValue[0] = value;
                    break;
            }
        }
        private void PlaySound()
        {
            var tempo = GetData(setting.SelectTempo);
            var round = tempo.Chord;
            var maxStep = tempo.MaxStep;
            // Integer division sets the loop length; for example, MaxStep 8 gives 30000 / 8 = 3750
            // ms for the whole pattern.
            var interval = TimeSpan.FromMilliseconds(30000 / maxStep);
            byte[] b1 = new byte[GetSampleSizeInBytes(interval)];
            byte[] b2 = new byte[b1.Length];
            byte[] b3 = new byte[b1.Length];
            byte[] b4 = new byte[b1.Length];
            byte[] b5 = new byte[b1.Length];
            byte[] b6 = new byte[b1.Length];
            // Streams from the previous play are disposed before new ones are opened, so each call
            // keeps at most six open.
            soundSources.ForEach(s => s?.Dispose());
            soundSources.Clear();
            // A slot value of 0 adds a null stream, which keeps soundSources at six entries so
            // slot n always matches pattern value n + 1.
            soundSources.Add(chordMidiValue[0] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[0]}.wav"));
            soundSources.Add(chordMidiValue[1] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[1]}.wav"));
            soundSources.Add(chordMidiValue[2] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[2]}.wav"));
            soundSources.Add(chordMidiValue[3] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[3]}.wav"));
            soundSources.Add(chordMidiValue[4] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[4]}.wav"));
            soundSources.Add(chordMidiValue[5] == 0 ? null :
                assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.{setting.GetSound}.{chordMidiValue[5]}.wav"));
            // Each step gets an equal share of the buffer; for example, 48000 bytes over 8 steps
            // puts step 3 at byte 18000.
            int index = b1.Length / maxStep;
            for (int i = 0; i < maxStep; i++)
            {
                // round[i] lists the strings, numbered 1 to 6, that sound at step i; value 1 uses
                // slot 0, which SetChordMidiValue fills from string index 5.
                foreach (int item in round[i])
                {
                    int startIndex = index * i;
                    switch (item)
                    {
                        case 1:
                            WAVFile.SetStreamSound(soundSources[0], b1, startIndex);
                            break;
                        case 2:
                            WAVFile.SetStreamSound(soundSources[1], b2, startIndex);
                            break;
                        case 3:
                            WAVFile.SetStreamSound(soundSources[2], b3, startIndex);
                            break;
                        case 4:
                            WAVFile.SetStreamSound(soundSources[3], b4, startIndex);
                            break;
                        case 5:
                            WAVFile.SetStreamSound(soundSources[4], b5, startIndex);
                            break;
                        case 6:
                            WAVFile.SetStreamSound(soundSources[5], b6, startIndex);
                            break;
                    }
                }
            }
            // Each string writes to its own buffer so overlapping notes do not overwrite one
            // another; the six are merged, volume-adjusted and played as a loop.
            var newByte = WAVFile.MergeAudios(new List<byte[]> { b1, b2, b3, b4, b5, b6 });
            soundEffect.IsLoop = true;
            WAVFile.AdjustSoundVolume(newByte);
            soundEffect.Play(newByte);
        }
        private void BtnPlay_Clicked(object sender, EventArgs e)
        {
            // The same button toggles between starting and stopping the loop.
            if (playing)
            {
                Stop();
                return;
            }
            Start();
        }
        private void Start()
        {
            btnPlay.Text = "停止";
            // The playing flag is set before PlaySound, so a SetChord finishing during playback
            // restarts the loop with the new notes.
            playing = true;
            PlaySound();
            btnPlay.BackgroundImage = "Button1Active.png";
        }
        private void Stop()
        {
            btnPlay.Text = "播放";
            playing = false;
            soundEffect.Stop();
            btnPlay.BackgroundImage = "Button1.png";
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page always stops the loop and resets the play button.
            Stop();
        }
        /// <summary>
        /// Holds a prepared button with its position and size, so the bounds computed in the
        /// background task can be applied on the main thread.
        /// </summary>
        class NoteItem
        {
            public NoteItem(SfButton button, double strings, double fret, double width, double height)
            {
                Button = button;
                Strings = strings;
                Width = width;
                Height = height;
                Fret = fret;
            }
            public SfButton Button { get; set; }
            public double Strings { get; set; }
            public double Fret { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }
        /// <summary>
        /// 指板尺寸
        /// </summary>
        private Size fretboardSize = FretboardExtensions.FretboardSize;
        /// <summary>
        /// 數字顯示預設大小
        /// </summary>
        private int fontSize = 24;
        /// <summary>
        /// Set only in RootScroll_SizeChanged; until then it and the position arrays below are
        /// unset, and SetChord must not run.
        /// </summary>
        private Size fretNoteSize;
        private double[] stringPostions;
        private double[] fretPostions;
        private double fretboardScale;
        /// <summary>
        /// The chord currently shown, chosen in SetChordType and read by SetChord for its shapes
        /// and notes.
        /// </summary>
        private ChordMapper currentChordSource;
        /// <summary>
        /// 和弦Chord數據庫
        /// </summary>
        private List<ChordMapper> chordSource = ChordMapperService.List();
        /// <summary>
        /// 包含半音
        /// </summary>
        private List<KeyScale> keySource = KeyScaleService.List();
        /// <summary>
        /// Midi數值
        /// </summary>
        private List<MidiMapper> midiSource = MidiMapperService.List();
        /// <summary>
        /// 開弦數值
        /// </summary>
        private int[] baseMidiValue = new[] { 52, 57, 62, 67, 71, 76 };
        /// <summary>
        /// 用來儲存和弦按法的合併數值
        /// </summary>
        private int[] chordMidiValue;
        /// <summary>
        /// 個人設定
        /// </summary>
        private ChordSetting setting = new ChordSetting().Instance();
        /// <summary>
        /// 播放聲音，首要先載入聲音檔
        /// </summary>
        private IAudioPlayer player = DependencyService.Get<IAudioPlayer>();
        /// <summary>
        /// 當前聲音檔數值
        /// </summary>
        private List<Stream> soundSources = new List<Stream>();
        /// <summary>
        /// 載入聲音
        /// </summary>
        private Assembly assembly = typeof(App).GetTypeInfo().Assembly;
        /// <summary>
        /// 播放聲音效果
        /// </summary>
        private ISoundEffect soundEffect = DependencyService.Get<ISoundEffect>();
        /// <summary>
        /// 是否正在播放
        /// </summary>
        private bool playing;
    }
}
