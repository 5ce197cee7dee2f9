/*
 * Encrypt writes a fresh random 16-byte salt, a new IV and the cipher text into one buffer, then
 * encodes it as Base64. Decrypt splits that same layout and reverses it, so both depend on
 * SaltSize, Iterations and the 32-byte key.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Normevia
{
    /// <summary>
    /// Encrypts the settings kept in the registry: AES with a key derived from the passphrase
    /// (PBKDF2 over a random salt). The salt and IV are stored in front of the cipher text, and the
    /// whole is Base64.
    /// </summary>
    class PasswordHash
    {
        private const int SaltSize = 16;
        /// <summary>
        /// Changing this or SaltSize makes every value already stored undecryptable, since the key
        /// is derived again from both.
        /// </summary>
        private const int Iterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltSize];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            using (Aes aes = CreateAes(passPhrase, salt))
            using (var output = new MemoryStream())
            {
                aes.GenerateIV();
                output.Write(salt, 0, salt.Length);
                output.Write(aes.IV, 0, aes.IV.Length);
                // Disposing the CryptoStream writes the last padded block, so ToArray must come
                // after this block. For 5 bytes of text the result is 16 salt + 16 IV + 16 cipher
                // = 48 bytes, which is 64 Base64 characters.
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using (Aes aes = CreateAes(passPhrase, all.Take(SaltSize).ToArray()))
            {
                // AES has a 128-bit block, so this takes the 16 bytes after the salt.
                aes.IV = all.Skip(SaltSize).Take(aes.BlockSize / 8).ToArray();
                int start = SaltSize + aes.IV.Length;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(all, start, all.Length - start);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            Aes aes = Aes.Create();
            using (var key = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            {
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }
    }
}
