using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Userinformationen
    /// </summary>
    public class UserEntry
    {
        /// <summary>
        /// User-Id in Base64
        /// </summary>
        public String user_id {get;set;}

        /// <summary>
        /// Username in Base64
        /// </summary>
        public String username { get; set; }

        /// <summary>
        /// Passwort in Base64 (auf Username salted mit SHA256)
        /// </summary>
        public String password { get; set; }

        /// <summary>
        /// Kommenatar für den Benutzer
        /// </summary>
        public String comment { get; set; }

        public String salt { get; set; }

        public Double createTS { get; set; }
    }
}
