/*
 * Draws a five-line staff with a treble clef and notes 0 to 11, limited to those in Config.Notes,
 * onto a SkiaSharp canvas. Assigning Config hooks CanvasView_PaintSurface and asks for a repaint,
 * and the handler unhooks itself on entry. On a pass with no HeightRequest yet, it only sets the
 * height and re-hooks itself, leaving the drawing to a later paint. DrawElement records where each
 * drawn note landed, and that list is handed out as the sender of OnDrawComplate.
 */
using Framework.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LorvaRel.Library.Controls
{
    public class ScoreBoardControl : SKCanvasView
    {
        public ScoreBoardControl()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Fires only when a different Config object is assigned; editing Notes or RootValue on the
        /// current object does not redraw.
        /// </summary>
        public static readonly BindableProperty ConfigProperty = BindableProperty.Create(
            propertyName: "Config", returnType: typeof(ScoreBoardConfig), declaringType: typeof(ScoreBoardControl),
            defaultValue: new ScoreBoardConfig(), defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                (b as ScoreBoardControl).PaintSurface += (b as ScoreBoardControl).CanvasView_PaintSurface;
                (b as ScoreBoardControl).InvalidateSurface();
            });

        public ScoreBoardConfig Config
        {
            get { return (ScoreBoardConfig)GetValue(ConfigProperty); }
            set { SetValue(ConfigProperty, value); }
        }

        public event EventHandler OnDrawComplate;

        /// <summary>
        /// Cleared at the start of each pass and refilled by DrawElement; coordinates are canvas
        /// pixels, not layout units.
        /// </summary>
        List<ScoreBoardPostion> postions = new List<ScoreBoardPostion>();

        private void CanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            postions.Clear();
            PaintSurface -= CanvasView_PaintSurface;
            var width = e.Info.Width - Spacing.ScoreLine;
            // Pixels per layout unit: a 1080-pixel surface on a 360-unit-wide view gives 3.
            var scale = e.Info.Width / (float)this.Width;
            var canvas = e.Surface.Canvas;
            canvas.Clear();

            // -1 means no HeightRequest was set; with ScoreLine 30 and scale 3 the height becomes
            // 210 / 3 = 70 units, seven staff spacings.
            if (this.HeightRequest == -1)
            {
                this.HeightRequest = (Spacing.ScoreLine * 7) / scale;
                PaintSurface += CanvasView_PaintSurface;
                return;
            }

            using var painter = SkiaSharpExtensions.InitPaint();
            painter.Style = SKPaintStyle.Fill;
            // The width after the clef area is cut into 13 slots and left skips the first, so each
            // value v sits at left + v × elementWidth.
            float elementWidth = (width - Spacing.Treble - Spacing.TrebleLeft) / 13;
            float left = Spacing.Treble + Spacing.TrebleLeft + elementWidth;
            painter.StrokeWidth = 1;
            painter.Style = SKPaintStyle.Fill;
            painter.Color = line;
            //直线
            canvas.DrawLine(Spacing.ScoreLine, Spacing.ScoreLine, Spacing.ScoreLine, 5 * Spacing.ScoreLine, painter);
            canvas.DrawLine(width, Spacing.ScoreLine, width, 5 * Spacing.ScoreLine, painter);


            for (int i = 1; i <= 5; i++)
            {
                canvas.DrawLine(Spacing.ScoreLine, i * Spacing.ScoreLine, width, i * Spacing.ScoreLine, painter);
            }
            painter.Color = note;
            float postionX = 0;
            float postionY = 0;

            // Values run from 11, rightmost at three spacings, leftward one slot each. Height
            // drops half a spacing at every step except onto 9, 7, 5, 2 and 0, which share the
            // height of the sharp before them, e.g. 10 and 9 both at 3.5.
            postionX = left + elementWidth * 11;
            postionY = 3 * Spacing.ScoreLine;
            DrawElement(canvas, 11, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            DrawElement(canvas, 10, painter, postionX, postionY, true);
            postionX = postionX - elementWidth;
            DrawElement(canvas, 9, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            DrawElement(canvas, 8, painter, postionX, postionY, true);
            postionX = postionX - elementWidth;
            DrawElement(canvas, 7, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            DrawElement(canvas, 6, painter, postionX, postionY, true);
            postionX = postionX - elementWidth;
            DrawElement(canvas, 5, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            DrawElement(canvas, 4, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            DrawElement(canvas, 3, painter, postionX, postionY, true);
            postionX = postionX - elementWidth;
            DrawElement(canvas, 2, painter, postionX, postionY);
            postionX = postionX - elementWidth;
            postionY = postionY + Spacing.ScoreLine / 2;
            // 1 and 0 land at six spacings, below the bottom staff line at five, and are the only
            // ones given the line colour.
            DrawElement(canvas, 1, painter, postionX, postionY, true, line);
            postionX = postionX - elementWidth;
            DrawElement(canvas, 0, painter, postionX, postionY, false, line);

            MusicPainter.DrawTreble(canvas, painter, note, Spacing.TrebleLeft + Spacing.ScoreLine, Spacing.ScoreLine * 3);
            // The handler is unhooked at this point, so this repaint does not rerun the drawing.
            InvalidateSurface();
            OnDrawComplate?.Invoke(postions, null);
        }

        SKColor line = SKColors.Gray, note = SKColors.White, activeNote = Color.FromHex("#FFFDD000").ToSKColor();

        /// <summary>
        /// Draws and records a value only if Config.Notes holds it; the root gets activeNote when
        /// DisplayRoot is set. The line parameter hides the field of that name, so it stays null
        /// unless passed.
        /// </summary>
        private void DrawElement(SKCanvas canvas, int value, SKPaint painter, float postionX, float postionY, bool sharp = false, SKColor? line = null)
        {
            if (Config.Notes.Contains(value))
            {
                MusicPainter.DrawNote(canvas, painter, (Config.DisplayRoot && value == Config.RootValue ? activeNote : note), postionX, postionY, sharp, false, line);
                postions.Add(new ScoreBoardPostion(value, postionX, postionY));
            }
        }
    }

    public class ScoreBoardConfig : BindableObject
    {
        public int RootValue { get; set; }

        public bool DisplayRoot { get; set; }

        //正常显示值
        public List<int> Notes { get; set; } = new List<int>();
    }

    /// <summary>
    /// One drawn note's value with its canvas pixel position, as delivered by OnDrawComplate.
    /// </summary>
    public class ScoreBoardPostion
    {
        public ScoreBoardPostion(int value, float x, float y)
        {
            Value = value;
            X = x;
            Y = y;
        }

        public int Value { get; set; }

        public float X { get; set; }

        public float Y { get; set; }
    }
}
