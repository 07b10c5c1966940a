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
            var copy = new Bitmap(source.Width, source.Height, format);
            using (var g = Graphics.FromImage(copy))
            {
                g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height));
            }
            return copy;
        }

        /// <summary>
        /// A width x height copy of the region centred on center. Parts of the region outside the
        /// source stay black.
        /// </summary>
        public static Bitmap CopyToNewBPP(this Bitmap source, int width, int height, Point center, PixelFormat format)
        {
            var copy = new Bitmap(Math.Max(1, width), Math.Max(1, height), format);
            using (var g = Graphics.FromImage(copy))
            {
                g.Clear(Color.Black);
                var region = new Rectangle(center.X - width / 2, center.Y - height / 2, width, height);
                g.DrawImage(source, new Rectangle(0, 0, width, height), region, GraphicsUnit.Pixel);
            }
            return copy;
        }
    }
}
