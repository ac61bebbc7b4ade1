/*
 * Reads a stream of two-byte units and keeps only the first byte of each pair, halving the data.
 * This undoes BytesReader only when each char's significant byte comes first in memory and fits in
 * one byte. Read asks the wrapped stream for twice the requested count, then stride-copies every
 * even-indexed byte into the caller's array. Position, Length and Seek belong to the wrapped
 * stream, so they count the doubled bytes.
 */
using System;
using System.IO;

namespace Alvario.Modules.ConfigModule.StreamMasking
{
    /// <summary>
    /// Converts a wide char stream back to a normal byte stream. Do not use directly but via <see cref="StreamMasker"/>.
    /// </summary>
    public class StreamStripper : Stream
    {
        /// <summary>
        /// Reusable buffer for the doubled source bytes; it starts at 256 and is enlarged when a
        /// read needs more.
        /// </summary>
        private byte[] bytes;
        private readonly Stream internalStream;

        /// <inheritdoc />
        public override bool CanRead => true;

        /// <inheritdoc />
        public override bool CanSeek => internalStream.CanSeek;

        /// <inheritdoc />
        public override bool CanWrite => false;

        /// <inheritdoc />
        public override long Length => internalStream.Length;

        /// <inheritdoc />
        public override long Position
        {
            get
            {
                return internalStream.Position;
            }
            set
            {
                internalStream.Position = value;
            }
        }

        /// <inheritdoc />
        public StreamStripper(Stream stream)
        {
            internalStream = stream;
            bytes = new byte[256];
        }

        /// <inheritdoc />
        public override int Read(byte[] buffer, int index, int count)
        {
            // Example: count 300 needs 600 source bytes, which exceeds 256, so the buffer is
            // reallocated to 600.
            var bytesNeeded = count * 2;
            if (bytesNeeded > bytes.Length)
            {
                bytes = new byte[bytesNeeded];
            }
            var read = internalStream.Read(bytes, 0, bytesNeeded);
            // Integer halving drops a trailing odd byte. For example, 5 bytes read give 2 output
            // bytes, and the fifth byte is not kept for the next call.
            var actuallyRead = read / 2;
            // Stride 2 from index 0 picks bytes 0, 2, 4 and so on, writing them contiguously
            // starting at index.
            ArrayCopyUtility.StrideCopy(bytes, 0, 2, buffer, index, 1, actuallyRead);
            return actuallyRead;
        }

        /// <inheritdoc />
        public override long Seek(long offset, SeekOrigin origin)
        {
            return internalStream.Seek(offset, origin);
        }

        /// <inheritdoc />
        public override void SetLength(long value)
        {
            throw new System.NotImplementedException();
        }

        /// <inheritdoc />
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new System.NotImplementedException();
        }

        /// <inheritdoc />
        public override void Flush()
        {
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the stripper also disposes the wrapped stream.
                internalStream?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
