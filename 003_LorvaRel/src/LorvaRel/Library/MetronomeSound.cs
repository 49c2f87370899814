/*
 * Renders one bar of metronome clicks as a byte array. The bar length comes from tempo, beat count
 * and note value. Three equal-length silent buffers are allocated, one per accent level. Each
 * beat's click, read from an embedded WAV resource chosen by the effect name, is written into the
 * buffer that matches that beat's entry in config. BuildNote places the clicks within one beat
 * according to the rhythm value. The three buffers are then merged, passed to AdjustSoundVolume
 * and returned.
 */
using static LorvaRel.Library.Controls.LedBeat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xamarin.Essentials;
using XamarinFramework.Services;

namespace LorvaRel.Library
{
    public static class MetronomeSound
    {
        /// <summary>
        /// 创建节拍器声音
        /// </summary>
        /// <param name="tempo">速度</param>
        /// <param name="beat">拍数</param>
        /// <param name="note">音符节拍分割</param>
        /// <param name="rhythm">节奏分割</param>
        /// <param name="effect">音效</param>
        /// <param name="config">节拍强弱配置</param>
        public static byte[] BuildSound(int tempo, int beat, int note, int rhythm, string effect, List<LedState> config)
        {
            try
            {
                //速度全值
                double tempoValue = 60 * 1000d / tempo / (note / 4d);

                //拍子间隔
                double maxTime = beat * tempoValue;

                Assembly assembly = typeof(App).GetTypeInfo().Assembly;

                //拍子音数据
                var weakData = new byte[SoundEffect.GetSampleSizeInBytes(TimeSpan.FromMilliseconds(maxTime), 44100, SoundEffect.AudioChannels.Mono)];

                // The other two layers share the weak buffer's length, so the same byte offset
                // marks the same moment in all three.
                var littleStrongData = new byte[weakData.Length];

                var strongData = new byte[weakData.Length];

                using Stream weakStream = assembly.GetManifestResourceStream("LorvaRel.Resources.Metronome." + effect + "1.wav");
                using Stream littleStrongStream = assembly.GetManifestResourceStream("LorvaRel.Resources.Metronome." + effect + "2.wav");
                using Stream strongStream = assembly.GetManifestResourceStream("LorvaRel.Resources.Metronome." + effect + "3.wav");

                //每一拍的数据量
                int step = WAVFile.Fix2(weakData.Length / beat);

                //小1/4节拍元素
                rhythm++;

                //遍历每拍
                for (int i = 0; i < beat; i++)
                {
                    //判断每一拍的强弱
                    switch (config[i])
                    {
                        case LedState.LittleStrong:
                            BuildNote(littleStrongStream, littleStrongData, rhythm, i, step);
                            break;
                        case LedState.Strong:
                            BuildNote(strongStream, strongData, rhythm, i, step);
                            break;
                        case LedState.Weak:
                            BuildNote(weakStream, weakData, rhythm, i, step);
                            break;
                    }
                }

                byte[] list = WAVFile.MergeAudios(new List<byte[]> { weakData, littleStrongData, strongData }, 16);
                WAVFile.AdjustSoundVolume(list);

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static void BuildNote(Stream stream, byte[] data, int rhythm, int index, int step)
        {
            //单拍起始位置
            int start = step * index;
            // Clicks are written at offsets from start. In the default case, step 1000 and rhythm
            // 2 give stepCount 500, so clicks land at start and start + 500. Cases 8, 9 and 10
            // split the beat into quarters and sound quarters 1 and 4; 1, 3 and 4; or 1, 2 and 4.
            switch (rhythm)
            {
                case 8:
                    int stepOct1 = WAVFile.Fix2(step / 4);
                    WAVFile.SetStreamSound(stream, data, start);
                    WAVFile.SetStreamSound(stream, data, start + stepOct1 * 3);
                    break;
                case 9:
                    int stepOct2 = WAVFile.Fix2(step / 4);
                    WAVFile.SetStreamSound(stream, data, start);
                    WAVFile.SetStreamSound(stream, data, start + stepOct2 * 2);
                    WAVFile.SetStreamSound(stream, data, start + stepOct2 * 3);
                    break;
                case 10:
                    int stepOct3 = WAVFile.Fix2(step / 4);
                    WAVFile.SetStreamSound(stream, data, start);
                    WAVFile.SetStreamSound(stream, data, start + stepOct3);
                    WAVFile.SetStreamSound(stream, data, start + stepOct3 * 3);
                    break;
                default:
                    //节奏型位置
                    int stepCount = WAVFile.Fix2(step / rhythm);
                    for (int r = 0; r < rhythm; r++)
                    {
                        WAVFile.SetStreamSound(stream, data, start + stepCount * r);
                    }
                    break;
            }
        }
    }
}
