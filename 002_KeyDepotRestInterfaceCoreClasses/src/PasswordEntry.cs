using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Passwortinformationen
    /// </summary>
    public class PasswordEntry
    {
        public String password_id { get; set; }
        public String safe_id { get; set; }
        public String category_id { get; set; }
        public String category_name { get; set; }
        public String password_salt { get; set; }
        /// <summary>
        /// Name des Passortes in Base64
        /// </summary>
        public String name { get; set; }
        /// <summary>
        /// Domain in Base64
        /// </summary>
        public String domain { get; set; }

        /// <summary>
        /// Kennwort in Base64
        /// </summary>
        public String password { get; set; }

        /// <summary>
        /// Username in Base64
        /// </summary>
        public String username { get; set; }

        public Int32 version { get; set; }

        /// <summary>
        /// Kommentar in Base64
        /// </summary>
        public String comment { get; set; }

        /// <summary>
        /// Liste mit Benutzerdefinierten Strings, die auch noch verschlüsselt werden.
        /// Damit nicht nur der Benutzername und das Passwort auf dem Server gespeichert werden,
        /// können Werte, die hier gelistet werden, auch noch verschlüsselt werden.
        /// Wo und wie das in die KeyDepot-Applikationen integrietr ist, ist von den entsprechenden Applikationen abhängig.
        /// </summary>
        public List<Object> user_fields { get; set; }
    }
}
