using System;
using LorvaRel.Library;

namespace XamarinFramework.Services
{
    /// <summary>
    /// Provides utility methods for computing the sizes and timing values of SoundEffect data buffers.
    /// </summary>
    public static class SoundEffect
    {
        /// <summary>
        /// Defines the possible audio output modes.
        /// </summary>
        public enum AudioChannels
        {
            /// <summary>
            /// Single output channel (most efficient).
            /// </summary>
            Mono = 1,

            /// <summary>
            /// Two output channels (e.g. left and right speaker).
            /// </summary>
            Stereo = 2
        }

        /// <summary>
        /// Gets the duration of a SoundEffect data buffer of the specified size, in bytes.
        /// </summary>
        /// <param name="sizeInBytes">Size of the SoundEffect data buffer, in bytes.</param>
        /// <param name="sampleRate">The sample rate in Hz.</param>
        /// <param name="channels">The audio channel mode.</param>
        /// <returns>The duration of the given buffer in the specified format.</returns>
        public static TimeSpan GetSampleDuration(int sizeInBytes, int sampleRate, AudioChannels channels)
        {
            if (sizeInBytes < 0)
                throw new ArgumentException("Buffer size cannot be negative.", "sizeInBytes");
            // Accepted sample rates are 8000 to 48000 Hz inclusive, the same range in both
            // methods.
            if (sampleRate < 8000 || sampleRate > 48000)
                throw new ArgumentOutOfRangeException("sampleRate");

            if (sizeInBytes == 0)
                return TimeSpan.Zero;
            // Assumes 16-bit samples, so bytes per second = sampleRate × channels × 2. At 44100 Hz
            // stereo that is 176400, so 88200 bytes gives 0.5 s. The division is done in float.
            return TimeSpan.FromSeconds((double)(sizeInBytes / (sampleRate * (int)channels * 16f / 8f)));
        }

        /// <summary>
        /// Gets the size of an audio data buffer that is required for a given duration, at the specified audio output mode.
        /// </summary>
        /// <param name="duration">The duration of audio data playback.</param>
        /// <param name="sampleRate">The sample rate in Hz.</param>        
        /// <param name="channels">The audio channel mode.</param>
        /// <returns>The minimum size of a sound effect buffer required to play the given duration.</returns>
        public static int GetSampleSizeInBytes(TimeSpan duration, int sampleRate = 44100, AudioChannels channels = AudioChannels.Mono)
        {
            // Negative durations and those above the fixed millisecond cap are rejected before any
            // sizing.
            if (duration < TimeSpan.Zero || duration > TimeSpan.FromMilliseconds(134217727))
                throw new ArgumentOutOfRangeException("duration");
            if (sampleRate < 8000 || sampleRate > 48000)
                throw new ArgumentOutOfRangeException("sampleRate");

            // Uses the same byte rate as GetSampleDuration: 0.5 s at 44100 Hz stereo is 88200
            // bytes before WAVFile.Fix2. The cast truncates toward zero.
            return WAVFile.Fix2((int)(duration.TotalSeconds * (sampleRate * (int)channels * 16f / 8f)));
        }
    }
}
