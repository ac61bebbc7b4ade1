/*
 * Each new Uid passes the next value of a shared static counter through one Permutation over
 * Int32.MaxValue, so ids look scrambled yet stay distinct for the first Int32.MaxValue instances.
 */
using System;
using static JaldaVex.Helper.MathUtilities;
using Random = UnityEngine.Random;

namespace JaldaVex.Alvario.Helper
{
    public class Uid
    {
        private static readonly Permutation Permutation = new Permutation(Int32.MaxValue);
        public readonly int Id;
        static int _instances;

        public Uid()
        {
            Id = Permutation.GetPermutatedIndex(_instances);
            _instances++;
        }

        public static implicit operator int(Uid id)
        {
            return id.Id;
        }

        public static implicit operator uint(Uid id)
        {
            return (uint) id.Id;
        }
    }
}
