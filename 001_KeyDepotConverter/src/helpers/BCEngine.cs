/*
 * Wraps a BouncyCastle block cipher to encrypt and decrypt strings, with a key built from a
 * SecureString password and a salt. Text is converted with the engine's encoding and carried as
 * Base64. The cipher object is rebuilt on each call, so SetPadding affects every later call.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace KeyDepotConverter.helpers
{
    public class BCEngine
    {
        readonly Encoding _encoding;
        readonly IBlockCipher _blockCipher;
        PaddedBufferedBlockCipher _cipher;

        IBlockCipherPadding _padding;

        public BCEngine(IBlockCipher blockCipher, Encoding encoding)
        {
            _blockCipher = blockCipher;
            _encoding = encoding;
        }

        /// <summary>
        /// Null is ignored and the previous padding is kept; with no padding set,
        /// PaddedBufferedBlockCipher uses PKCS7.
        /// </summary>
        public void SetPadding(IBlockCipherPadding padding)
        {
            if (padding != null)
                _padding = padding;
        }

        /// <summary>
        /// Returns empty for null or empty plain text and also on any failure, so callers cannot
        /// tell the two cases apart.
        /// </summary>
        public string Encrypt(string plain, SecureString key, string salt)
        {
            if (string.IsNullOrEmpty(plain))
                return string.Empty;

            try
            {
                var cipherText = Convert.ToBase64String(BouncyCastleCrypto(true, _encoding.GetBytes(plain), key, salt));
                return cipherText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Follows the same contract as Encrypt: returns empty on empty input, invalid Base64 or a
        /// crypto failure.
        /// </summary>
        public string Decrypt(string cipher, SecureString key, string salt)
        {
            if (string.IsNullOrEmpty(cipher))
                return string.Empty;

            try
            {
                var result = BouncyCastleCrypto(false, Convert.FromBase64String(cipher), key, salt);
                var text = _encoding.GetString(result);
                return text;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        byte[] BouncyCastleCrypto(bool forEncrypt, byte[] input, SecureString key, string salt)
        {
            try
            {
                _cipher = _padding == null
                    ? new PaddedBufferedBlockCipher(_blockCipher)
                    : new PaddedBufferedBlockCipher(_blockCipher, _padding);

                // The key is the SHA-256 of the password followed by the salt in UTF-16. It is
                // always 32 bytes, so AES runs with a 256-bit key whatever the password length.
                var keyBytes = GetHashSha256(SecureStringUtil.SecureStringToString(key) + salt);
                var keyParam = new KeyParameter(keyBytes);
                _cipher.Init(forEncrypt, keyParam);

                return _cipher.DoFinal(input);
            }
            catch (CryptoException exception)
            {
                // Rethrown with only the message; Encrypt and Decrypt catch it and return empty.
                throw new CryptoException(exception.Message);
            }
        }

        public byte[] GetHashSha256(string text)
        {
            var bytes = Encoding.Unicode.GetBytes(text);
            var sha256 = new SHA256Managed();
            var hash = sha256.ComputeHash(bytes);
            return hash;
        }


        /// <summary>
        /// Returns exactly what GetHashSha256 returns for the same text.
        /// </summary>
        public byte[] GetHashSha256Test(string text)
        {
            var bytes = Encoding.Unicode.GetBytes(text);
            var sha256 = new SHA256Managed();
            var hash = sha256.ComputeHash(bytes);
            return hash;
        }
    }
}
