/*
 * Encrypts and decrypts strings with the RC4 stream cipher. Encrypt runs rc4 over the UTF-8 bytes
 * of text and key and returns Base64; Decrypt reverses the Base64, runs the same rc4 and reads the
 * bytes as UTF-8. RC4 XORs the data with a keystream that depends only on the key, so one function
 * serves both directions.
 */
using System;
using System.Text;

/// <summary>
/// RC4 of the text's UTF-8 bytes with the key's UTF-8 bytes, written as Base64 (one line, no newline).
/// </summary>
public static class RC4Crypt
{
    public static string Encrypt(string data, string key)
    {
        return Convert.ToBase64String(rc4(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(key)));
    }

    public static string Decrypt(string data, string key)
    {
        return Encoding.UTF8.GetString(rc4(Convert.FromBase64String(data), Encoding.UTF8.GetBytes(key)));
    }

    private static byte[] rc4(byte[] data, byte[] key)
    {
        byte[] s = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            s[i] = (byte)i;
        }
        byte t;
        // The key bytes repeat cyclically to scramble the 256-entry table; a 3-byte key is used as
        // bytes 0,1,2,0,1,2 and so on.
        for (int i = 0, j = 0; i < 256; i++)
        {
            j = (j + s[i] + key[i % key.Length]) & 255;
            t = s[i];
            s[i] = s[j];
            s[j] = t;
        }
        byte[] result = new byte[data.Length];
        // i and j restart at 0 on each call, so every call begins the keystream afresh for its
        // key.
        for (int n = 0, i = 0, j = 0; n < data.Length; n++)
        {
            i = (i + 1) & 255;
            j = (j + s[i]) & 255;
            t = s[i];
            s[i] = s[j];
            s[j] = t;
            result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
        }
        return result;
    }
}
