// Stand-in for BigIntegerLibrary (the game's big-integer library): BigInteger as a class over System.Numerics.BigInteger,
// with the decimal helpers that the game's price and blood formulas use (E, ShiftRight, Percent, Length).
using System.Globalization;

namespace BigIntegerLibrary
{
    /// <summary>
    /// An integer of any size; values are immutable.
    /// </summary>
    public class BigInteger
    {
        private readonly System.Numerics.BigInteger value;

        public BigInteger(long n)
        {
            value = n;
        }

        private BigInteger(System.Numerics.BigInteger n)
        {
            value = n;
        }

        /// <summary>
        /// Number of decimal digits (without sign); 0 has one digit.
        /// </summary>
        public int Length
        {
            get { return System.Numerics.BigInteger.Abs(value).ToString(CultureInfo.InvariantCulture).Length; }
        }

        /// <summary>
        /// 10 to the power n.
        /// </summary>
        public static BigInteger E(int n)
        {
            return new BigInteger(System.Numerics.BigInteger.Pow(10, n));
        }

        /// <summary>
        /// Decimal shift right: a divided by 10^n, truncated.
        /// </summary>
        public static BigInteger ShiftRight(BigInteger a, int n)
        {
            return new BigInteger(a.value / System.Numerics.BigInteger.Pow(10, n));
        }

        /// <summary>
        /// a as a share of b, scaled by 10^digits and truncated (digits 2: whole percent).
        /// </summary>
        public static BigInteger Percent(BigInteger a, BigInteger b, int digits)
        {
            return new BigInteger(a.value * System.Numerics.BigInteger.Pow(10, digits) / b.value);
        }

        public static BigInteger Pow(BigInteger a, BigInteger exponent)
        {
            return new BigInteger(System.Numerics.BigInteger.Pow(a.value, (int)exponent.value));
        }

        /// <summary>
        /// Parses a decimal integer, optionally signed.
        /// </summary>
        public static BigInteger Parse(string str)
        {
            return new BigInteger(System.Numerics.BigInteger.Parse(str.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
        }

        public static implicit operator BigInteger(int n)
        {
            return new BigInteger(n);
        }

        public static implicit operator BigInteger(long n)
        {
            return new BigInteger(n);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value + b.value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value - b.value);
        }

        public static BigInteger operator -(BigInteger a)
        {
            return new BigInteger(-a.value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value * b.value);
        }

        /// <summary>
        /// Integer division, truncated toward zero.
        /// </summary>
        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.value / b.value);
        }

        /// <summary>
        /// Equal values; a null reference equals only null.
        /// </summary>
        public static bool operator ==(BigInteger a, BigInteger b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            return a.value == b.value;
        }

        public static bool operator !=(BigInteger a, BigInteger b)
        {
            return !(a == b);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.value < b.value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.value > b.value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.value <= b.value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.value >= b.value;
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return !ReferenceEquals(other, null) && value == other.value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Decimal digits, with a leading '-' when negative.
        /// </summary>
        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
