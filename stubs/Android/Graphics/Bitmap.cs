// Stand-in of Android.Graphics Bitmap, BitmapFactory and Matrix: real pixels through SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal readonly SKBitmap Pixels;

        internal Bitmap(SKBitmap pixels) => Pixels = pixels;

        public int Width => Pixels.Width;

        public int Height => Pixels.Height;

        public bool Compress(CompressFormat format, int quality, Stream stream) => Pixels.Encode(stream,
            format == CompressFormat.Png ? SKEncodedImageFormat.Png :
            format == CompressFormat.Webp ? SKEncodedImageFormat.Webp : SKEncodedImageFormat.Jpeg, quality);

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), Sampling(filter)));

        /// <summary>
        /// The (x, y, width, height) part of source, transformed by m: the result is as large as the
        /// transformed part's bounds (a 90 degree turn swaps width and height).
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var t = m?.Value ?? SKMatrix.Identity;
            var b = t.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap((int) Math.Round(b.Width), (int) Math.Round(b.Height), source.Pixels.ColorType, source.Pixels.AlphaType);
            using var canvas = new SKCanvas(result);
            using var image = SKImage.FromBitmap(source.Pixels);
            canvas.Clear();
            canvas.SetMatrix(SKMatrix.CreateTranslation(-b.Left, -b.Top).PreConcat(t));
            canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Sampling(filter));
            return new Bitmap(result);
        }

        private static SKSamplingOptions Sampling(bool filter) =>
            filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear) : SKSamplingOptions.Default;

        protected override void Dispose(bool disposing) => Pixels.Dispose();
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The decoded file as stored (EXIF orientation not applied), or null when it is no image.
        /// </summary>
        public static Bitmap DecodeFile(string pathName)
        {
            using var codec = File.Exists(pathName) ? SKCodec.Create(pathName) : null;
            if (codec == null) return null;
            var pixels = new SKBitmap(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            return codec.GetPixels(pixels.Info, pixels.GetPixels()) == SKCodecResult.Success ? new Bitmap(pixels) : null;
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }
}
