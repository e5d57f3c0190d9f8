/*
 * Writes an ICO file in memory and loads it as an Icon. The file has a six-byte header and one
 * sixteen-byte directory entry per size, then each image as a 40-byte bitmap header followed by
 * zeroed pixel and mask data.
 */
using System.Drawing;
using System.IO;

namespace AutoMate.Plugins.UI.Tests
{
    /// <summary>Builds an icon file that holds one plain 32-bit image of each given size.</summary>
    public static class TestIcon
    {
        public static Icon Create(params int[] sizes)
        {
            var images = new MemoryStream();
            var file = new BinaryWriter(new MemoryStream());
            file.Write((short)0);
            file.Write((short)1);
            file.Write((short)sizes.Length);
            foreach (var size in sizes)
            {
                // Each mask row holds one bit per pixel, padded to four bytes. For size 16 that is
                // (2 + 3) / 4 * 4 = 4 bytes, so length = 40 + 1024 + 64 = 1128.
                var maskRow = (size / 8 + 3) / 4 * 4;
                var length = 40 + size * size * 4 + maskRow * size;
                file.Write((byte)size);
                file.Write((byte)size);
                file.Write((short)0);
                file.Write((short)1);
                file.Write((short)32);
                file.Write(length);
                // The image's offset is the header, plus all the entries, plus the images written
                // so far.
                file.Write((int)(6 + 16 * sizes.Length + images.Length));

                var image = new BinaryWriter(images);
                image.Write(40);
                image.Write(size);
                // The height counts both the color image and the mask, so it is twice the size.
                image.Write(size * 2);
                image.Write((short)1);
                image.Write((short)32);
                image.Write(new byte[24]);
                image.Write(new byte[length - 40]);
            }
            file.Write(images.ToArray());
            file.BaseStream.Position = 0;
            return new Icon(file.BaseStream);
        }
    }
}
