/*
 * Extension methods on SKCanvas that draw music symbols: treble clef, whole note, flat and sharp.
 * Each sets the shared paint's color and passes parsed SVG path data with a scale and a per-symbol
 * spacing to DrawSVG. DrawNote builds on the others: it draws an optional accidental to the left,
 * shifts the note right by that symbol's spacing, and can add a ledger line.
 */
using Evderix.Shared;
using Framework.Extensions;
using SkiaSharp;

namespace LorvaRel.Library
{
    /// <summary>
    /// 乐谱笔刷类
    /// </summary>
    public static class MusicPainter
    {
        // 高音谱号
        public static void DrawTreble(this SKCanvas canvas, SKPaint painter, SKColor color, float x, float y)
        {
            // The paint's color is changed in place, so it stays set for the caller after the
            // call.
            painter.Color = color;

            canvas.DrawSVG(painter,
                SKPath.ParseSvgPathData(MusicPathData.TrebleData),
                Spacing.Scale,
                Spacing.Treble,
                null,
                x, y);
        }

        // 绘制音符 (C D E F G A B)
        public static void DrawNote(this SKCanvas canvas, SKPaint painter, SKColor color, float x, float y, bool sharp = false, bool flat = false, SKColor? line = null)
        {

            painter.Color = color;

            // 绘制降号
            if (flat)
            {
                DrawFlat(canvas, painter, color, x - (Spacing.Note + Spacing.Flat), y);
                x += Spacing.Flat;
            }

            // 绘制升号
            if (sharp && !flat)
            {
                // The sharp sits at x minus (Note minus Flat) spacing, closer to the note than a
                // flat, which sits at x minus (Note plus Flat).
                DrawSharp(canvas, painter, color, x - (Spacing.Note - Spacing.Flat), y);
                x += Spacing.Sharp;
            }

            // 绘制音符

            canvas.DrawSVG(painter,
                SKPath.ParseSvgPathData(MusicPathData.WholeData),
                Spacing.Scale,
                Spacing.Note,
                null,
                x, y);

            // The ledger line runs one Note spacing either side of the shifted x at height y, and
            // leaves the paint set to the line color.
            if (line != null)
            {
                painter.Color = line.Value;
                canvas.DrawLine(x - Spacing.Note, y, x + Spacing.Note, y, painter);
            }
        }

        // 绘制降
        public static void DrawFlat(this SKCanvas canvas, SKPaint painter, SKColor color, float x, float y)
        {
            painter.Color = color;
            canvas.DrawSVG(painter,
                SKPath.ParseSvgPathData(MusicPathData.FlatData),
                Spacing.Scale,
                Spacing.Flat,
                null,
                x, y);
        }

        // 绘制升
        public static void DrawSharp(this SKCanvas canvas, SKPaint painter, SKColor color, float x, float y)
        {
            painter.Color = color;
            canvas.DrawSVG(painter,
                SKPath.ParseSvgPathData(MusicPathData.SharpData),
                Spacing.Scale,
                Spacing.Sharp,
                null,
                x, y);
        }

    }

}
