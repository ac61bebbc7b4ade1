using System.IO;
using System.Security.Cryptography;

namespace Alvario.Modules.ConfigModule.StreamMasking
{
    /// <summary>
    /// Used to convert byte streams to wide char streams. This is useful for obfuscating config files.
    /// </summary>
    public class StreamMasker : CryptoStream
    {
        // Placeholder mask; put the real mask bytes here.
        private static readonly byte[] ByteMask = new byte[28];
        private readonly Stream internalStream;

        /// <summary>
        /// Wraps a readable stream with a <see cref="StreamMasker"/>. You can read from this in the expected way
        /// (e.g. via the <see cref="StreamReader"/> class).
        /// </summary>
        public static Stream MakeStreamReader(Stream stream)
        {
            return new StreamStripper(new StreamMasker(new BytesReader(stream), new XorTransform(ByteMask), CryptoStreamMode.Read));
        }
        
        private StreamMasker(Stream stream, ICryptoTransform transform, CryptoStreamMode mode) : base(stream, transform, mode)
        {
            internalStream = stream;
        }

        /// <inheritdoc />
        public override long Seek(long offset, SeekOrigin origin)
        {
            return internalStream.Seek(offset, origin);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                internalStream?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
