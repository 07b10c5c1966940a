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
            return source.CopyToNewBPP(source.Width, source.Height, new Point(source.Width / 2, source.Height / 2), format);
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
                // Drawn at 32 bpp and converted by Clone: under Mono a bitmap made at 24 bpp does not
                // show unscaled on screen.
                return canvas.Clone(new Rectangle(0, 0, canvas.Width, canvas.Height), format);
            }
        }
    }
}
