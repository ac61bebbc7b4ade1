/*
 * Integer helpers: a swap, Euclid's greatest common factor, and Permutation, which reorders 0 to
 * len-1 either as (Init + i) * Mul mod Len or through a shuffled lookup array.
 */
using System;
using Random = UnityEngine.Random;

namespace JaldaVex.Helper
{
    public static class MathUtilities
    {
        public static void Swap(ref int a, ref int b)
        {
            int c = a;
            a = b;
            b = c;
        }

        public static int GetGreatestCommonFactor(int z1, int z2)
        {
            int N = z1;
            int M = z2;

            // With 12 and 8: 12 % 8 = 4 moves the pair to (8, 4), then 8 % 4 = 0 returns 4; a zero
            // z2 throws DivideByZeroException.
            while (N % M != 0)
            {
                int tmp = N % M;
                N = M;
                M = tmp;
            }

            return M;
        }

        public class Permutation
        {
            public readonly int Init, Len, Mul;
            public readonly int[] Sequence;


            public Permutation(int len)
            {
                Len = len;
                Init = Random.Range(0, len - 1);

                if (Len < 5)
                {
                    Mul = Random.Range(1, Len);
                }
                else
                {
                    // Redraws until Mul shares no factor with len, which makes GetPermutatedIndex
                    // one-to-one over 0 to len-1.
                    do
                    {
                        Mul = Random.Range(3, len - 1);
                    } while (GetGreatestCommonFactor(Mul, len) > 1);
                }
            }

            /// <summary>
            /// The second argument only selects this overload, which fills Sequence instead of Init
            /// and Mul.
            /// </summary>
            public Permutation(int len, int ignore)
            {
                Sequence = new int[len];

                for (int i = 0; i < len; i++)
                {
                    Sequence[i] = i;
                }

                for (int i = 0; i < len; i++)
                {
                    Swap(ref Sequence[i], ref Sequence[Random.Range(0, len)]);
                }
            }

            public int GetPermutatedIndex(int i)
            {
                // The long cast keeps the product from overflowing; Len 7, Init 2, Mul 3 and i 1
                // give 9 % 7 = 2.
                return (int) (((long) Init + i) * Mul % Len);
            }

            public int GetPermutatedIndexAlt(int i)
            {
                return Sequence[i];
            }
        }
    }
}
