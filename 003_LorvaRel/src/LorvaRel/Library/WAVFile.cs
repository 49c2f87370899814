using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LorvaRel.Library
{
    public static class WAVFile
    {
        /// <summary>
        /// 混音
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="bitsPerSample"></param>
        /// <returns></returns>
        public static byte[] MergeAudios(List<byte[]> datas, int bitsPerSample = 16)
        {
            // Mixes 16-bit little-endian PCM tracks; the output is as long as the longest input,
            // and shorter tracks add silence past their end.
            var maxValue = Highest16BitSampleValue(datas);
            // Headroom scales with track count, e.g. max 20000 and two tracks gives 20000 - 16383
            // = 3617 and coef about 0.82.
            var newMaxValue = (short)(maxValue - (short.MaxValue / (short)datas.Count));
            // Silent tracks (peak 0) are mixed as they are.
            double coef = maxValue == 0 ? 1 : Math.Abs(1.0 - ((double)newMaxValue / maxValue));
            // Max throws on an empty list, and dividing by a count of zero would too, so at least
            // one track is required.
            var bytes = new byte[datas.Max(s => s.Length)];
            for (int index = 0; index < bytes.Length; index += 2)//一个sample 2byte
            {
                int sample = 0;
                foreach (var data in datas)
                {
                    if (data.Length > index)
                    {
                        sample += (int)(Get16BitSampleValue(data, index) * coef);
                    }
                }
                // Summing every track and then dividing by the count keeps the mix inside the
                // 16-bit range for aligned peaks.
                sample /= datas.Count;
                Write16BitSampleValue(bytes, sample, index);
            }
            return bytes;
        }

        /// <summary>
        /// The peak magnitude, positive or negative; the result is 0 when every sample is zero.
        /// </summary>
        private static int Highest16BitSampleValue(List<byte[]> datas)
        {
            int result = 0;
            datas.ForEach(item =>
            {
                for (int index = 0; index < item.Length; index += 2)
                {
                    result = Math.Max(result, Math.Abs(Get16BitSampleValue(item, index)));
                }
            });
            return result;
        }
        private static int Get16BitSampleValue(byte[] data, int index)
        {
            return BitConverter.ToInt16(data, index);
        }
        private static void Write16BitSampleValue(byte[] data, int value, int index)
        {
            var bytes = BitConverter.GetBytes(value);
            // GetBytes yields the int's bytes in machine order, so the low two bytes are made to
            // sit first before copying them.
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            data[index] = bytes[0];
            data[index + 1] = bytes[1];
        }

        /// <summary>
        /// 设置音源
        /// </summary>
        /// <param name="soundSource">音源</param>
        /// <param name="data">目标数据</param>
        /// <param name="startIndex">开始位置</param>
        public static void SetStreamSound(Stream soundSource, byte[] data, int startIndex)
        {
            if (soundSource != null)
            {
                // Samples are two bytes, so an odd offset is rounded down to keep the copy
                // sample-aligned.
                if (startIndex % 2 != 0)
                {
                    startIndex -= 1;
                }
                // The first 44 bytes are taken as the WAV header and skipped; the copy is clipped
                // so it fits inside data.
                int dataLength = (int)soundSource.Length - 44;
                if (data.Length < startIndex + dataLength)
                {
                    dataLength = data.Length - startIndex;
                }
                soundSource.Position = 44;
                soundSource.Read(data, startIndex, dataLength);
            }
        }

        /// <summary>
        /// Load file data.
        /// </summary>
        /// <returns>The data from file.</returns>
        public static byte[] LoadDataFromStream(Stream stream)
        {
            // Result length is the stream length minus the 44-byte header, which is skipped.
            var result = new byte[stream.Length - 44];
            stream.Position = 44;
            stream.Read(result, 0, result.Length);
            return result;
        }

        public static void AdjustSoundVolume(byte[] data)
        {
            var maxValue = 0;
            for (int index = 0; index < data.Length; index += 2)//一个sample 2byte
            {
                maxValue = Math.Max(maxValue, Math.Abs(Get16BitSampleValue(data, index)));
            }
            if (maxValue == 0)
            {
                return;
            }
            // Integer division gives a whole-number gain, e.g. peak 10000 gives 32767 / 10000 = 3,
            // so quiet audio is boosted in whole steps only. The peak is taken on both sides, so
            // the gain never pushes a trough past the 16-bit range; a full-scale trough gives 0,
            // which leaves the audio as it is.
            int coef = short.MaxValue / maxValue;
            if (coef > 1)
            {
                for (int index = 0; index < data.Length; index += 2)//一个sample 2byte
                {
                    var sample = Get16BitSampleValue(data, index);
                    Write16BitSampleValue(data, coef * sample, index);
                }
            }
        }

        /// <summary>
        /// Rounds an odd value down to the even sample boundary, e.g. 7 becomes 6; even values pass
        /// through.
        /// </summary>
        public static int Fix2(this int value)
        {
            if (value % 2 != 0)
            {
                return value - 1;
            }
            return value;
        }
    }
}
