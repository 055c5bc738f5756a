using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AESENC
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) for the save data. The 256-bit key is the SHA-256 of the key text; each
    /// call makes a fresh random IV, which is written before the cipher text. The result is Base64.
    /// </summary>
    public static class AES
    {
        private const string DefaultKey = "Game.SaveData.AES256.Key";

        public static string AESEncrypt256(string plain, string key = DefaultKey)
        {
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = GetKey(key);
                aes.GenerateIV();

                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (ICryptoTransform enc = aes.CreateEncryptor())
                    using (CryptoStream cs = new CryptoStream(ms, enc, CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plain ?? string.Empty);
                        cs.Write(data, 0, data.Length);
                        cs.FlushFinalBlock();
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Throws FormatException or CryptographicException when the text is not something
        /// AESEncrypt256 made with the same key.
        /// </summary>
        public static string AESDecrypt256(string encoded, string key = DefaultKey)
        {
            byte[] all = Convert.FromBase64String(encoded);
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = GetKey(key);

                int ivLength = aes.BlockSize / 8;
                if (all.Length < ivLength)
                {
                    throw new CryptographicException("AESDecrypt256 : data too short");
                }
                byte[] iv = new byte[ivLength];
                Array.Copy(all, 0, iv, 0, ivLength);
                aes.IV = iv;

                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(all, ivLength, all.Length - ivLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static byte[] GetKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
        }
    }
}
