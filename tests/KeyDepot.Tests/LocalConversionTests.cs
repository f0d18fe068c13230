/*
 * Tests the converter's local mode end to end. MakeSafe serializes a MainObject holding two
 * encrypted entries to XML and encrypts that file into safe/mysafe.akd. The converter is then run
 * with "0" and the safe's path. With the right password the test checks every field and tag of the
 * written KDBX, and that cred.crypt and any mainlist.xml in the safe folder are gone afterwards.
 * With a wrong password it checks that no database is written.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using KeyDepotConverter;
using KeyDepotConverter.helpers;
using KeyDepotConverter.model;
using Xunit;

namespace KeyDepot.Tests
{
    public class LocalConversionTests
    {
        private const string SafePassword = "safe secret";

        private static PasswordEntry Entry(string name, string user, string password, string url, string notes, string category)
        {
            var key = SecureStringUtil.ToSecureString(SafePassword);
            // The salt is made from the entry name, so it is fixed per entry. The cloud tests draw
            // a random one instead.
            var salt = name + "-salt";
            return new PasswordEntry
            {
                passwordsalt = salt,
                name = name,
                username = SimpleAes.AesEncryption(user, salt, key),
                password = SimpleAes.AesEncryption(password, salt, key),
                domain = SimpleAes.AesEncryption(url, salt, key),
                comment = SimpleAes.AesEncryption(notes, salt, key),
                category_name = category,
            };
        }

        private static string MakeSafe(string root)
        {
            var main = new MainObject();
            // "Work/Private" is expected to come out as the tag "Work|Private". Bank, with a null
            // category, is expected to have no tags.
            main._passwordEntries.Add(Entry("Mail", "alice", "p@ss-1", "https://mail.example.org", "first note", "Work/Private"));
            main._passwordEntries.Add(Entry("Bank", "bob", "0123456789abcdef", "", "", null));
            var xml = Path.Combine(root, "plain.xml");
            using (var writer = new StreamWriter(xml))
                new XmlSerializer(typeof(MainObject)).Serialize(writer, main);
            var safe = Path.Combine(root, "safe", "mysafe.akd");
            Directory.CreateDirectory(Path.GetDirectoryName(safe));
            Assert.True(FileEncryption.EncryptFile(xml, safe, SecureStringUtil.ToSecureString(SafePassword)));
            // Only the encrypted .akd is left, so the converter can get the entries only by
            // decrypting it.
            File.Delete(xml);
            return safe;
        }

        [Fact]
        public void ConvertsLocalSafeToKdbx()
        {
            var root = ConverterRun.NewFolder();
            var safe = MakeSafe(root);

            // These cred.crypt lines are "0", the safe path, the safe password, the output name
            // and the new database password. Unlike cloud mode, there is no user name line.
            ConverterRun.Run(root, "0", safe, SafePassword, "converted", "new db pw");

            Assert.False(File.Exists(Path.Combine(root, "cred.crypt")));
            Assert.False(File.Exists(Path.Combine(root, "safe", "mainlist.xml")));
            var db = ConverterRun.OpenKdbx(Path.Combine(root, "converted.kdbx"), "new db pw");
            var entries = db.RootGroup.Entries.ToDictionary(e => e.Strings.ReadSafe("Title"));
            Assert.Equal(2, entries.Count);
            var mail = entries["Mail"];
            Assert.Equal("alice", mail.Strings.ReadSafe("UserName"));
            Assert.Equal("p@ss-1", mail.Strings.ReadSafe("Password"));
            Assert.Equal("https://mail.example.org", mail.Strings.ReadSafe("URL"));
            Assert.Equal("first note", mail.Strings.ReadSafe("Notes"));
            Assert.Equal(new[] { "Work|Private" }, mail.Tags);
            var bank = entries["Bank"];
            Assert.Equal("bob", bank.Strings.ReadSafe("UserName"));
            Assert.Equal("0123456789abcdef", bank.Strings.ReadSafe("Password"));
            // The empty URL was encrypted to an empty string and comes back as an empty URL.
            Assert.Equal("", bank.Strings.ReadSafe("URL"));
            Assert.Empty(bank.Tags);
        }

        [Fact]
        public void WrongSafePasswordWritesNoDatabase()
        {
            var root = ConverterRun.NewFolder();
            var safe = MakeSafe(root);

            ConverterRun.Run(root, "0", safe, "not the password", "converted", "new db pw");

            Assert.False(File.Exists(Path.Combine(root, "converted.kdbx")));
            // Even when decryption fails, no plain mainlist.xml may be left next to the safe.
            Assert.False(File.Exists(Path.Combine(root, "safe", "mainlist.xml")));
        }
    }
}
