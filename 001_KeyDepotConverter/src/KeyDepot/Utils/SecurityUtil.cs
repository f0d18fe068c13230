/*
 * Provides a random salt generator and an HMAC-SHA256 helper that return Base64 text. Program uses
 * the HMAC to turn the user password and the server salt into the login credential.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace KeyDepot.Utils
{
    internal static class SecurityUtil
    {
        /// <summary>
        /// Returns Base64 of length random bytes, so GetSalt(6) gives 8 characters.
        /// </summary>
        public static string GetSalt(int length)
        {
            byte[] saltBytes = new byte[length];

            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(saltBytes);

            return Convert.ToBase64String(saltBytes);
        }

        /// <summary>
        /// Key and data are UTF-8 encoded, and the 32-byte MAC becomes a 44-character Base64
        /// string.
        /// </summary>
        public static string HashItWithHMACSHA256(string data, string key)
        {
            byte[] baKey = Encoding.UTF8.GetBytes(key);
            byte[] byteText = Encoding.UTF8.GetBytes(data);

            KeyParameter par = new KeyParameter(baKey);
            IMac mac = MacUtilities.GetMac("HMac-SHA256");
            mac.Init(par);
            mac.Reset();
            mac.BlockUpdate(byteText, 0, byteText.Length);
            byte[] sHashedData = new byte[mac.GetMacSize()];
            mac.DoFinal(sHashedData, 0);

            return Convert.ToBase64String(sHashedData, 0, sHashedData.Length);
        }
    }
}
