/*
 * Plays one PCM buffer at a time through a static AudioTrack: Play first stops and releases any
 * earlier track, then writes the whole buffer and starts it.
 */
using Android.Media;
using XamarinFramework.Services;

[assembly: Xamarin.Forms.Dependency(typeof(XamarinFramework.Droid.Services.SoundEffectService))]
namespace XamarinFramework.Droid.Services
{
    /// <summary>
    /// 音效: plays raw 16-bit mono PCM at 44.1 kHz through an AudioTrack, looping while IsLoop
    /// </summary>
    public class SoundEffectService : ISoundEffect
    {
        AudioTrack track;

        public bool IsLoop { get; set; }

        public void Play(byte[] pcm)
        {
            Stop();
            track = new AudioTrack(Stream.Music, 44100, ChannelOut.Mono, Encoding.Pcm16bit, pcm.Length, AudioTrackMode.Static);
            track.Write(pcm, 0, pcm.Length);
            if (IsLoop)
                track.SetLoopPoints(0, pcm.Length / 2, -1);
            track.Play();
        }

        public void Stop()
        {
            if (track == null)
                return;
            track.Stop();
            track.Release();
            track = null;
        }
    }
}
