// Stand-in for the Teigha (ODA) SDK: reads the size of an image file.
using System;
using System.IO;
using Teigha.Core;

namespace Teigha.TD
{
    internal static class ImageFileSize
    {
        /// <summary>
        /// Reads the pixel size from a PNG, JPEG or BMP header.
        /// </summary>
        public static (int width, int height) Read(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new OdError($"eFileNotFound: {path}");
            }

            var data = File.ReadAllBytes(path);
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                return (BigEndian(data, 16), BigEndian(data, 20));
            }

            if (data.Length >= 26 && data[0] == (byte)'B' && data[1] == (byte)'M')
            {
                return (BitConverter.ToInt32(data, 18), Math.Abs(BitConverter.ToInt32(data, 22)));
            }

            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return ((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                    }

                    i += 2 + length;
                }
            }

            throw new OdError($"eInvalidInput: unsupported image {path}");
        }

        private static int BigEndian(byte[] data, int offset) => (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
    }
}
