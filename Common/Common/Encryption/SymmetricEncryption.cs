using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dranetia.Phoenix.Common.Encryption
{
    /// <summary>
    /// Encrypts the credentials kept in the workstation's configuration files: Base64 of the IV followed
    /// by the cipher text, under a key derived from a fixed phrase (AES-128-CBC, or DES for old files).
    /// </summary>
    public static class SymmetricEncryption
    {
        public enum EncryptionType
        {
            None,
            DES,
            FIPS_AES_CBC_128_BIT
        }

        private const string KEY_PHRASE = "Dranetia.Phoenix.Workstation.Configuration";

        public static string Encrypt(this string data, EncryptionType encryptionType)
        {
            if (encryptionType == EncryptionType.None || data == null)
            {
                return data;
            }

            using (var algorithm = Create(encryptionType))
            {
                algorithm.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    stream.Write(algorithm.IV, 0, algorithm.IV.Length);
                    using (var crypto = new CryptoStream(stream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(data);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string Decrypt(this string data, EncryptionType encryptionType)
        {
            if (encryptionType == EncryptionType.None || data == null)
            {
                return data;
            }

            using (var algorithm = Create(encryptionType))
            {
                var bytes = Convert.FromBase64String(data);
                var iv = new byte[algorithm.BlockSize / 8];
                Buffer.BlockCopy(bytes, 0, iv, 0, iv.Length);
                algorithm.IV = iv;
                using (var decryptor = algorithm.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(bytes, iv.Length, bytes.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static SymmetricAlgorithm Create(EncryptionType encryptionType)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(KEY_PHRASE));
            }

            SymmetricAlgorithm algorithm;
            if (encryptionType == EncryptionType.DES)
            {
                algorithm = DES.Create();
                var key = new byte[8];
                Buffer.BlockCopy(hash, 0, key, 0, 8);
                algorithm.Key = key;
            }
            else
            {
                algorithm = Aes.Create();
                var key = new byte[16];
                Buffer.BlockCopy(hash, 0, key, 0, 16);
                algorithm.KeySize = 128;
                algorithm.Key = key;
            }
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            return algorithm;
        }
    }
}
