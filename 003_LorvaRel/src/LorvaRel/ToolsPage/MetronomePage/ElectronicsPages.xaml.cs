/*
 * A metronome page that loads its controls from a MetronomeSetting and writes each control change
 * back to it, saving right away. If the metronome is playing, most changes restart playback at
 * once through Play. Tempo slider drags restart it through a debounce timer instead. Play builds
 * one looping sound from the current settings, then starts the LED animation and the total-time
 * display. Stop halts all three. The plus and minus buttons wrap at their limits: beat 1–16, note
 * index 0–5, tempo 20–250.
 */
using LorvaRel.CommonCode;
using LorvaRel.Library;
using LorvaRel.Library.Controls;
using LorvaRel.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinFramework.Services;

namespace LorvaRel.ToolsPage.MetronomePage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElectronicsPages : Grid, IMetronomePage
    {
        /// <summary>
        /// Every sound build reads from this settings object. Each handler changes it and then
        /// passes it to Save.
        /// </summary>
        readonly MetronomeSetting setting = new MetronomeSetting().Instance();
        readonly ISoundEffect soundEffect = DependencyService.Get<ISoundEffect>();
        /// <summary>
        /// Play reads this flag to stop a running loop before rebuilding. The handlers read it to
        /// decide whether a change needs a restart.
        /// </summary>
        bool isPlaying = false;
        /// <summary>
        /// Holds the slider's pending restart timer. It stays null until the slider is moved while
        /// playing.
        /// </summary>
        System.Threading.Timer timer;

        public ElectronicsPages()
        {
            InitializeComponent();
            listEffect.ItemsSource = PageSource.EffectSource();            
            // The saved selection is restored before the SelectionChanged handler is attached, so
            // restoring it neither saves nor restarts playback.
            listEffect.SelectedItem = listEffect.GetSelectedItem(setting.Effect);
            listEffect.SelectionChanged += (s, e) =>
            {
                setting.Effect = listEffect.GetSelectedIndex();
                setting.Save(setting);
                if (isPlaying)
                {
                    // Play sees isPlaying set, stops the current loop and rebuilds the sound with
                    // the new effect.
                    this.Play();
                }
            };
            listRhythm.ItemsSource = PageSource.RhythmSource();
            listRhythm.SelectedItem = listRhythm.GetSelectedItem(setting.Rhythm);
            listRhythm.SelectionChanged += (s, e) =>
            {
                setting.Rhythm = listRhythm.GetSelectedIndex();
                setting.Save(setting);
                if (isPlaying)
                {
                    this.Play();
                }
            };
            sliderTempo.Value = setting.Tempo;
            lblTempoName.Text = setting.TempoName;
            // ValueChanging fires repeatedly during a drag. Each step saves the tempo, but the
            // restart is deferred to delaySlider.
            sliderTempo.ValueChanging += (s, e) =>
            {
                // The cast truncates the slider value, for example 120.7 becomes tempo 120.
                setting.Tempo = (int)sliderTempo.Value;
                lblTempoName.Text = setting.TempoName;
                setting.Save(setting);
                if (isPlaying)
                {
                    this.delaySlider();
                }
            };
            txtBeatNote.Text = $"{setting.Beat}/{setting.Note}";
            btnPlay.Clicked += (s, e) =>
            {
                if (isPlaying)
                {
                    this.Stop();
                }
                else
                {
                    this.Play();
                }

            };
            // The LED layout comes from the saved states and the beat count. Beat_Clicked rebuilds
            // it so the LED count follows the beat.
            ledBeat.Config = PageSource.GetLedConfig(setting.LedConfig, this.setting.Beat);
            ledBeat.Changed += (s, e) =>
            {
                // The sender carries the LED state list, which is stored as the new config. The
                // sound is built from it, so a playing loop is rebuilt.
                setting.LedConfig = s as List<LedBeat.LedState>;
                setting.Save(setting);
                if (isPlaying)
                {
                    this.Play();
                }
            };
        }

        private void delaySlider()
        {
            if (timer != null)
            {
                this.timer.Dispose();
            }
            // One-shot timer (period Timeout.Infinite) that restarts playback 1000 ms after the
            // last slider move. Each new move disposes the pending timer first, so dragging the
            // slider restarts the sound only once, after it settles. The callback disposes its own
            // timer, not a newer one set by a later move.
            System.Threading.Timer restart = null;
            timer = restart = new System.Threading.Timer((sender) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.Play();
                });
                restart.Dispose();
            }, null, 1000, Timeout.Infinite);
        }

        void Beat_Clicked(object sender, EventArgs e)
        {
            // A ClassId of "+" increments. Any other ClassId decrements.
            if ((sender as Syncfusion.XForms.Buttons.SfButton).ClassId == "+")
            {
                // Pressing plus at 16 wraps to 1, and pressing minus at 1 wraps to 16.
                if (setting.Beat == 16)
                {
                    setting.Beat = 1;
                }
                else
                {
                    setting.Beat = setting.Beat + 1;
                }
            }
            else
            {
                if (setting.Beat == 1)
                {
                    setting.Beat = 16;
                }
                else
                {
                    setting.Beat = setting.Beat - 1;
                }
            }
            txtBeatNote.Text = $"{setting.Beat}/{setting.Note}";
            // A changed beat count needs a new LED layout before saving or rebuilding the sound.
            ledBeat.Config = PageSource.GetLedConfig(setting.LedConfig, this.setting.Beat);
            setting.Save(setting);
            if (isPlaying)
            {
                this.Play();
            }
        }

        void Note_Clicked(object sender, EventArgs e)
        {
            if ((sender as Syncfusion.XForms.Buttons.SfButton).ClassId == "+")
            {
                // The note index wraps within 0–5. The label reads setting.Note, which is read
                // after the index changes.
                if (setting.NoteIndex == 5)
                {
                    setting.NoteIndex = 0;
                }
                else
                {
                    setting.NoteIndex = setting.NoteIndex + 1;
                }
            }
            else
            {
                if (setting.NoteIndex == 0)
                {
                    setting.NoteIndex = 5;
                }
                else
                {
                    setting.NoteIndex = setting.NoteIndex - 1;
                }
            }
            // Unlike a beat change, the LED layout is left as it is here.
            txtBeatNote.Text = $"{setting.Beat}/{setting.Note}";
            setting.Save(setting);
            if (isPlaying)
            {
                this.Play();
            }
        }

        void Tempo_Clicked(object sender, EventArgs e)
        {
            if ((sender as Syncfusion.XForms.Buttons.SfButton).ClassId == "+")
            {
                // The tempo wraps: plus at 250 gives 20, and minus at 20 gives 250.
                if (setting.Tempo == 250)
                {
                    setting.Tempo = 20;
                }
                else
                {
                    setting.Tempo = setting.Tempo + 1;
                }
            }
            else
            {
                if (setting.Tempo == 20)
                {
                    setting.Tempo = 250;
                }
                else
                {
                    setting.Tempo = setting.Tempo - 1;
                }
            }
            // The tempo labels are bound to the slider's Value, so they update from this line; the
            // tempo's name is set with it.
            sliderTempo.Value = setting.Tempo;
            lblTempoName.Text = setting.TempoName;
            setting.Save(setting);
            if (isPlaying)
            {
                this.Play();
            }
        }


        void Play()
        {
            if (isPlaying)
            {
                this.Stop();
            }
            isPlaying = true;
            this.soundEffect.IsLoop = true;
            // The sound is built once from tempo, beat, note, rhythm, the effect entry at the
            // saved index and the LED config. IsLoop repeats it, so any later change to these
            // values requires calling Play again.
            this.soundEffect.Play(MetronomeSound.BuildSound(setting.Tempo, setting.Beat, setting.Note, setting.Rhythm, PageSource.EffectSource()[setting.Effect], ledBeat.Config));
            // The LED animation is timed from the same tempo, beat and note as the sound.
            ledBeat.Start(setting.Tempo, setting.Beat, setting.Note);
            // While playing, the button shows "停止" (stop) with highlighted colours. Stop restores
            // "开始" (start).
            btnPlay.Text = "停止";
            btnPlay.TextColor = Color.Black;
            btnPlay.BackgroundColor = Color.FromHex("#FFFDD000");
            totalTime.Start();
        }

        public void Stop()
        {
            // Stop is public, so code holding this page as an IMetronomePage can halt the sound,
            // LEDs and timer.
            ledBeat.Stop();
            isPlaying = false;
            btnPlay.Text = "开始";
            btnPlay.BackgroundColor = Color.FromHex("#FF3a3a3a");
            btnPlay.TextColor = Color.White;
            soundEffect.Stop();
            totalTime.Stop();
        }


    }
}
