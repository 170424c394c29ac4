/*
 * Fixed-length set of bits packed into 32-bit words, with indexing, counting, bitwise operators,
 * value equality, ordering and a hex text form that ParseHexString reads back. Bit i lives in word
 * i / 32 at position i % 32, so word 0 holds bits 0–31. The length is set at construction, and the
 * operators build new vectors instead of changing their operands.
 */
using System;
using System.Globalization;

namespace BelviNia.Utils
{
    public class BitVector : IEquatable<BitVector>, IComparable<BitVector>
    {
        private const int Bits = sizeof(uint) * 8;

        private readonly int _size;
        private readonly uint[] _data;

        public BitVector(int size)
        {
            _size = size;
            // The word count rounds up: size 40 gives 40 / 32 = 1 plus 1 for the remainder, so 2
            // words, with bits 40–63 of the second word as padding. Size 0 gives no words.
            _data = new uint[size / Bits + (size % Bits == 0 ? 0 : 1)];
        }

        public bool this[int index]
        {
            get
            {
                // Example: index 35 maps to word 35 / 32 = 1 with mask 1u << 3 = 0x8.
                var r = 1u << (index % Bits);
                return (_data[index / Bits] & r) != 0;
            }
            set
            {
                var r = 1u << (index % Bits);
                if (value)
                    _data[index / Bits] |= r;
                else
                    _data[index / Bits] &= ~r;
            }
        }

        public int CountBits(bool value)
        {
            var result = 0;
            // Only the first _size bits are visited, so padding never counts, and CountBits(false)
            // equals _size minus CountBits(true).
            for (var i = 0; i < _size; i++)
            {
                if (this[i] == value)
                    result++;
            }
            return result;
        }

        public bool Equals(BitVector other)
        {
            if (other == null)
                return false;
            if (_size != other._size)
                return false;
            // Whole words are compared, so padding bits take part in equality.
            for (var i = 0; i < _data.Length; i++)
            {
                if (_data[i] != other._data[i])
                    return false;
            }
            return true;
        }

        public int CompareTo(BitVector other)
        {
            if (other == null)
                return 1;

            if (_size != other._size)
            {
                // A shorter vector sorts first whatever its contents.
                return _size.CompareTo(other._size);
            }
            // Words are compared as unsigned values starting at word 0, so bits 0–31 decide the
            // order before any higher bits.
            for (int i = 0; i < _data.Length; i++)
            {
                int compare = _data[i].CompareTo(other._data[i]);
                if (compare != 0)
                    return compare;
            }
            return 0;
        }

        public override string ToString()
        {
            var result = "";
            for (int i = 0; i < _data.Length; i++)
                result += _data[i].ToString("X8");
            return result;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var other = obj as BitVector;
            if (other == null)
                return false;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Seeded with the size and then folded over every word, which matches Equals comparing
            // the size and whole words.
            var result = _size.GetHashCode();
            for (var i = 0; i < _data.Length; i++)
                result = CombineHashCodes(result, _data[i].GetHashCode());
            return result;
        }

        private static int CombineHashCodes(int h1, int h2)
        {
            // Computes h1 * 33 XOR h2, and int overflow wraps.
            return ((h1 << 5) + h1) ^ h2;
        }

        public static bool operator ==(BitVector lhs, BitVector rhs)
        {
            // Two nulls are equal, and a single null is unequal to anything.
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return ReferenceEquals(lhs, rhs);
            return lhs.Equals(rhs);
        }

        public static bool operator !=(BitVector lhs, BitVector rhs)
        {
            if (ReferenceEquals(lhs, null) || ReferenceEquals(rhs, null))
                return !ReferenceEquals(lhs, rhs);
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Every word is inverted; the padding bits past _size are kept clear.
        /// </summary>
        public static BitVector operator ~(BitVector x)
        {
            var result = new BitVector(x._size);
            for (var i = 0; i < x._data.Length; i++)
                result._data[i] = ~x._data[i];
            if (x._size % Bits != 0)
                result._data[result._data.Length - 1] &= (1u << (x._size % Bits)) - 1;
            return result;
        }

        public static BitVector operator &(BitVector lhs, BitVector rhs)
        {
            // The result takes lhs's size and word count, and rhs is read at each of lhs's word
            // indices, so rhs needs at least as many words. The | and ^ operators below follow the
            // same rule.
            var result = new BitVector(lhs._size);
            for (var i = 0; i < lhs._data.Length; i++)
                result._data[i] = lhs._data[i] & rhs._data[i];
            return result;
        }

        public static BitVector operator |(BitVector lhs, BitVector rhs)
        {
            var result = new BitVector(lhs._size);
            for (var i = 0; i < lhs._data.Length; i++)
                result._data[i] = lhs._data[i] | rhs._data[i];
            return result;
        }

        public static BitVector operator ^(BitVector lhs, BitVector rhs)
        {
            var result = new BitVector(lhs._size);
            for (var i = 0; i < lhs._data.Length; i++)
                result._data[i] = lhs._data[i] ^ rhs._data[i];
            return result;
        }

        /// <summary>
        /// The leftmost 8 hex digits go to word 0, as ToString writes them. For example, "1F" is
        /// padded to "0000001F", giving word 0 = 0x1F.
        /// </summary>
        public static BitVector ParseHexString(int size, string s)
        {
            var result = new BitVector(size);

            //pad front of string with zeros to get full 32-bit sections
            if (s.Length % 8 != 0)
                s = new string('0', 8 - (s.Length % 8)) + s;

            for (var i = 0; i < result._data.Length; i++)
            {
                var ind = 8 * i;
                // Stops early when the string has fewer 8-digit chunks than there are words, which
                // leaves the later words zero. Chunks beyond the word count are ignored.
                if (ind >= s.Length)
                    break;
                var sPart = s.Substring(ind, 8);

                // uint.Parse throws FormatException on a non-hex character.
                result._data[i] = uint.Parse(sPart, NumberStyles.HexNumber);
            }
            return result;
        }
    }
}
