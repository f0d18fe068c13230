using System;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Userstatus
    /// </summary>
    public class UserStatus
    {
        /// <summary>
        /// Erfolg flag
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Fehlerobjekt
        /// </summary>
        public ErrorEntry error { get; set; }

        /// <summary>
        /// Userinformation aktuell auf dem Server
        /// </summary>
        public UserEntry user_information { get; set; }

        /// <summary>
        /// KeyDepot-Informationen aktuell auf dem Server
        /// </summary>
        public SafeEntry safe_information { get; set; }
    }
}
