/*
 * DES cipher of the server calls and the downloaded bundles: CBC with PKCS7 padding, the key and
 * the IV both the first 8 bytes of the UTF-8 key (padded with zeros). Text goes in as UTF-8 and
 * comes out as Base64, so it can travel in a form field. Text that can't be deciphered (another key,
 * or not Base64) gives nothing to read: null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : Encryption
{
    public override string Encrypt(string text, string key)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        return Convert.ToBase64String(Transform(data, key, true));
    }

    public override string Decrypt(string text, string key)
    {
        try
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), key, false));
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException)
        {
            return null;
        }
    }

    public override byte[] Decrypt(byte[] data, string key)
    {
        return Transform(data, key, false);
    }

    private static byte[] Transform(byte[] data, string key, bool encrypt)
    {
        byte[] keyBytes = new byte[8];
        byte[] raw = Encoding.UTF8.GetBytes(key ?? string.Empty);
        Array.Copy(raw, keyBytes, Math.Min(raw.Length, 8));

        using (DES des = DES.Create())
        {
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            ICryptoTransform transform = encrypt
                ? des.CreateEncryptor(keyBytes, keyBytes)
                : des.CreateDecryptor(keyBytes, keyBytes);
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(data, 0, data.Length);
                }
                return ms.ToArray();
            }
        }
    }
}
