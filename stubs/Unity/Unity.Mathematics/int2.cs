// Stand-in for Unity.Mathematics.int2: an integer pair (grid positions, dictionary keys); serialises as x, y.
using System;
using Newtonsoft.Json;

namespace Unity.Mathematics
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct int2 : IEquatable<int2>
    {
        public int x;
        public int y;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static int2 operator +(int2 a, int2 b) => new int2(a.x + b.x, a.y + b.y);
        public static int2 operator -(int2 a, int2 b) => new int2(a.x - b.x, a.y - b.y);
        public static int2 operator *(int2 a, int b) => new int2(a.x * b, a.y * b);

        public bool Equals(int2 other) => x == other.x && y == other.y;
        public override bool Equals(object other) => other is int2 v && Equals(v);
        public override int GetHashCode() => unchecked((int)((uint)x * 0x83B58237u + (uint)y * 0xA9D919BFu + 0x9D2CC1F7u));
        public override string ToString() => "int2(" + x + ", " + y + ")";
    }
}
