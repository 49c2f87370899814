// Stand-in for the maker's tablature renderer (Evderix.Tablature), which cannot be had.
// A score is JSON: { "ScoreInfo": { "Title" }, "Tracks": [ { "Index", "Name", "Bars": [ { "Notes":
// [ { "String": 1..6 (1 = high E, the top line), "Fret" } ] } ] } ] }. ScoreRenderer draws each line
// of bars of a track as a six-line tab staff with its fret numbers into an SKImage of the layout's
// width, raising PartialRenderFinished once a line.
using System;
using System.Collections.Generic;
using System.Linq;
using Evderix.Tablature.Rendering;
using Newtonsoft.Json;
using SkiaSharp;

namespace Evderix.Tablature
{
    public class Score
    {
        public ScoreInfo ScoreInfo { get; set; } = new ScoreInfo();
        public List<Track> Tracks { get; set; } = new List<Track>();
    }

    public class ScoreInfo
    {
        public string Title { get; set; }
    }

    public class Track
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public List<Bar> Bars { get; set; } = new List<Bar>();
    }

    public class Bar
    {
        public List<Note> Notes { get; set; } = new List<Note>();
    }

    public class Note
    {
        public int String { get; set; }
        public int Fret { get; set; }
    }

    public static class ScoreExtensions
    {
        public static Score FromScoreJson(this string json) => JsonConvert.DeserializeObject<Score>(json);
    }
}

namespace Evderix.Tablature.Rendering
{
    public class LayoutSetting
    {
        public LayoutSetting(float width) => Width = width;
        public float Width { get; }
        public int BarsPerLine { get; set; } = 4;
    }

    public class RenderFinishedEventArgs
    {
        public object RenderResult { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class ScoreRenderer
    {
        const float LineGap = 24, Margin = 30;
        readonly LayoutSetting setting;

        public ScoreRenderer(LayoutSetting setting) => this.setting = setting;

        public event Action<bool> PreRender;
        public event Action<RenderFinishedEventArgs> PartialRenderFinished;
        public event Action<RenderFinishedEventArgs> RenderFinished;
        public event Action<string, Exception> Error;

        public void Render(Score score, int[] trackIndexes)
        {
            try
            {
                var track = score.Tracks.First(t => trackIndexes.Contains(t.Index));
                var bad = track.Bars.SelectMany(b => b.Notes).FirstOrDefault(n => n.String < 1 || n.String > 6 || n.Fret < 0);
                if (bad != null)
                    throw new ArgumentOutOfRangeException(nameof(Note), $"string {bad.String}, fret {bad.Fret} is not on a six-string tab");
                PreRender?.Invoke(false);
                float height = 0;
                for (var line = 0; line * setting.BarsPerLine < track.Bars.Count; line++)
                {
                    var result = DrawLine(track.Bars.Skip(line * setting.BarsPerLine).Take(setting.BarsPerLine).ToList());
                    height += result.Height;
                    PartialRenderFinished?.Invoke(result);
                }
                RenderFinished?.Invoke(new RenderFinishedEventArgs { Width = setting.Width, Height = height });
            }
            catch (Exception ex)
            {
                Error?.Invoke(ex.Message, ex);
            }
        }

        RenderFinishedEventArgs DrawLine(List<Bar> bars)
        {
            var width = setting.Width;
            var height = Margin * 2 + LineGap * 5;
            using (var surface = SKSurface.Create(new SKImageInfo((int)width, (int)height)))
            using (var line = new SKPaint { Color = SKColors.Gray, StrokeWidth = 2, IsAntialias = true })
            using (var text = new SKPaint { Color = SKColors.Black, TextSize = LineGap * 0.8f, IsAntialias = true, TextAlign = SKTextAlign.Center })
            using (var back = new SKPaint { Color = SKColors.White })
            {
                var canvas = surface.Canvas;
                canvas.Clear(SKColors.White);
                for (var s = 0; s < 6; s++)
                    canvas.DrawLine(Margin, Margin + s * LineGap, width - Margin, Margin + s * LineGap, line);
                var barWidth = (width - Margin * 2) / setting.BarsPerLine;
                for (var b = 0; b < bars.Count; b++)
                {
                    var left = Margin + b * barWidth;
                    canvas.DrawLine(left + barWidth, Margin, left + barWidth, Margin + LineGap * 5, line);
                    var notes = bars[b].Notes;
                    for (var n = 0; n < notes.Count; n++)
                    {
                        var x = left + barWidth * (n + 0.5f) / notes.Count;
                        var y = Margin + (notes[n].String - 1) * LineGap;
                        canvas.DrawRect(x - LineGap / 2, y - LineGap / 2, LineGap, LineGap, back);
                        canvas.DrawText(notes[n].Fret.ToString(), x, y + text.TextSize / 3, text);
                    }
                }
                canvas.DrawLine(Margin, Margin, Margin, Margin + LineGap * 5, line);
                return new RenderFinishedEventArgs { RenderResult = surface.Snapshot(), Width = width, Height = height };
            }
        }
    }
}
