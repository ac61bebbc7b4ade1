/*
 * Copies count elements between arrays, with separate start indexes and strides, so element i
 * moves from srcIndex + i*srcStride to destIndex + i*destStride. One overload works on untyped
 * Array values through GetValue and SetValue, and the other works on typed arrays.
 */
using System;

namespace Alvario.Modules.ConfigModule.StreamMasking
{
    public static class ArrayCopyUtility
    {
        public static void StrideCopy(Array source, int srcIndex, int srcStride, Array destination, int destIndex, int destStride, int count)
        {
            for (var i = 0; i < count; i++)
            {
                // Example: srcIndex 0, srcStride 2 and count 3 read indexes 0, 2 and 4, which is
                // how StreamStripper keeps every other byte.
                var fromIndex = i * srcStride + srcIndex;
                var toIndex = i * destStride + destIndex;
                destination.SetValue(source.GetValue(fromIndex), toIndex);
            }
        }

        /// <summary>
        /// Uses the same index math as the Array overload, but with direct element access, so value
        /// types are not boxed through GetValue and SetValue.
        /// </summary>
        public static void StrideCopy<T>(T[] source, int srcIndex, int srcStride, T[] destination, int destIndex, int destStride, int count)
        {
            for (var i = 0; i < count; i++)
            {
                var fromIndex = i * srcStride + srcIndex;
                var toIndex = i * destStride + destIndex;
                destination[toIndex] = source[fromIndex];
            }
        }
    }
}
