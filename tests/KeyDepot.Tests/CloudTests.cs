/*
 * Tests KeyDepotClient and the converter's cloud mode against a StandInServer run inside the test
 * process. Each test instance binds it to a fresh loopback port in the constructor and stops it in
 * Dispose. Every test creates its own user through CreateUserWithEntries, which uploads one
 * category and two entries encrypted with Password. The tests then check either the client's
 * answers, call by call, or the KDBX file and log that the converter writes from the account. The
 * last test stops the server partway through to check how the client reports failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using KeePassLib.Security;
using KeyDepot.Utils;
using KeyDepotConverter;
using KeyDepotConverter.helpers;
using KeyDepotRestInterface;
using KeyDepotRestInterface.CoreClasses;
using KeyDepotServer;
using Xunit;

namespace KeyDepot.Tests
{
    /// <summary>
    /// KeyDepotClient and the converter's cloud mode against the server stand-in in stubs/, on a free port.
    /// KeyDepotClient reads KEYDEPOT_SERVER_URL, set here for this process and the converter it starts.
    /// </summary>
    public class CloudTests : IDisposable
    {
        /// <summary>
        /// The same value is the account password, hashed for login, and the AES key of every entry
        /// field. It is also the password the converter gets in cred.crypt.
        /// </summary>
        private const string Password = "cloud secret";
        private readonly StandInServer _server = new StandInServer();

        public CloudTests()
        {
            // Port 0 makes the system pick a free port. The listener is stopped again so that the
            // server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server.Start(port);
            Environment.SetEnvironmentVariable("KEYDEPOT_SERVER_URL", "http://127.0.0.1:" + port + "/keydepot.api/live/");
        }

        public void Dispose()
        {
            // Stop closes the listener; GetContext in the serving thread then throws, and the
            // thread returns.
            _server.Stop();
        }

        /// <summary>
        /// The entry name doubles as password_id, so deletions and assertions can refer to "Mail"
        /// and "Bank". The comment is always the name plus " note".
        /// </summary>
        private static PasswordEntry Entry(string name, string user, string password, string url, CategoryEntry category)
        {
            var salt = SecurityUtil.GetSalt(16);
            var key = SecureStringUtil.ToSecureString(Password);
            return new PasswordEntry
            {
                password_id = name, password_salt = salt, name = name,
                category_id = category?.category_id, category_name = category?.category_name,
                username = SimpleAes.AesEncryption(user, salt, key),
                password = SimpleAes.AesEncryption(password, salt, key),
                domain = SimpleAes.AesEncryption(url, salt, key),
                comment = SimpleAes.AesEncryption(name + " note", salt, key),
            };
        }

        /// <summary>Creates the user, logs the client in with the hash of the salt it gets back, uploads.</summary>
        private static KeyDepotClient CreateUserWithEntries(string username, out UpdatedCategoryPasswords uploaded)
        {
            var client = new KeyDepotClient();
            var salt = SecurityUtil.GetSalt(6);
            var created = client.CreateUser(new UserEntry { user_id = username, username = username, salt = salt,
                password = SecurityUtil.HashItWithHMACSHA256(Password, salt) }, new SafeEntry());
            Assert.True(created.success);
            var salted = client.GetUserSalted(username);
            Assert.Equal(salt, salted.user_information.salt);
            client.Username = username;
            client.Password = SecurityUtil.HashItWithHMACSHA256(Password, salted.user_information.salt);
            // The test expects the ";" in this category name to come out of the converter as the
            // tag "Work|Mail".
            var category = new CategoryEntry { category_id = "c1", category_name = "Work;Mail" };
            uploaded = client.UpdateCategoryPasswords(new List<CategoryEntry> { category }, new List<PasswordEntry>
            {
                Entry("Mail", "alice", "p@ss-1", "https://mail.example.org", category),
                Entry("Bank", "bob", "0123456789abcdef", "", null),
            });
            return client;
        }

        [Fact]
        public void ConvertsCloudAccountToKdbx()
        {
            UpdatedCategoryPasswords uploaded;
            var client = CreateUserWithEntries("carol", out uploaded);
            // A third entry, "Nameless", has only an id and a salt, with no name and no encrypted
            // fields. The assertions below expect the converter to leave it out and log an error
            // instead.
            client.UpdateCategoryPasswords(new List<CategoryEntry>(), new List<PasswordEntry>
            {
                new PasswordEntry { password_id = "Nameless", password_salt = "salt" },
            });
            var root = ConverterRun.NewFolder();

            // These are the cred.crypt lines: "1" and an empty safe path here, where the local
            // tests pass "0" and a safe file. Then come the account password, the output name, the
            // new database password and the user name.
            ConverterRun.Run(root, "1", "", Password, "fromcloud", "new db pw", "carol");

            var db = ConverterRun.OpenKdbx(Path.Combine(root, "fromcloud.kdbx"), "new db pw");
            // ToDictionary throws on duplicate titles, so this also checks that no title appears
            // twice.
            var entries = db.RootGroup.Entries.ToDictionary(e => e.Strings.ReadSafe("Title"));
            Assert.Equal(2, entries.Count);
            Assert.Equal("alice", entries["Mail"].Strings.ReadSafe("UserName"));
            Assert.Equal("p@ss-1", entries["Mail"].Strings.ReadSafe("Password"));
            Assert.Equal("https://mail.example.org", entries["Mail"].Strings.ReadSafe("URL"));
            Assert.Equal("Mail note", entries["Mail"].Strings.ReadSafe("Notes"));
            Assert.Equal(new[] { "Work|Mail" }, entries["Mail"].Tags);
            Assert.Equal("0123456789abcdef", entries["Bank"].Strings.ReadSafe("Password"));
            Assert.Empty(entries["Bank"].Tags);
            // Record.Exception captures the message that ProtectedString gives for a null string.
            // The log must contain it right after a line break, which shows that the Nameless
            // entry failed with that error.
            var entryError = Record.Exception(() => new ProtectedString(false, (string)null));
            Assert.Contains(Environment.NewLine + entryError.Message, File.ReadAllText(ConverterRun.LogFile(root)));
        }

        [Fact]
        public void WrongPasswordOrUnknownUserWritesNoDatabase()
        {
            UpdatedCategoryPasswords uploaded;
            CreateUserWithEntries("frank", out uploaded);
            // Two failing logins are tried, each in its own folder: the right user with a wrong
            // password, and an unknown user with the right password.
            foreach (var login in new[] { new[] { "frank", "wrong password" }, new[] { "nobody", Password } })
            {
                var root = ConverterRun.NewFolder();

                ConverterRun.Run(root, "1", "", login[1], "fromcloud", "new db pw", login[0]);

                Assert.False(File.Exists(Path.Combine(root, "fromcloud.kdbx")));
                Assert.EndsWith(" Couldn't download-->", File.ReadAllText(ConverterRun.LogFile(root)));
            }
        }

        [Fact]
        public void ClientCallsInOrder()
        {
            Assert.True(new KeyDepotClient().ApiCheck().success);
            UpdatedCategoryPasswords uploaded;
            var client = CreateUserWithEntries("dave", out uploaded);
            Assert.True(uploaded.success);
            Assert.Equal(2, uploaded.update_password_status.Count(s => s.success));
            // The upload is the first change to the new safe, so the safe version that comes back
            // is 1.
            Assert.Equal(1, uploaded.safe_version.version);

            var login = client.DoLogin(0, SecureStringUtil.ToSecureString(Password));
            // Login from version 0 returns both uploaded entries and the category. Login from
            // version 1 returns no entries, because the upload stamped them with version 1.
            Assert.Equal(new[] { "Mail", "Bank" }, login.updates.changed_password.Select(p => p.name));
            Assert.Equal("c1", login.updates.changed_category.Single().category_id);
            Assert.Empty(client.DoLogin(1, SecureStringUtil.ToSecureString(Password)).updates.changed_password);

            // "nothing" does not exist, so its result fails. Only "Mail" is added to the safe's
            // deletedItems.
            var deleted = client.DeletePasswords(new List<string> { "Mail", "nothing" });
            Assert.Equal(new[] { true, false }, deleted.deleted_passwords.Select(d => d.success));
            Assert.Equal(new[] { "Mail" }, deleted.safe_version.deletedItems);
            Assert.True(client.DeleteCategories(new List<string> { "c1" }).deleted_categories.Single().success);
            Assert.Equal("Bank", client.DoLogin(0, SecureStringUtil.ToSecureString(Password)).updates.changed_password.Single().name);

            // No username or password is given, so both stay as they were and the client's
            // credentials still work for DeleteUser.
            var updated = client.UpdateUser(new UserEntry { user_id = "dave", comment = "changed" });
            Assert.Equal("changed", updated.user_information.comment);
            Assert.True(client.DeleteUser().success);
            Assert.False(new KeyDepotClient().GetUserSalted("dave").success);
        }

        [Fact]
        public void ErrorsComeBackAsUnsuccessful()
        {
            UpdatedCategoryPasswords uploaded;
            var client = CreateUserWithEntries("erin", out uploaded);
            // Replaces the client's password hash with one that does not match, so the next call
            // is refused with 401 and reported as unsuccessful rather than thrown.
            client.Password = SecurityUtil.HashItWithHMACSHA256("wrong password", "salt");
            var refused = client.UpdateCategoryPasswords(new List<CategoryEntry>(), new List<PasswordEntry>());
            Assert.False(refused.success);
            Assert.Equal(401, refused.error.errorcode);

            // "erin" already exists, so a second CreateUser with that name fails.
            Assert.False(new KeyDepotClient().CreateUser(new UserEntry { username = "erin", password = "x" }, new SafeEntry()).success);

            _server.Stop();
            Assert.False(new KeyDepotClient().ApiCheck().success);
            // The test expects error code 404 from DoLogin once nothing listens on the port.
            Assert.Equal(404, client.DoLogin(0, SecureStringUtil.ToSecureString(Password)).error.errorcode);
        }
    }
}
