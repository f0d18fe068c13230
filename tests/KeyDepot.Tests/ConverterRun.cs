/*
 * Gives the tests three helpers: a fresh temporary folder, a converter run, and a KDBX reader.
 * NewFolder makes a unique temporary root with a "run" subfolder. Run writes cred.crypt into that
 * root, starts KeyDepotConverter.exe under mono with "run" as its working folder, and returns
 * everything the converter printed. LogFile and OpenKdbx then give access to what the run left
 * behind: the log under the root's data folder, and the written database.
 */
using System;
using System.Diagnostics;
using System.IO;
using KeePassLib;
using KeePassLib.Keys;
using KeePassLib.Serialization;

namespace KeyDepot.Tests
{
    /// <summary>
    /// Runs KeyDepotConverter.exe under Mono the way a user starts it: in a folder whose parent holds
    /// cred.crypt, with MONO_IOMAP=all and its log folder made beforehand.
    /// </summary>
    internal static class ConverterRun
    {
        public static string NewFolder()
        {
            // The root holds cred.crypt and, through XDG_DATA_HOME, the log. The converter itself
            // runs in the "run" child folder.
            var root = Path.Combine(Path.GetTempPath(), "keydepot-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "run"));
            return root;
        }

        public static string Run(string root, params string[] credLines)
        {
            // Each credLines argument becomes one line of cred.crypt, in the order given.
            File.WriteAllLines(Path.Combine(root, "cred.crypt"), credLines);
            var dataHome = Path.Combine(root, "data");
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile(root)));

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KeyDepotConverter.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                WorkingDirectory = Path.Combine(root, "run"),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Points XDG_DATA_HOME at the test's own folder, so the converter's log lands at
            // LogFile(root) and never in the user's data folder.
            start.EnvironmentVariables["XDG_DATA_HOME"] = dataHome;
            using (var process = Process.Start(start))
            {
                // Writes one empty line to the converter's input. The output is then read to the
                // end before WaitForExit, so a full output pipe cannot block the child process.
                process.StandardInput.WriteLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public static string LogFile(string root)
        {
            return Path.Combine(root, "data", "Obrotia", "keydepot", "converterLog.log");
        }

        public static PwDatabase OpenKdbx(string path, string password)
        {
            var key = new CompositeKey();
            key.AddUserKey(new KcpPassword(password));
            var db = new PwDatabase();
            // Opening the file with the password as the only user key checks that the file is a
            // valid KDBX for that password.
            db.Open(IOConnectionInfo.FromPath(path), key, null);
            return db;
        }
    }
}
