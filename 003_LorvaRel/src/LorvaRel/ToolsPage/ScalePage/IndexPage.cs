/*
 * Draws the notes of a chosen key and scale on a guitar fretboard image and plays a sound when a
 * note is tapped. The constructor fills the key, fretboard image, scale and tuning labels from a
 * shared ScaleSetting. The first size change of rootScroll computes the scaled string and fret
 * positions and then draws the notes. Pannel_Click handles taps on elements whose ClassId is
 * setting, guitar, key, scale or tuning: it opens a modal page, stores the returned choice in the
 * setting, saves it, then refreshes labels and notes. DisplayScale builds the note buttons on a
 * background task and adds them on the main thread.
 */
namespace LorvaRel.ToolsPage.ScalePage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Framework.Domain;
    using Framework.Extensions;
    using LorvaRel.Library;
    using Evderix.Shared;
    using LorvaRel.Library.Controls;
    using LorvaRel.Models;
    using Syncfusion.XForms.Buttons;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using XamarinFramework.Services;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IndexPage : LorvaRel.Library.Controls.BasePage
    {
        /// <summary>
        /// These four fields stay unset until RootScroll_SizeChanged runs, and DisplayScale reads
        /// all of them.
        /// </summary>
        Size fretNoteSize;
        double[] stringPostions;
        double[] fretPostions;
        double fretboardScale;
        /// <summary>
        /// Pannel_Click replaces this object with the one the settings page returns, so other code
        /// must not keep its own reference to it.
        /// </summary>
        ScaleSetting setting = new ScaleSetting().Instance();
        /// <summary>
        /// These lists are loaded once per page; the SelectKey, SelectScale and SelectTuning values
        /// are used as positions in them, not as ids.
        /// </summary>
        List<KeyScale> keySource = Framework.Service.KeyScaleService.List();
        List<ScaleMapper> scaleMapperSource = Framework.Service.ScaleMapperService.List();
        List<TuningMapper> tuningMapperSource = Framework.Service.TuningMapperService.List();
        List<MidiMapper> midiMapperSource = Framework.Service.MidiMapperService.List();
        /// <summary>
        /// Replaced with the list the score board passes as sender when it finishes drawing; the
        /// `as` cast yields null for any other sender type.
        /// </summary>
        List<ScoreBoardPostion> boardPostions = new List<ScoreBoardPostion>();
        /// <summary>
        /// The assembly that holds the embedded wav files the note buttons play.
        /// </summary>
        Assembly assembly = typeof(App).GetTypeInfo().Assembly;
        IAudioPlayer player = DependencyService.Get<IAudioPlayer>();
        /// <summary>
        /// The fretboard's unscaled size, the reference for every scaled position.
        /// </summary>
        Size fretboardSize = FretboardExtensions.FretboardSize;
        /// <summary>
        /// SetTuning must follow the point where SelectGuitar is known, because it filters tunings
        /// by guitar. Notes are not drawn here, because positions depend on the page width, which
        /// is only known after layout.
        /// </summary>
        public IndexPage()
        {
            InitializeComponent();
            this.NavigationBar.CenterText = "音阶图";
            this.NavigationBar.RightImageSource = ImageSource.FromFile("Setting.png");
            this.NavigationBar.RightClick += Pannel_Click;
            this.NavigationBar.ClassId = "setting";
            this.SetKey();
            this.SetGuitar();
            this.SetScale();
            this.SetTuning();
            this.rootScroll.SizeChanged += RootScroll_SizeChanged;
            this.scoreBoard.OnDrawComplate += (sender, e) =>
            {
                this.boardPostions = sender as List<ScoreBoardPostion>;
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so the KeepScreen value from the current setting is
            // applied again whenever the page is shown.
            DeviceDisplay.KeepScreenOn=this.setting.KeepScreen;
        }
        /// <summary>
        /// Fits the fretboard to the scroll view's width. If rootScroll is 360 wide and
        /// fretboardSize is 720 by 200, the scale is 0.5 and the fretboard height request is 100.
        /// </summary>
        void RootScroll_SizeChanged(object sender, EventArgs e)
        {
            this.fretboardScale = this.rootScroll.Width / fretboardSize.Width;
            this.fretboard.HeightRequest = fretboardSize.Height * fretboardScale;
            this.fretNoteSize = FretboardExtensions.GetFretNoteSize(fretboardScale);
            this.stringPostions = FretboardExtensions.GetGuitarStringPostion(fretboardScale);
            this.fretPostions = FretboardExtensions.GetGuitarFretPostion(fretboardScale);
            // DisplayScale reads fretPostions, stringPostions and fretNoteSize, so it must run
            // after they are set above.
            this.DisplayScale();
            // The handler detaches after its first run, so the positions are computed once and
            // later width changes do not rescale them.
            this.rootScroll.SizeChanged -= RootScroll_SizeChanged;
        }
        /// <summary>
        /// When ShowLoading returns false the tap is ignored. Otherwise the loading state stays on
        /// until DisplayScale calls HiddenLoading, which is why each case ends with DisplayScale.
        /// </summary>
        async void Pannel_Click(object sender, EventArgs e)
        {
            // A sender that is not an Element gives null here, and its ClassId read then throws.
            var element = sender as Element;
            switch (element.ClassId)
            {
                case "setting":
                    if (!this.ShowLoading())
                        return;
                    var page = new SettingPage(this.setting);
                    await this.Navigation.PushModalAsync(page);
                    // The returned object becomes the page's setting, and the next Save stores
                    // this new instance.
                    setting = await page.ReturnValue;
                    // SetKey and SetScale run after the new settings arrive, so the key label,
                    // btnKey text and formula reflect them before the save and redraw.
                    this.SetKey();
                    this.SetScale();
                    this.setting.Save(setting);
                    this.SetGuitar();
                    this.DisplayScale();
                    break;
                case "guitar":
                    if (!this.ShowLoading())
                        return;
                    var guitarSource = (from s in (typeof(GuitarType)).ListItem()
                                            select new IdTextModel(s.Value, s.Text))
                                            .ToList();
                    var guitarPage = new SelectPage("guitar", "吉他", guitarSource, setting.SelectGuitar);
                    await this.Navigation.PushModalAsync(guitarPage);
                    // SelectTuning is reset to 0 because it is a position within the chosen
                    // guitar's tunings, and the old position may not exist for the new guitar.
                    // SetTuning reads it afterwards.
                    this.setting.SelectGuitar = (int)await guitarPage.ReturnValue;
                    this.setting.SelectTuning = 0;
                    this.setting.Save(setting);
                    this.SetTuning();
                    this.SetGuitar();
                    this.DisplayScale();
                    break;
                case "key":
                    if (!this.ShowLoading())
                        return;
                    // This local list shadows the keySource field; the query reads the field
                    // through `this`.
                    var keySource = (from s in this.keySource
                                     select new IdTextModel(s.Step, setting.FlatModel ? s.NameFlat : s.Name))
                                    .ToList();
                    var keyPage = new SelectPage("key", "调式", keySource, setting.SelectKey);
                    await this.Navigation.PushModalAsync(keyPage);
                    this.setting.SelectKey = (int)await keyPage.ReturnValue;
                    this.SetKey();
                    this.setting.Save(setting);
                    this.DisplayScale();
                    break;
                case "scale":
                    if (!this.ShowLoading())
                        return;
                    var scaleSource = (from s in this.scaleMapperSource
                                       select new IdTextModel(s.Id, s.Name))
                                    .ToList();
                    var scalePage = new SelectPage("scale", "音阶", scaleSource, setting.SelectScale);
                    await this.Navigation.PushModalAsync(scalePage);
                    // SetScale uses this value as a list index into scaleMapperSource, so the
                    // picked item's position must match its Id.
                    this.setting.SelectScale = (int)await scalePage.ReturnValue;
                    this.setting.Save(setting);
                    this.SetScale();
                    this.DisplayScale();
                    break;
                case "tuning":
                    if (!this.ShowLoading())
                        return;
                    // The list offered here is filtered the same way as in SetTuning, so the
                    // chosen entry's position refers to the same list.
                    var tuningSource = (from s in this.tuningMapperSource
                                        where s.Type == setting.SelectGuitar
                                        select new IdTextModel(s.Id, s.Name))
                                    .ToList();
                    var tuningPage = new SelectPage("tuning", "调弦", tuningSource, setting.SelectTuning);
                    await this.Navigation.PushModalAsync(tuningPage);
                    this.setting.SelectTuning = (int)await tuningPage.ReturnValue;
                    this.setting.Save(setting);
                    this.SetTuning();
                    this.DisplayScale();
                    break;
            }
        }
        /// <summary>
        /// ValueData holds indices into keySource, and each index is turned into a sharp or flat
        /// note name. For example, index values 0, 4 and 7 give the names of keySource[0], [4] and
        /// [7], joined with commas.
        /// </summary>
        void SetKey()
        {
            var selectKey = this.keySource[setting.SelectKey];
            this.btnKey.Text = setting.FlatModel ? selectKey.NameFlat : selectKey.Name;
            var noteNames = new List<string>();
            foreach (var i in selectKey.ValueData)
            {
                noteNames.Add(setting.FlatModel ? this.keySource[i].NameFlat : this.keySource[i].Name);
            }
            this.lblNoteName.Text = string.Join(",", noteNames) ?? "";
        }
        void SetGuitar()
        {
            // With FretBoardStyle 2 this loads FretBoard21.png for left-hand mode and
            // FretBoard2.png otherwise.
            this.fretboard.Source = $"FretBoard{setting.FretBoardStyle}{(setting.LeftHand ? "1" : "")}.png";
        }
        void SetScale()
        {
            // Each true entry at position i in Data marks an included step, and its syllable comes
            // from keySource[i]. Data true at 0, 2 and 4 lists the syllables of keySource[0], [2]
            // and [4].
            var selectScale = this.scaleMapperSource[setting.SelectScale];
            this.lblScaleName.Text = selectScale.Name;
            var scaleNames = new List<string>();
            for (int i = 0; i < selectScale.Data.Count; i++)
            {
                if (selectScale.Data[i])
                {
                    scaleNames.Add(setting.FlatModel ? this.keySource[i].SyllableFalt : this.keySource[i].Syllable);
                }
            }
            this.lblFormulaName.Text = string.Join(",", scaleNames) ?? "";
        }
        void SetTuning()
        {
            // SelectTuning is a position in the tunings of the selected guitar, as the picker lists
            // them.
            var selectTuning = this.tuningMapperSource.Where(s => s.Type == setting.SelectGuitar).ToList()[setting.SelectTuning];
            this.lblTuningName.Text = selectTuning.Name;
        }

        /// <summary>
        /// Old note buttons are removed at once. The new ones are computed off the main thread and
        /// then placed on the fretBoardNote layout.
        /// </summary>
        void DisplayScale()
        {
            var allItems = new List<NoteItem>();
            this.fretBoardNote.Children.Clear();
            System.Threading.Tasks.Task.Run(() =>
            {
                var tuning = this.tuningMapperSource.Where(s => s.Type == setting.SelectGuitar).ToList()[setting.SelectTuning].Data;
                var includeKey = new List<int>();
                // The key's starting point in the MIDI list is the first entry whose Name equals
                // the key's sharp name.
                var keyMidiIndex = this.midiMapperSource.IndexOf(this.midiMapperSource.FirstOrDefault(s => s.Name == this.keySource[setting.SelectKey].Name));
                var includeNotes = this.scaleMapperSource[setting.SelectScale].Data;
                for (int i = 0; i < includeNotes.Count; i++)
                {
                    if (includeNotes[i])
                    {
                        // includeKey holds the BaseStep of each scale note, counted i entries
                        // after the key's MIDI entry, so notes are later compared by step rather
                        // than by exact pitch.
                        includeKey.Add(this.midiMapperSource[keyMidiIndex + i].BaseStep);
                    }
                }
                for (int i = 0; i < tuning.Count; i++)
                {
                    // The open note of string i is the MIDI entry whose Value equals that string's
                    // tuning value.
                    var stringMidiIndex = this.midiMapperSource.IndexOf(this.midiMapperSource.FirstOrDefault(s => s.Value == tuning[i]));
                    // Fret j uses the MIDI entry j places after the open note, and j runs over
                    // every computed fret position, starting at 0 for the open string.
                    for (int j = 0; j < fretPostions.Length; j++)
                    {
                        var midi = this.midiMapperSource[stringMidiIndex + j];
                        // Open strings are always drawn, even when their note is outside the
                        // scale.
                        if (includeKey.Contains(midi.BaseStep) || j == 0)
                        {
                            // ClassId holds the MIDI value, which later picks the wav file to
                            // play.
                            var button = new SfButton()
                            {
                                TextColor = Color.Black,
                                FontAttributes = FontAttributes.Bold,
                                ClassId = midi.Value.ToString(),
                                WidthRequest = 33,
                                HeightRequest = 34,
                                BackgroundColor = Color.Transparent,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                Margin = new Thickness(0),
                            };
                            // TrueNote shows the full note name from the MIDI entry, otherwise its
                            // base name; FlatModel chooses the flat spelling of either.
                            if (setting.TrueNote)
                            {
                                if (setting.FlatModel)
                                {
                                    button.Text = midi.NameFlat;
                                }
                                else
                                {
                                    button.Text = midi.Name;
                                }
                            }
                            else
                            {
                                if (setting.FlatModel)
                                {
                                    button.Text = midi.BaseNameFlat;
                                }
                                else
                                {
                                    button.Text = midi.BaseName;
                                }
                            }
                            // The root is matched against the key's sharp name, as BaseName is,
                            // whichever name the flat mode shows.
                            if (setting.DisplayRoot && midi.BaseName.Equals(this.keySource[setting.SelectKey].Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                button.BackgroundImage = "Note0.png";
                            }
                            else
                            {
                                button.BackgroundImage = "Note1.png";
                            }

                            if (!includeKey.Contains(midi.BaseStep))
                            {
                                // A drawn note outside the scale can only be an open string, and
                                // it is shown at half opacity.
                                button.Opacity = 0.5;
                            }
                            // The handler reads VibrationModel when tapped, not when the button is
                            // built. A ClassId of 40 loads LorvaRel.Resources.Sound.Waves.40.wav.
                            button.Clicked += (object sender, EventArgs args) =>
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    if (setting.VibrationModel)
                                    {
                                        Vibration.Vibrate();
                                    }
                                    player.Load(assembly.GetManifestResourceStream($"LorvaRel.Resources.Sound.Waves.{button.ClassId}.wav"));
                                    player.Play();
                                });
                            };
                            // The string position becomes the X coordinate and the fret position
                            // the Y coordinate in the absolute layout.
                            allItems.Add(new NoteItem(button, stringPostions[i], fretPostions[j], fretNoteSize.Width, fretNoteSize.Height));
                        }
                    }
                }
                // The score board config and the new children are set on the main thread, after
                // all buttons are built.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The score board receives the scale's step values, with SelectKey as the
                    // root.
                    this.scoreBoard.Config = new ScoreBoardConfig()
                    {
                        Notes = includeKey,
                        DisplayRoot = setting.DisplayRoot,
                        RootValue = setting.SelectKey,
                    };
                    foreach (var i in allItems)
                    {
                        AbsoluteLayout.SetLayoutBounds(i.Button, new Rectangle(i.Strings, i.Fret, i.Width, i.Height));
                        AbsoluteLayout.SetLayoutFlags(i.Button, AbsoluteLayoutFlags.None);
                        this.fretBoardNote.Children.Add(i.Button);
                    }
                    // Ends the loading state that Pannel_Click began with ShowLoading.
                    this.HiddenLoading();
                });
            });
        }
        /// <summary>
        /// Carries a built button and its absolute bounds from the background task to the
        /// main-thread layout pass.
        /// </summary>
        private class NoteItem
        {
            public NoteItem(SfButton button, double strings, double fret, double width, double height)
            {
                this.Button = button;
                this.Strings = strings;
                this.Width = width;
                this.Height = height;
                this.Fret = fret;
            }
            public SfButton Button { get; set; }
            public double Strings { get; set; }
            public double Fret { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }
    }
}
