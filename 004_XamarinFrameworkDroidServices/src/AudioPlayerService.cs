/*
 * Plays audio through one Android MediaPlayer at a time: each Load releases the previous player
 * and prepares a new one with the stored loop, volume and balance. A stream is first copied to
 * this instance's temp file and then loaded by path. Time values convert MediaPlayer milliseconds
 * to seconds and read zero when nothing is loaded.
 */
using System;
using System.IO;
using Android.Media;
using XamarinFramework.Services;

[assembly: Xamarin.Forms.Dependency(typeof(XamarinFramework.Droid.Services.AudioPlayerService))]
namespace XamarinFramework.Droid.Services
{
    /// <summary>
    /// 音频播放器 on Android's MediaPlayer; a stream is played from a file of its own.
    /// </summary>
    public class AudioPlayerService : IAudioPlayer
    {
        MediaPlayer player;
        /// <summary>
        /// The GUID gives each instance its own file, and every stream Load overwrites it.
        /// </summary>
        readonly string cacheFile = Path.Combine(Path.GetTempPath(), $"audio-{Guid.NewGuid():N}.wav");
        double volume = 1, balance;
        bool loop;

        public double Duration => (player?.Duration ?? 0) / 1000.0;
        public double CurrentPosition => (player?.CurrentPosition ?? 0) / 1000.0;
        public double Volume { get => volume; set { volume = value; SetVolume(); } }
        public double Balance { get => balance; set { balance = value; SetVolume(); } }
        public bool IsPlaying => player?.IsPlaying ?? false;
        public bool Loop { get => loop; set { loop = value; if (player != null) player.Looping = value; } }
        public bool CanSeek => player != null;
        public IAudioPlayer Instance => this;

        public event EventHandler PlaybackEnded;

        public bool Load(System.IO.Stream audioStream)
        {
            if (audioStream == null)
                return false;
            using (var file = File.Create(cacheFile))
                audioStream.CopyTo(file);
            return Load(cacheFile);
        }

        public bool Load(string fileName)
        {
            // Releases the old player so only one exists.
            Dispose();
            player = new MediaPlayer { Looping = loop };
            player.Completion += (s, e) => PlaybackEnded?.Invoke(this, e);
            player.SetDataSource(fileName);
            player.Prepare();
            SetVolume();
            return true;
        }

        void SetVolume()
        {
            // Balance lowers one side: volume 1 and balance 0.5 give left 0.5 and right 1, and a
            // negative balance lowers the right side.
            player?.SetVolume((float)(volume * Math.Min(1, 1 - balance)), (float)(volume * Math.Min(1, 1 + balance)));
        }

        public void Play() => player?.Start();
        public void Pause() => player?.Pause();
        public void Stop() => player?.Stop();
        /// <summary>
        /// Converts seconds to milliseconds, so 2.5 seeks to 2500.
        /// </summary>
        public void Seek(double position) => player?.SeekTo((int)(position * 1000));

        public void Dispose()
        {
            player?.Release();
            // Cleared so that the ?. calls afterwards do nothing until the next Load.
            player = null;
        }
    }
}
