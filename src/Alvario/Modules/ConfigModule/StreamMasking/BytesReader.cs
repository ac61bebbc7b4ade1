/*
 * Exposes a stream's text, decoded by a StreamReader, as the raw in-memory bytes of .NET chars, so
 * each output pair of bytes is one UTF-16 code unit. Read pulls chars into a reusable buffer and
 * block-copies them into the caller's byte array. Position, Length and Seek pass straight to the
 * wrapped stream, so they count source bytes, not output bytes. The StreamReader reads ahead in
 * blocks, so Position can run ahead of what Read has returned. StreamStripper does the reverse
 * pass by keeping one byte of each pair.
 */
using System;
using System.IO;

namespace Alvario.Modules.ConfigModule.StreamMasking
{
    /// <summary>
    /// Converts a given stream into an causing it to be read as wide chars. Do not use directly but use
    /// <see cref="StreamMasker"/> instead.
    /// </summary>
    public class BytesReader : Stream
    {
        private const int BytesPerChar = 2;

        private readonly Stream internalStream;
        private readonly StreamReader reader;
        /// <summary>
        /// Scratch char buffer that is reused across reads; it starts at 128 chars and is replaced
        /// by a larger one when a read asks for more.
        /// </summary>
        private char[] chars;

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

        public BytesReader(Stream stream)
        {
            internalStream = stream;
            // The default StreamReader decoding applies: UTF-8 unless a byte order mark at the
            // start selects another encoding.
            reader = new StreamReader(stream);
            chars = new char[128];
        }

        /// <inheritdoc />
        public override int Read(byte[] buffer, int index, int count)
        {
            // Each char yields exactly two bytes, so an odd count could not be filled without
            // splitting a char; for example, count 7 throws.
            if (count % 2 == 1)
            {
                throw new Exception("given buffer has to be of even length");
            }
            // Grows the buffer to count/2 chars; for example, count 400 against 128 chars (256
            // bytes) allocates 200 chars.
            if (count > chars.Length * 2)
            {
                chars = new char[count / 2];
            }
            // Converts the number of chars read into a byte count by doubling it. When no chars
            // remain, the result is 0, which reports end of stream.
            var bytesRead = reader.Read(chars, 0, count / 2) * 2;
            // BlockCopy copies the chars' raw memory, so the order of the bytes in each pair
            // follows the platform's endianness.
            Buffer.BlockCopy(chars, 0, buffer, index, bytesRead);
            return bytesRead;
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
                // Disposes both the wrapped stream and the reader, so this wrapper owns the stream
                // it was given.
                internalStream?.Dispose();
                reader?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
