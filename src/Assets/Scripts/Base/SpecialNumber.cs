using BigIntegerLibrary;

/// <summary>
/// Big numbers as the screens show them, and back.
/// </summary>
public static class SpecialNumber
{
    public static string ToScientificNotation(BigInteger value)
    {
        return null;
    }

    /// <summary>
    /// For the art-word font of the damage numbers.
    /// </summary>
    public static string ToArtWordScientificNotation(BigInteger value)
    {
        return null;
    }

    public static BigInteger ToBigInteger(string value)
    {
        return null;
    }
}
