/*
 * Checks the converter's two ciphers. FileEncryption must round-trip a file and refuse a wrong
 * password without writing output. SimpleAes must round-trip strings of several lengths, including
 * non-ASCII, with either argument order of AesDecryption. It must fail with a wrong salt, add a
 * full extra block when the input already fills one, and keep empty fields empty.
 */
using System.IO;
using System.Linq;
using KeyDepotConverter;
using KeyDepotConverter.helpers;
using Xunit;

namespace KeyDepot.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void FileEncryptionRoundTripsAndRefusesWrongPassword()
        {
            var folder = ConverterRun.NewFolder();
            var plain = Path.Combine(folder, "plain.xml");
            // The line is 30 characters, 33 bytes in UTF-8, so 5000 repeats give 165,000 bytes and
            // the cipher runs over many blocks.
            var text = string.Concat(Enumerable.Repeat("<entry>äöü 0123456789</entry>\n", 5000));
            File.WriteAllText(plain, text);
            var safe = Path.Combine(folder, "safe.akd");
            var back = Path.Combine(folder, "back.xml");

            Assert.True(FileEncryption.EncryptFile(plain, safe, SecureStringUtil.ToSecureString("password")));
            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(safe));
            Assert.True(FileEncryption.DecryptFile(safe, back, SecureStringUtil.ToSecureString("password")));
            Assert.Equal(text, File.ReadAllText(back));

            // The earlier output is deleted first, so the File.Exists check below shows that a
            // failed decryption leaves no file.
            File.Delete(back);
            Assert.False(FileEncryption.DecryptFile(safe, back, SecureStringUtil.ToSecureString("other password")));
            Assert.False(File.Exists(back));
        }

        [Fact]
        public void SimpleAesRoundTripsWithTbcPadding()
        {
            var key = SecureStringUtil.ToSecureString("safe secret");
            foreach (var plain in new[] { "short", "exactly16bytes!!", "0123456789abcdef0123456789abcdef", "Grüße" })
            {
                var cipher = SimpleAes.AesEncryption(plain, "salt", key);
                Assert.NotEqual(plain, cipher);
                Assert.Equal(plain, SimpleAes.AesDecryption(cipher, "salt", key));
                // AesDecryption also takes the key before the salt; both overloads must give the
                // same result.
                Assert.Equal(plain, SimpleAes.AesDecryption(cipher, key, "salt"));
                Assert.NotEqual(plain, SimpleAes.AesDecryption(cipher, "other salt", key));
            }
            // The 16-byte input exactly fills a block, and the test expects 32 bytes after base64
            // decoding: the data block plus a whole block of padding.
            Assert.Equal(32, System.Convert.FromBase64String(SimpleAes.AesEncryption("exactly16bytes!!", "salt", key)).Length);
        }

        [Fact]
        public void EmptyFieldsStayEmpty()
        {
            var key = SecureStringUtil.ToSecureString("safe secret");
            Assert.Equal("", SimpleAes.AesEncryption("", "salt", key));
            Assert.Equal("", SimpleAes.AesDecryption("", "salt", key));
            // A null cipher text decrypts to an empty string, not null.
            Assert.Equal("", SimpleAes.AesDecryption(null, "salt", key));
        }
    }
}
