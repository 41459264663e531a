// Stand-in for the server side of the game's DES (002_Facebook/src/DESEncryption.cs): CBC, PKCS7, key and
// IV both the first 8 bytes of the UTF-8 key padded with zeros; text travels as Base64 of the UTF-8 bytes.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public static class Des
    {
        public static string EncryptText(string text, string key)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), key, true));
        }

        public static string DecryptText(string text, string key)
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), key, false));
        }

        public static byte[] Encrypt(byte[] data, string key)
        {
            return Transform(data, key, true);
        }

        static byte[] Transform(byte[] data, string key, bool encrypt)
        {
            byte[] keyBytes = new byte[8];
            byte[] raw = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(raw, keyBytes, Math.Min(raw.Length, 8));
            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.CBC;
                des.Padding = PaddingMode.PKCS7;
                ICryptoTransform t = encrypt ? des.CreateEncryptor(keyBytes, keyBytes) : des.CreateDecryptor(keyBytes, keyBytes);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, t, CryptoStreamMode.Write))
                        cs.Write(data, 0, data.Length);
                    return ms.ToArray();
                }
            }
        }
    }
}
