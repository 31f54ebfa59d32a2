using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Web
{
    public static class ImageHelper
    {
        private static readonly byte[] PNG_SIGNATURE = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>
        /// Width and height of a PNG, read from its IHDR chunk (big-endian at bytes 16 and 20).
        /// Throws ArgumentException for anything that is not a PNG.
        /// </summary>
        public static Vector2 GetDimensions(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24)
            {
                throw new ArgumentException("Image data is too short to be a PNG");
            }
            for (int i = 0; i < PNG_SIGNATURE.Length; i++)
            {
                if (bytes[i] != PNG_SIGNATURE[i])
                {
                    throw new ArgumentException("Image data is not a PNG");
                }
            }
            return new Vector2(ReadBigEndianInt(bytes, 16), ReadBigEndianInt(bytes, 20));
        }

        private static int ReadBigEndianInt(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
