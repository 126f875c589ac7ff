using System;
using System.Security.Cryptography;
using System.Text;

namespace com.dev.util
{
    /// <summary>
    /// Protection of the data the game exchanges with its servers.
    /// </summary>
    public class SecurityHelper
    {
        /// <summary>
        /// Symmetric encryption of protocol text: requests are encrypted before they are sent and
        /// server replies are decrypted with the same password and salt. The key is derived from
        /// both (PBKDF2, SHA-256), the cipher is AES-256 in CBC mode with a fresh random IV put in
        /// front of the cipher text, sealed by an HMAC-SHA256 of both (so text sealed with another
        /// password or salt never opens), and the result travels as Base64 text.
        /// The hash modes choose an integrity digest: with MODE_1_MD5 on the encryption side the
        /// MD5 digest of the text is sealed in after it; with MODE_1_MD5 on the decryption side
        /// that digest must be present and match, otherwise Decrypt returns null. With
        /// MODE_0_NO_HASH nothing is added, and a matching digest found on decryption is removed.
        /// </summary>
        public class DataEncryption
        {
            public enum HASH_MODE
            {
                MODE_0_NO_HASH,
                MODE_1_MD5
            }

            private const int KEY_ITERATIONS = 1000;
            private const int KEY_SIZE = 32;
            private const int BLOCK_SIZE = 16;
            private const int MD5_SIZE = 16;
            private const int MAC_SIZE = 32;

            public HASH_MODE encryptionHashMode = HASH_MODE.MODE_0_NO_HASH;
            public HASH_MODE decryptionHashMode = HASH_MODE.MODE_0_NO_HASH;

            private readonly byte[] key;
            private readonly byte[] macKey;

            public DataEncryption(string password, string salt)
            {
                byte[] passwordBytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
                byte[] saltBytes = Encoding.UTF8.GetBytes(salt ?? string.Empty);
                byte[] keys = Rfc2898DeriveBytes.Pbkdf2(passwordBytes, saltBytes, KEY_ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE * 2);
                key = keys[..KEY_SIZE];
                macKey = keys[KEY_SIZE..];
            }

            /// <summary>
            /// Returns the Base64 cipher text of the UTF-8 text, or null for null input.
            /// </summary>
            public string Encrypt(string plainText)
            {
                if (plainText == null)
                {
                    return null;
                }

                byte[] data = Encoding.UTF8.GetBytes(plainText);
                if (encryptionHashMode == HASH_MODE.MODE_1_MD5)
                {
                    data = Concat(data, MD5.HashData(data));
                }

                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.GenerateIV();
                    byte[] cipher = aes.EncryptCbc(data, aes.IV, PaddingMode.PKCS7);
                    byte[] sealedData = Concat(aes.IV, cipher);
                    return Convert.ToBase64String(Concat(sealedData, HMACSHA256.HashData(macKey, sealedData)));
                }
            }

            /// <summary>
            /// Returns the text, or null when the input is empty, is not cipher text of this
            /// password and salt, or fails the digest check the decryption hash mode asks for.
            /// </summary>
            public string Decrypt(string cipherText)
            {
                if (string.IsNullOrEmpty(cipherText))
                {
                    return null;
                }

                try
                {
                    byte[] raw = Convert.FromBase64String(cipherText);
                    int sealedLength = raw.Length - MAC_SIZE;
                    if (sealedLength < BLOCK_SIZE * 2 || sealedLength % BLOCK_SIZE != 0
                        || !CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(raw, 0, sealedLength)), new ReadOnlySpan<byte>(raw, sealedLength, MAC_SIZE)))
                    {
                        return null;
                    }

                    byte[] iv = new byte[BLOCK_SIZE];
                    Array.Copy(raw, iv, BLOCK_SIZE);
                    byte[] cipher = new byte[sealedLength - BLOCK_SIZE];
                    Array.Copy(raw, BLOCK_SIZE, cipher, 0, cipher.Length);

                    byte[] data;
                    using (Aes aes = Aes.Create())
                    {
                        aes.Key = key;
                        data = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
                    }

                    bool hasDigest = HasDigest(data);
                    if (decryptionHashMode == HASH_MODE.MODE_1_MD5 && !hasDigest)
                    {
                        return null;
                    }
                    int length = hasDigest ? data.Length - MD5_SIZE : data.Length;
                    return Encoding.UTF8.GetString(data, 0, length);
                }
                catch (FormatException)
                {
                    return null;
                }
                catch (CryptographicException)
                {
                    return null;
                }
            }

            private static bool HasDigest(byte[] data)
            {
                if (data.Length < MD5_SIZE)
                {
                    return false;
                }
                int length = data.Length - MD5_SIZE;
                byte[] digest = MD5.HashData(new ReadOnlySpan<byte>(data, 0, length));
                return new ReadOnlySpan<byte>(data, length, MD5_SIZE).SequenceEqual(digest);
            }

            private static byte[] Concat(byte[] first, byte[] second)
            {
                byte[] result = new byte[first.Length + second.Length];
                Buffer.BlockCopy(first, 0, result, 0, first.Length);
                Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
                return result;
            }
        }
    }
}
