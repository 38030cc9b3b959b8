using System;
using System.Text;

/// <summary>
/// RC4 over the UTF-8 bytes of a text, with a fixed key; the cipher bytes travel as Base64. RC4 is
/// its own inverse, so DecryptRC4(EncryptRC4(s)) gives s back.
/// </summary>
public static class RC4Crypt
{
    private const string KEY = "YOUR_RC4_CRYPT_KEY";

    public static string EncryptRC4(string strPlain)
    {
        byte[] bytes = Crypt(Encoding.UTF8.GetBytes(strPlain));
        return Convert.ToBase64String(bytes);
    }

    public static string DecryptRC4(string strCipher)
    {
        byte[] bytes = Crypt(Convert.FromBase64String(strCipher));
        return Encoding.UTF8.GetString(bytes);
    }

    private static byte[] Crypt(byte[] data)
    {
        byte[] key = Encoding.UTF8.GetBytes(KEY);

        // Key scheduling: a permutation of 0..255 mixed by the key.
        byte[] s = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            s[i] = (byte)i;
        }

        for (int i = 0, j = 0; i < 256; i++)
        {
            j = (j + s[i] + key[i % key.Length]) & 0xFF;
            Swap(s, i, j);
        }

        // Each byte is XORed with the next byte of the key stream.
        byte[] result = new byte[data.Length];
        for (int n = 0, i = 0, j = 0; n < data.Length; n++)
        {
            i = (i + 1) & 0xFF;
            j = (j + s[i]) & 0xFF;
            Swap(s, i, j);
            result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
        }

        return result;
    }

    private static void Swap(byte[] s, int i, int j)
    {
        byte temp = s[i];
        s[i] = s[j];
        s[j] = temp;
    }
}
