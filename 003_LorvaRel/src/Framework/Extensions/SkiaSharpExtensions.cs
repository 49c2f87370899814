using SkiaSharp;

namespace Framework.Extensions
{
    /// <summary>
    /// SkiaSharp 绘图扩展
    /// </summary>
    public static class SkiaSharpExtensions
    {
        public static SKPaint InitPaint()
        {
            return new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill };
        }

        /// <summary>
        /// Draws the path filled, scaled to width (or else to height, or else by scale) and
        /// centred on x, y.
        /// </summary>
        public static void DrawSVG(this SKCanvas canvas, SKPaint paint, SKPath path, float scale, float? width, float? height, float x, float y)
        {
            var bounds = path.Bounds;
            var factor = width.HasValue ? width.Value / bounds.Width : height.HasValue ? height.Value / bounds.Height : scale;
            canvas.Save();
            canvas.Translate(x, y);
            canvas.Scale(factor);
            canvas.Translate(-bounds.MidX, -bounds.MidY);
            canvas.DrawPath(path, paint);
            canvas.Restore();
        }
    }
}
