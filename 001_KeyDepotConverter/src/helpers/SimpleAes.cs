/*
 * Offers one-call AES string encryption and decryption. Each call builds a fresh BCEngine over AES
 * with UTF-8 text and TBC padding, so no state is shared between calls. The overloads in each pair
 * differ only in whether the salt or the password comes second; their results and their
 * empty-on-failure behaviour are the same.
 */
using System.Security;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;

namespace KeyDepotConverter.helpers
{
    public class SimpleAes
    {
        public static string AesEncryption(string plain, string salt, SecureString safePassword)
        {
            var bcEngine = new BCEngine(new AesFastEngine(), Encoding.UTF8);
            bcEngine.SetPadding(new TbcPadding());
            string cipher = bcEngine.Encrypt(plain, safePassword, salt);
            return cipher;
        }

        public static string AesEncryption(string plain, SecureString safePassword, string salt)
        {
            var bcEngine = new BCEngine(new AesFastEngine(), Encoding.UTF8);
            bcEngine.SetPadding(new TbcPadding());
            string cipher = bcEngine.Encrypt(plain, safePassword, salt);
            return cipher;
        }
        
        /// <summary>
        /// Program calls this for every entry field; the salt must be the one used at encryption to
        /// recover the text.
        /// </summary>
        public static string AesDecryption(string cipher, string salt, SecureString safePassword)
        {
            var bcEngine = new BCEngine(new AesFastEngine(), Encoding.UTF8);
            bcEngine.SetPadding(new TbcPadding());
            string decrypt = bcEngine.Decrypt(cipher, safePassword, salt);
            return decrypt;
        }
        
        public static string AesDecryption(string cipher, SecureString safePassword, string salt)
        {
            var bcEngine = new BCEngine(new AesFastEngine(), Encoding.UTF8);
            bcEngine.SetPadding(new TbcPadding());
            string decrypt = bcEngine.Decrypt(cipher, safePassword, salt);
            return decrypt;
        }
    }
}
