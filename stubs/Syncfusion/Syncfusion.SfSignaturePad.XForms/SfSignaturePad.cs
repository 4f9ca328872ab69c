// Stand-in for Syncfusion's SfSignaturePad: only the members the app calls, plus Sign(), which the
// stand-in phone calls to draw one stroke of a signature. Save() draws the strokes with SkiaSharp
// into a PNG and sets ImageSource to a StreamImageSource over it (null when nothing was drawn).
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;

namespace Syncfusion.XForms.SignaturePad
{
    public class SfSignaturePad : View
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SfSignaturePad), Color.Black);
        public static readonly BindableProperty MinimumStrokeWidthProperty = BindableProperty.Create(nameof(MinimumStrokeWidth), typeof(double), typeof(SfSignaturePad), 1d);

        readonly List<SKPoint[]> strokes = new List<SKPoint[]>();

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public double MinimumStrokeWidth { get => (double)GetValue(MinimumStrokeWidthProperty); set => SetValue(MinimumStrokeWidthProperty, value); }

        /// <summary>The signature drawn by the last Save(), or null.</summary>
        public ImageSource ImageSource { get; private set; }

        /// <summary>The phone's user signs: one wavy stroke across the pad, a little different each time.</summary>
        public void Sign()
        {
            var n = strokes.Count;
            var points = new SKPoint[40];
            for (var i = 0; i < points.Length; i++)
            {
                var x = 0.1f + 0.8f * i / (points.Length - 1);
                points[i] = new SKPoint(x, 0.5f + 0.25f * (float)Math.Sin(x * (8 + n) + n));
            }
            strokes.Add(points);
        }

        public void Clear()
        {
            strokes.Clear();
            ImageSource = null;
        }

        public void Save()
        {
            if (strokes.Count == 0)
            {
                ImageSource = null;
                return;
            }
            int width = Width > 0 ? (int)Width : 600, height = Height > 0 ? (int)Height : 300;
            byte[] png;
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeCap = SKStrokeCap.Round, StrokeWidth = (float)MinimumStrokeWidth })
            {
                var c = StrokeColor.IsDefault ? Color.Black : StrokeColor;
                paint.Color = new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
                surface.Canvas.Clear(SKColors.Transparent);
                foreach (var stroke in strokes)
                {
                    for (var i = 1; i < stroke.Length; i++)
                    {
                        surface.Canvas.DrawLine(stroke[i - 1].X * width, stroke[i - 1].Y * height, stroke[i].X * width, stroke[i].Y * height, paint);
                    }
                }
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    png = data.ToArray();
                }
            }
            ImageSource = ImageSource.FromStream(() => new MemoryStream(png));
        }
    }
}
