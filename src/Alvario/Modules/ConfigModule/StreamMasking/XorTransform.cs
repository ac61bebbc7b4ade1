/*
 * An ICryptoTransform that XORs each byte with a repeating mask, so applying it twice with the
 * same mask restores the input. It keeps its own copy of the mask and zeroes that copy on Dispose.
 * Input and output block sizes both equal the mask length.
 */
using System;
using System.Security.Cryptography;

namespace Alvario.Modules.ConfigModule.StreamMasking
{
    public class XorTransform : ICryptoTransform
    {
        /// <inheritdoc />
        public bool CanReuseTransform => true;

        /// <inheritdoc />
        public bool CanTransformMultipleBlocks => true;

        /// <inheritdoc />
        public int InputBlockSize => mask.Length;

        /// <inheritdoc />
        public int OutputBlockSize => mask.Length;

        private readonly byte[] mask;

        public XorTransform(byte[] mask)
        {
            this.mask = new byte[mask.Length];
            // Because the mask is copied, later changes to the caller's array do not alter this
            // transform.
            Array.Copy(mask, this.mask, mask.Length);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Array.Clear(mask, 0, mask.Length);
        }

        /// <inheritdoc />
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // apply mask to bytes 
            for (var i = 0; i < inputCount; i++)
            {
                var fromIdx = i + inputOffset;
                var toIdx = i + outputOffset;
                // The mask position restarts at 0 on every call; for example, with a 4-byte mask,
                // a call at input offset 6 still XORs its first byte with mask[0]. Alignment holds
                // across calls only when callers feed whole blocks of mask length. An empty mask
                // throws DivideByZeroException here once inputCount is above zero.
                var maskIdx = i % mask.Length;
                
                outputBuffer[toIdx] = (byte) (inputBuffer[fromIdx] ^ mask[maskIdx]);
            }
            
            return inputCount;
        }

        /// <inheritdoc />
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // apply mask to remaining bytes 
            var output = new byte[inputCount];
            // Uses the same per-call mask alignment into a fresh array of inputCount bytes;
            // inputCount 0 returns an empty array.
            TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
            return output;
        }
    }
}
