/*
 * Decodes an encoded image byte array into a Bitmap once, then exposes its width and height and
 * converts implicitly to Bitmap wherever one is expected.
 */
namespace IxlaZa.Wms.Teacher
{
    using System.Drawing;

    public class StateIconImage
    {
        protected Bitmap Bitmap { get; set; }

        public StateIconImage(byte[] bits)
        {
            ImageConverter ic = new ImageConverter();
            // ConvertFrom returns an Image, so the result is cast to Bitmap.
            Bitmap = (Bitmap)ic.ConvertFrom(bits);
        }

        public static implicit operator Bitmap(StateIconImage t)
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
