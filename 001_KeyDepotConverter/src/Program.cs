/*
 * Converts a password safe into a KeePass .kdbx file. Main reads its parameters from a one-time
 * credential file and builds an empty KeePass database keyed by a new password. It fills the
 * database's single group either from entries downloaded through the REST client or from the local
 * safe: FileEncryption decrypts the safe to a temporary XML file, which is then deserialized into
 * MainObject. processEntries decrypts each entry's fields with the safe password and adds them to
 * the shared static group, which Main then saves to a file named after the new user. Progress and
 * failures go to a log file and to the console.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using KeePassLib;
using KeePassLib.Collections;
using KeePassLib.Keys;
using KeePassLib.Security;
using KeePassLib.Serialization;
using KeyDepot.Utils;
using KeyDepotConverter.helpers;
using KeyDepotConverter.logger;
using KeyDepotConverter.model;
using KeyDepotRestInterface;
using KeyDepotRestInterface.CoreClasses;
using PasswordEntry = KeyDepotConverter.model.PasswordEntry;

namespace KeyDepotConverter
{
    internal class Program
    {
        /// <summary>
        /// Starts as a default safe folder, but Main replaces it with the safe path from the
        /// credential file.
        /// </summary>
        private static string _filename = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Obrotia\\KeyDepot\\Safe\\";
        private static string _fileExtension = ".akd";
        private static string _safeFolder = "";
        public static MainObject MainObject = new MainObject();
        private static string _logFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Obrotia\\keydepot\\converterLog.log";
        /// <summary>
        /// Set once in Main before any entry is decrypted; processEntries passes it to SimpleAes
        /// for every field.
        /// </summary>
        private static SecureString _safePassword;
        private static bool isCloud;
        private static string userpw;
        private static string newUser;
        private static string newUserPw;
        /// <summary>
        /// Target group for all converted entries; Main must create it and assign it to
        /// pw.RootGroup before processEntries adds to it.
        /// </summary>
        private static PwGroup group;

        private static void Main(string[] args)
        {
            // WriteAllText truncates any log from an earlier run; every later call appends.
            File.WriteAllText(_logFileName, Environment.NewLine + "Started");
            var logParametersTextFileName = "../cred.crypt";
            // Expected lines: 0 is "1" for cloud mode, 1 the safe file path, 2 the safe password,
            // 3 the new user name used for the output file name, 4 the new database password, and
            // 5 the cloud user name, read only in cloud mode. The file is deleted right after it
            // is read.
            var alllines = File.ReadAllLines(logParametersTextFileName);
            File.Delete(logParametersTextFileName);

            // Any value other than "1" selects the local file.
            if (alllines[0] == "1")
            {
                isCloud = true;
            }
            else
            {
                isCloud = false;
            }

            var localFile = alllines[1];
            _filename = alllines[1];
            File.AppendAllText(_logFileName, Environment.NewLine + "localFile is " + localFile);
            userpw = alllines[2];
            newUser = alllines[3];
            newUserPw = alllines[4];

            PwDatabase pw = new PwDatabase();
            CompositeKey mComboKey = new CompositeKey();
            var kcpPw = Encoding.UTF8.GetBytes(newUserPw);
            KcpPassword pass = new KcpPassword(kcpPw);
            mComboKey.AddUserKey(pass);
            group = new PwGroup(true, true);
            group.Name = "keys";
            PwEntry meintest = new PwEntry(true, true);
            meintest.IconId = PwIcon.Apple;

            // The next line swaps the database's root for the "keys" group, which processEntries
            // fills.
            pw.New(new IOConnectionInfo(), mComboKey);
            pw.RootGroup = group;
            _safePassword = ConvertToSecureString(userpw);

            ObservableCollection<PasswordEntry> entries = null;

            if (isCloud)
            {
                // Null means the salt lookup or the login failed; Main then stops without writing
                // any database.
                entries = downloadFromCloud(alllines[5]);
                if (entries == null)
                {
                    File.AppendAllText(_logFileName, Environment.NewLine + " Couldn't download-->");

                    return;
                }
                processEntries(entries);
            }
            else
            {
                var fileInfo = new FileInfo(localFile);
                if (fileInfo.Directory != null)
                {
                    // The decrypted XML goes to mainlist.xml beside the safe file, so
                    // GetUnCryptedFilename depends on this folder.
                    _safeFolder = fileInfo.Directory.FullName;
                }
                bool decrypted;
                try
                {
                    decrypted = FileEncryption.DecryptFile(localFile, GetUnCryptedFilename(), _safePassword);
                    File.AppendAllText(_logFileName, Environment.NewLine + "-->" + decrypted.ToString());
                }
                catch (Exception exception)
                {
                    decrypted = false;
                    File.AppendAllText(_logFileName, Environment.NewLine + "EXCEPTION -->" + decrypted.ToString());
                }
                
                // Continues only if DecryptFile returned true and the plaintext file exists;
                // otherwise it logs and exits.
                if (File.Exists(GetUnCryptedFilename()) && decrypted)
                {
                    try
                    {
                        XmlSerializer reader = new XmlSerializer(MainObject.GetType());
                        using (StreamReader file = new StreamReader(GetUnCryptedFilename()))
                        {
                            MainObject = reader.Deserialize(file) as MainObject;
                            if (MainObject != null || !isCloud)
                            {
                                Console.WriteLine(MainObject._passwordEntries.Count + " entries");
                                processEntries(MainObject._passwordEntries);
                            }
                            else if (isCloud)
                            {
                                processEntries(entries);
                            }
                        }
                        // Removes the decrypted copy once its entries are in the group.
                        File.Delete(GetUnCryptedFilename());
                    }
                    catch (Exception exception)
                    {
                        File.AppendAllText(_logFileName, Environment.NewLine + "exception-- >" + exception.Message);
                    }
                }
                else
                {
                    File.AppendAllText(_logFileName, Environment.NewLine + " Couldn't decrypt-->");

                    return;
                }
            }

            // UCount counts the entries that processEntries added directly to the root group.
            Console.WriteLine("Found " + pw.RootGroup.Entries.UCount);
            using (MemoryStream fileStream = new MemoryStream())
            {
                KdbxFile file = new KdbxFile(pw);
                // Serializes into memory first; the bytes are then written to ../<newUser>.kdbx,
                // replacing any file of that name.
                file.Save(fileStream, pw.RootGroup, KdbxFormat.Default, new StatusLogger());
                var filebytes = fileStream.ToArray();
                File.WriteAllBytes("../" + newUser + ".kdbx", filebytes);
            }
            
            File.AppendAllText(_logFileName, Environment.NewLine + " Done!");
            Console.WriteLine("Done");
            Console.ReadKey();
        }

        /// <summary>
        /// Turns each safe entry into a KeePass entry in the shared group. Every encrypted field is
        /// decrypted with the entry's own passwordsalt plus the safe password. BCEngine returns an
        /// empty string when decryption fails, so such fields come out blank rather than throwing.
        /// An exception for one entry is logged, and the loop moves on to the next entry.
        /// </summary>
        private static void processEntries(ObservableCollection<PasswordEntry> entries)
        {
            foreach (var entry in entries)
            {
                try
                {
                    File.AppendAllText(_logFileName,Environment.NewLine + "Username -->" +
                                    SimpleAes.AesDecryption(entry.username, entry.passwordsalt, _safePassword));

                    File.AppendAllText(_logFileName, Environment.NewLine + "Name-- >" + entry.name);

                    Console.WriteLine("Passwort: X");
                    Console.WriteLine("Name: " + entry.name);
                    Console.WriteLine("Username: " + SimpleAes.AesDecryption(entry.username, entry.passwordsalt, _safePassword));
                    Console.WriteLine("Domain: " +SimpleAes.AesDecryption(entry.domain, entry.passwordsalt, _safePassword));
                    var strings = new ProtectedStringDictionary();
                    strings.Set(PwDefs.TitleField, new ProtectedString(false, entry.name));

                    strings.Set(PwDefs.PasswordField,
                        new ProtectedString(false, SimpleAes.AesDecryption(entry.password, entry.passwordsalt, _safePassword)));
                    strings.Set(PwDefs.UserNameField, new ProtectedString(false, SimpleAes.AesDecryption(entry.username, entry.passwordsalt, _safePassword)));
                    strings.Set(PwDefs.UrlField, new ProtectedString(false, SimpleAes.AesDecryption(entry.domain, entry.passwordsalt, _safePassword)));

                    strings.Set(PwDefs.NotesField, new ProtectedString(false, SimpleAes.AesDecryption(entry.comment, entry.passwordsalt, _safePassword)));
                    PwEntry entryToAdd = new PwEntry(true, true) {Strings = strings};

                    if (entry.category_name != null)
                    {
                        // Separators become |, so a category "Work/Mail" becomes the single tag
                        // "Work|Mail".
                        entryToAdd.AddTag(entry.category_name.Replace(",", "|").Replace(";", "|").Replace("/", "|"));
                    }

                    group.Entries.Add(entryToAdd);
                }
                catch (Exception exception)
                {
                    File.AppendAllText(_logFileName, Environment.NewLine + exception.Message);
                }
            }
        }

        /// <summary>
        /// Logs in to the cloud account and returns its entries, or null if the salt lookup or the
        /// login reports an error. The login password is the HMAC-SHA256 of the safe password,
        /// keyed with the server's salt for that user; DoLogin also receives the plain safe
        /// password.
        /// </summary>
        private static ObservableCollection<PasswordEntry> downloadFromCloud(string clouduser)
        {
            var user = clouduser;
            var pw = ConvertToSecureString(userpw);

            KeyDepotClient newclient = new KeyDepotClient();
            UserSalted theSalt = newclient.GetUserSalted(user.Trim());

            if (theSalt.error != null)
            {
                return null;
            }

            var mypw = SecurityUtil.HashItWithHMACSHA256(SecureStringUtil.SecureStringToString(pw), theSalt.user_information.salt);
            newclient.Username = user;

            Console.WriteLine("Hash computed");
            Console.WriteLine("SecurityUtil.GetSalt(6) -> " + theSalt.user_information.salt);

            newclient.Password = mypw;

            var myresponse = newclient.DoLogin(0, pw);
            if (myresponse.error != null)
            {
                return null;
            }
            var entries = convertCloudDataToList(myresponse);
            Console.WriteLine("Got " + entries.Count+ " entries");
            
            return entries;
        }

        /// <summary>
        /// Copies each changed_password item field by field into the local PasswordEntry model,
        /// mapping password_salt to passwordsalt. Returns an empty collection when there are no
        /// items.
        /// </summary>
        private static ObservableCollection<PasswordEntry> convertCloudDataToList(LoginObject loginObject)
        {
            var entries = new ObservableCollection<PasswordEntry>();
            if (loginObject.updates.changed_password != null && loginObject.updates.changed_password.Count > 0)
            {
                foreach (KeyDepotRestInterface.CoreClasses.PasswordEntry konvEntry in loginObject.updates.changed_password)
                {
                    PasswordEntry entry = new PasswordEntry();
                    entry.passwordsalt = konvEntry.password_salt;
                    entry.category_id = konvEntry.category_id;
                    entry.category_name = konvEntry.category_name;
                    entry.comment = konvEntry.comment;
                    entry.domain = konvEntry.domain;
                    entry.name = konvEntry.name;
                    entry.password = konvEntry.password;
                    entry.password_id = konvEntry.password_id;
                    entry.safe_id = konvEntry.safe_id;
                    entry.user_fields = konvEntry.user_fields;
                    entry.username = konvEntry.username;
                    entry.version = konvEntry.version;

                    entries.Add(entry);
                }
            }
            return entries;
        }

        /// <summary>
        /// Path of the temporary plaintext safe; it is meaningful only after Main has set
        /// _safeFolder.
        /// </summary>
        private static string GetUnCryptedFilename()
        {
            return System.IO.Path.Combine(_safeFolder, "mainlist.xml");
        }

        private static string GetCryptedFilename()
        {
            return System.IO.Path.Combine(_safeFolder, _filename + _fileExtension);
        }

        /// <summary>
        /// Throws on null, unlike SecureStringUtil.ToSecureString, and returns a read-only instance
        /// so later code cannot append to it.
        /// </summary>
        private static SecureString ConvertToSecureString(string password)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            var securePassword = new SecureString();

            foreach (var c in password)
                securePassword.AppendChar(c);

            securePassword.MakeReadOnly();

            return securePassword;
        }
    }
}
