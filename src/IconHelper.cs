/*
 * Extension methods that return a copy of an icon at a requested size. Every overload passes
 * through GetSize(Icon, Size), which round-trips the icon through a memory stream.
 */
using System.Drawing;

namespace AutoMate.Plugins.UI
{
    public static class IconHelper
    {
        public static Icon GetSize(this Icon icon, int width, int height)
        {
            return GetSize(icon, new Size(width, height));
        }

        public static Icon GetSize16(this Icon icon)
        {
            return GetSize(icon, new Size(16, 16));
        }

        public static Icon GetSize32(this Icon icon)
        {
            return GetSize(icon, new Size(32, 32));
        }

        public static Icon GetSize48(this Icon icon)
        {
            return GetSize(icon, new Size(48, 48));
        }

        public static Icon GetSize64(this Icon icon)
        {
            return GetSize(icon, new Size(64, 64));
        }

        public static Icon GetSize(this Icon icon, Size size)
        {
            // Saving and rewinding to position 0 lets the Icon(Stream, Size) constructor reread
            // the images and pick the closest one, so a 16/32/48 icon asked for 32x32 yields its
            // 32x32 image.
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                icon.Save(stream);
                stream.Position = 0;
                return new Icon(stream, size);
            }
        }
    }
}
