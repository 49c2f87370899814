// Stand-in for Mono.Android's Android.Media: AudioTrack and MediaPlayer write what they are given
// to play as WAV files into the stood-in phone's output folder and report it.
using System;
using System.IO;
using System.Threading;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream { Music = 3 }
    public enum ChannelOut { Mono = 4 }
    public enum Encoding { Pcm16bit = 2 }
    public enum AudioTrackMode { Static = 0, Stream = 1 }

    static class SoundFiles
    {
        static int count;

        public static string Write(byte[] pcm, int sampleRate)
        {
            var path = Path.Combine(PhoneBridge.OutputFolder, $"sound-{Interlocked.Increment(ref count):000}.wav");
            Directory.CreateDirectory(PhoneBridge.OutputFolder);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + pcm.Length);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(sampleRate);
                writer.Write(sampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                writer.Write(pcm.Length);
                writer.Write(pcm);
            }
            return path;
        }
    }

    public class AudioTrack
    {
        readonly int sampleRate;
        byte[] pcm = new byte[0];
        int loopCount;

        /// <summary>
        /// Only the sample rate is kept; the real AudioTrack also uses the stream type, channel
        /// layout, encoding, buffer size and mode.
        /// </summary>
        public AudioTrack(Stream streamType, int sampleRateInHz, ChannelOut channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioTrackMode mode) => sampleRate = sampleRateInHz;

        public int Write(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            // Each call replaces the held samples, whereas the real AudioTrack in stream mode
            // queues successive writes.
            pcm = new byte[sizeInBytes];
            Array.Copy(audioData, offsetInBytes, pcm, 0, sizeInBytes);
            return sizeInBytes;
        }

        public void SetLoopPoints(int startInFrames, int endInFrames, int loopCount) => this.loopCount = loopCount;

        public void Play() => PhoneBridge.Report($"sound: {SoundFiles.Write(pcm, sampleRate)} ({pcm.Length / 2.0 / sampleRate:0.###} s{(loopCount != 0 ? ", looping" : "")})");

        public void Stop() => PhoneBridge.Report("sound stopped");

        /// <summary>
        /// This does nothing, unlike the real Release, which frees the native track.
        /// </summary>
        public void Release() { }
    }

    public class MediaPlayer
    {
        string source;

        public event EventHandler Completion;
        public bool Looping { get; set; }
        public bool IsPlaying { get; private set; }
        public int Duration => source == null ? 0 : (int)((new FileInfo(source).Length - 44) * 1000 / 88200);
        public int CurrentPosition { get; private set; }

        public void SetDataSource(string path) => source = path;
        public void Prepare() { }
        public void SetVolume(float leftVolume, float rightVolume) { }
        public void SeekTo(int msec) => CurrentPosition = msec;

        public void Start()
        {
            var data = File.ReadAllBytes(source);
            var pcm = new byte[Math.Max(0, data.Length - 44)];
            Array.Copy(data, 44, pcm, 0, pcm.Length);
            IsPlaying = true;
            PhoneBridge.Report($"sound: {SoundFiles.Write(pcm, BitConverter.ToInt32(data, 24))} ({pcm.Length / 2.0 / BitConverter.ToInt32(data, 24):0.###} s)");
            IsPlaying = Looping;
            // Completion fires here, inside Start, rather than when playback ends as on Android.
            if (!Looping) Completion?.Invoke(this, EventArgs.Empty);
        }

        public void Pause() => IsPlaying = false;

        public void Stop()
        {
            IsPlaying = false;
            CurrentPosition = 0;
        }

        public void Release() => source = null;
    }
}
