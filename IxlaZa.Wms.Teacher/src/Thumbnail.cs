/*
 * Holds a thumbnail decoded once from encoded image bytes, exposing its size and converting
 * implicitly to Bitmap for drawing code.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxlaZa.Wms.Teacher
{
    using System.Drawing;

    public class Thumbnail
    {
        protected Bitmap Bitmap { get; set; }

        public Thumbnail(byte[] bits)
        {
            ImageConverter ic = new ImageConverter();
            Bitmap = (Bitmap)ic.ConvertFrom(bits);
        }

        /// <summary>
        /// Returns the wrapped Bitmap itself, so every caller shares the same instance.
        /// </summary>
        public static implicit operator Bitmap(Thumbnail t)
        {
            return t.Bitmap;
        }

        public int Width
        {
            get { return Bitmap.Width; }
        }

        public int Height
        {
            get { return Bitmap.Height; }
        }
    }
}
