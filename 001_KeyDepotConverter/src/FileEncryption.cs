/*
 * Encrypts or decrypts a whole file with Rijndael, using a key and IV derived from a password, and
 * reports success as a bool instead of throwing. Both methods derive the key material the same
 * way, so DecryptFile can read back what EncryptFile wrote only when given the same password.
 * Program calls DecryptFile to turn the stored safe into a plaintext XML file.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace KeyDepotConverter
{
    internal class FileEncryption
    {
        /// <summary>
        /// Reads the whole input into memory, so its length must fit in an int. Returns true once
        /// the ciphertext is written and false on any exception, such as a missing input file.
        /// </summary>
        public static bool EncryptFile(string inputFile, string outputFile, SecureString safePassword)
        {
            try
            {
                var keyBytes = Encoding.Unicode.GetBytes(SecureStringUtil.SecureStringToString(safePassword));
                // The password's UTF-16 bytes serve as the salt, so the same password gives the
                // same key and IV; DecryptFile relies on this to rebuild them.
                Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(SecureStringUtil.SecureStringToString(safePassword), keyBytes);
                var rijndaelManaged = new RijndaelManaged();

                // Key and IV are drawn in that order from one generator. With the default 256-bit
                // key and 128-bit block, that is 32 bytes and then 16, and DecryptFile must draw
                // them in the same order and sizes.
                rijndaelManaged.Key = keyGenerator.GetBytes(rijndaelManaged.KeySize/8);
                rijndaelManaged.IV = keyGenerator.GetBytes(rijndaelManaged.BlockSize / 8);
                var transform = rijndaelManaged.CreateEncryptor();

                var fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read);
                byte[] buffer = new Byte[fileStreamInput.Length];
                fileStreamInput.Read(buffer, 0, (int)fileStreamInput.Length);

                var fileStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
                var cryptoStream = new CryptoStream(fileStream, transform, CryptoStreamMode.Write);
                cryptoStream.Write(buffer, 0, (int)fileStreamInput.Length);
                cryptoStream.FlushFinalBlock();
                rijndaelManaged.Clear();
                cryptoStream.Close();
                fileStreamInput.Close();
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same derivation, then writes the plaintext to outputFile, overwriting any
        /// existing file. Returns false on any exception, for example when a wrong password breaks
        /// the padding.
        /// </summary>
        public static bool DecryptFile(string inputFile, string outputFile, SecureString safePassword)
        {
            try
            {
                var keyBytes = Encoding.Unicode.GetBytes(SecureStringUtil.SecureStringToString(safePassword));
                Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(SecureStringUtil.SecureStringToString(safePassword), keyBytes);
                var rijndaelManaged = new RijndaelManaged();

                rijndaelManaged.Key = keyGenerator.GetBytes(rijndaelManaged.KeySize / 8);
                rijndaelManaged.IV = keyGenerator.GetBytes(rijndaelManaged.BlockSize / 8);
                var transform = rijndaelManaged.CreateDecryptor();

                using (var fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
                using (var cryptoStream = new CryptoStream(fileStreamInput, transform, CryptoStreamMode.Read))
                {
                    // The buffer is sized to the ciphertext, which is never shorter than the
                    // plaintext it holds; bytesRead limits what is written.
                    byte[] buffer = new Byte[fileStreamInput.Length];
                    int bytesRead = cryptoStream.Read(buffer, 0, (int) fileStreamInput.Length);

                    var fileStream = new FileStream(outputFile, FileMode.Create, FileAccess.Write);
                    fileStream.Write(buffer, 0, bytesRead);
                    fileStream.Flush();

                    rijndaelManaged.Clear();
                    cryptoStream.Close();
                    fileStreamInput.Close();
                    fileStream.Close();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
