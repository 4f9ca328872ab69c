// Stand-in for the Xam.Plugin.Media plug-in: only the members the app calls. The stand-in phone's
// camera is always there; a photo is a picture drawn with SkiaSharp (a card-like frame for the rear
// camera, a face-like oval for the front one), numbered per shot and saved as a JPEG of the
// requested quality in the temporary folder.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice { Rear, Front }

    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CustomPhotoSize { get; set; } = 100;
        public bool RotateImage { get; set; } = true;
    }

    public class MediaFile : IDisposable
    {
        readonly byte[] bytes;

        public MediaFile(string path, byte[] bytes)
        {
            Path = path;
            this.bytes = bytes;
        }

        public string Path { get; }

        public Stream GetStream() => new MemoryStream(bytes, false);

        /// <summary>The picture is drawn upright, so the rotated stream is the same picture.</summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken));
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        int shots;

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            var shot = Interlocked.Increment(ref shots);
            var front = options.DefaultCamera == CameraDevice.Front;
            // Full size is 1280 x 800 (800 x 1000 for the front camera); Custom scales it by percent.
            var scale = options.PhotoSize == PhotoSize.Custom ? Math.Max(1, options.CustomPhotoSize) / 100f : 1f;
            int width = (int)((front ? 800 : 1280) * scale), height = (int)((front ? 1000 : 800) * scale);
            byte[] bytes;
            using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill })
            {
                var canvas = surface.Canvas;
                canvas.Clear(new SKColor(0xE0, 0xE0, 0xE0));
                paint.Color = SKColor.FromHsl(shot * 47 % 360, 60, 55);
                if (front)
                {
                    canvas.DrawOval(width / 2f, height / 2f, width * 0.3f, height * 0.35f, paint);
                }
                else
                {
                    canvas.DrawRoundRect(new SKRect(width * 0.1f, height * 0.15f, width * 0.9f, height * 0.85f), width * 0.03f, width * 0.03f, paint);
                }
                paint.Color = SKColors.White;
                for (var i = 0; i < shot % 5 + 1; i++)
                {
                    canvas.DrawCircle(width * (0.2f + i * 0.12f), height * 0.3f, width * 0.04f, paint);
                }
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, Math.Max(1, Math.Min(100, options.CompressionQuality))))
                {
                    bytes = data.ToArray();
                }
            }
            var path = Path.Combine(Path.GetTempPath(), "Belletor", $"IMG_{DateTime.Now:yyyyMMdd_HHmmss}_{shot}.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return Task.FromResult(new MediaFile(path, bytes));
        }
    }
}
