using System.Drawing.Imaging;

namespace GALRAZO.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// A new bitmap of the same size in the given pixel format.
        /// </summary>
        public static Bitmap CopyToNewBPP(this Bitmap source, PixelFormat format)
        {
            // Clone converts the pixels; under Mono a 24 bpp bitmap drawn into with Graphics does
            // not show unscaled on screen, while a cloned one does.
            return source.Clone(new Rectangle(0, 0, source.Width, source.Height), format);
        }

        /// <summary>
        /// A width x height copy of the region centred on center. Parts of the region outside the
        /// source stay black.
        /// </summary>
        public static Bitmap CopyToNewBPP(this Bitmap source, int width, int height, Point center, PixelFormat format)
        {
            using (var canvas = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
            {
                using (var g = Graphics.FromImage(canvas))
                {
                    g.Clear(Color.Black);
                    var region = new Rectangle(center.X - width / 2, center.Y - height / 2, width, height);
                    g.DrawImage(source, new Rectangle(0, 0, width, height), region, GraphicsUnit.Pixel);
                }
                return canvas.CopyToNewBPP(format);
            }
        }
    }
}
