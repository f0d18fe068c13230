// Example of KeyDepotClient: every call once, against the server set in KEYDEPOT_SERVER_URL
// (the stand-in in stubs/KeyDepotServer). Entries are encrypted the way the converter reads them.
// Usage: KeyDepotClientExample.exe <user name> <password> [--keep]
//   --keep: stop after DoLogin and leave the user with its entries, for the converter's cloud mode.
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using KeyDepot.Utils;
using KeyDepotConverter;
using KeyDepotConverter.helpers;
using KeyDepotRestInterface;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotClientExample
{
    internal class Program
    {
        /// <summary>
        /// Serializes the answer with JavaScriptSerializer and prints it after the call name, so
        /// success flags, error codes and returned entries all show on one console line.
        /// </summary>
        private static void Print(String call, Object answer)
        {
            Console.WriteLine(call + ": " + new JavaScriptSerializer().Serialize(answer));
        }

        /// <summary>
        /// Each entry gets its own salt from GetSalt(16). Username, password, domain and comment
        /// are AES-encrypted with that salt and the safe password as key, while name stays
        /// readable. A null category leaves both category fields null. The id is a new GUID in "N"
        /// format, 32 hex digits without hyphens.
        /// </summary>
        private static PasswordEntry Entry(String name, String user, String password, String domain, String comment, CategoryEntry category, String safePassword)
        {
            String salt = SecurityUtil.GetSalt(16);
            var key = SecureStringUtil.ToSecureString(safePassword);
            return new PasswordEntry
            {
                password_id = Guid.NewGuid().ToString("N"),
                category_id = category == null ? null : category.category_id,
                category_name = category == null ? null : category.category_name,
                password_salt = salt,
                name = name,
                username = SimpleAes.AesEncryption(user, salt, key),
                password = SimpleAes.AesEncryption(password, salt, key),
                domain = SimpleAes.AesEncryption(domain, salt, key),
                comment = SimpleAes.AesEncryption(comment, salt, key),
            };
        }

        private static void Main(String[] args)
        {
            // The user name and password must both be given; with fewer than two arguments these
            // indexes throw. --keep counts only as the third argument.
            String username = args[0];
            String password = args[1];
            bool keep = args.Length > 2 && args[2] == "--keep";
            var client = new KeyDepotClient();

            Print("ApiCheck", client.ApiCheck());

            // The account password is never sent in plain text: the server stores the HMAC-SHA256
            // of it under this salt, and the salt is stored with the user.
            String salt = SecurityUtil.GetSalt(6);
            var user = new UserEntry { user_id = Guid.NewGuid().ToString("N"), username = username, password = SecurityUtil.HashItWithHMACSHA256(password, salt), salt = salt };
            Print("CreateUser", client.CreateUser(user, new SafeEntry { safeName = username + "'s safe" }));

            // The salt is read back from the server and the same hash is computed again. Username
            // and Password are set here, before the calls that act as this user.
            UserSalted salted = client.GetUserSalted(username);
            Print("GetUserSalted", salted);
            client.Username = username;
            client.Password = SecurityUtil.HashItWithHMACSHA256(password, salted.user_information.salt);

            var category = new CategoryEntry { category_id = Guid.NewGuid().ToString("N"), category_name = "Work", position = 0 };
            // Both entries are encrypted with the plain account password as key. Bank has an empty
            // domain and comment and no category, so it covers the empty-field case.
            var mail = Entry("Mail", "alice", "p@ss-1", "https://mail.example.org", "first note", category, password);
            var bank = Entry("Bank", "bob", "0123456789abcdef", "", "", null, password);
            Print("UpdateCategoryPasswords", client.UpdateCategoryPasswords(new List<CategoryEntry> { category }, new List<PasswordEntry> { mail, bank }));

            // Passes safe version 0 and the plain password as a SecureString.
            Print("DoLogin", client.DoLogin(0, SecureStringUtil.ToSecureString(password)));
            // With --keep the run stops here, leaving the user, the category and both entries on
            // the server.
            if (keep)
                return;

            // Passwords are deleted before their category, and the user is deleted last.
            // UpdateUser gets the same UserEntry object as CreateUser, with its hashed password
            // unchanged and only the comment set.
            Print("DeletePasswords", client.DeletePasswords(new List<String> { mail.password_id, bank.password_id }));
            Print("DeleteCategories", client.DeleteCategories(new List<String> { category.category_id }));
            user.comment = "updated by the example";
            Print("UpdateUser", client.UpdateUser(user));
            Print("DeleteUser", client.DeleteUser());
        }
    }
}
