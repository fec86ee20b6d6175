using BigIntegerLibrary;

/// <summary>
/// Big numbers as the screens show them, and back: up to six digits in full, above that in scientific notation with
/// two decimals, cut off (1234567 is "1.23e6").
/// </summary>
public static class SpecialNumber
{
    /// <summary>
    /// Numbers with more digits than this are shown in scientific notation.
    /// </summary>
    private const int maxPlainDigits = 6;

    public static string ToScientificNotation(BigInteger value)
    {
        string digits = value.ToString();
        string sign = string.Empty;
        if (digits.StartsWith("-"))
        {
            sign = "-";
            digits = digits.Substring(1);
        }
        if (digits.Length <= maxPlainDigits)
        {
            return sign + digits;
        }
        return sign + digits.Substring(0, 1) + "." + digits.Substring(1, 2) + "e" + (digits.Length - 1);
    }

    /// <summary>
    /// For the art-word font of the damage numbers (the same form).
    /// </summary>
    public static string ToArtWordScientificNotation(BigInteger value)
    {
        return ToScientificNotation(value);
    }

    /// <summary>
    /// Reads a number in full or in scientific notation ("1.5e8").
    /// </summary>
    public static BigInteger ToBigInteger(string value)
    {
        string[] parts = value.Trim().ToLower().Split('e');
        if (parts.Length == 1)
        {
            return BigInteger.Parse(parts[0]);
        }
        string[] mantissa = parts[0].Split('.');
        string decimals = mantissa.Length > 1 ? mantissa[1] : string.Empty;
        int exponent = int.Parse(parts[1]) - decimals.Length;
        BigInteger number = BigInteger.Parse(mantissa[0] + decimals);
        return exponent >= 0 ? number * BigInteger.E(exponent) : BigInteger.ShiftRight(number, -exponent);
    }
}
