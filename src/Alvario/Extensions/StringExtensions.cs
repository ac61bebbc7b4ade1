/*
 * Converts strings to and from their raw UTF-16 bytes and applies a repeating XOR mask. Since XOR
 * undoes itself, masking a string and then masking the resulting bytes gives the string back.
 */
using System;
using System.Text;

namespace Alvario.Extensions
{
    public static class StringExtensions
    {
        public static byte[] GetBytes(this string str)
        {
            // Each char takes two bytes, copied in the platform's byte order with no encoding
            // step.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        // Placeholder mask; replace with the project's own bytes.
        private static readonly byte[] ByteMask = new byte[]{
            0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08
        };
            

        public static byte[] Mask(this string str)
        {
            var bytes = str.GetBytes();
            for (int i = 0; i < bytes.Length;)
            {
                // i++ yields the current index and advances i, so bytes[i-1] is that byte. The
                // mask repeats: data index 8 reuses mask index 0.
                int m = i++ % ByteMask.Length;
                bytes[i-1] = (byte) (bytes[i-1] ^ ByteMask[m]);
            }
            return bytes;
        }

        public static string Mask(this byte[] bytes)
        {
            // The given array is changed in place before it becomes a string.
            for (int i = 0; i < bytes.Length;)
            {
                int m = i++ % ByteMask.Length;
                bytes[i-1] = (byte) (bytes[i-1] ^ ByteMask[m]);
            }
            return bytes.GetString();
        }
    }

    public static class BytesExtensions
    {
        public static string GetString(this byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }
}
