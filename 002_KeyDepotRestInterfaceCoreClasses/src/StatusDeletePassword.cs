using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für den Statusbericht der Passwordlöschungen
    /// </summary>
    public class StatusDeletePassword
    {
        /// <summary>
        /// Liste der gelöschten Passwörter
        /// </summary>
        public List<DeletedPassword> deleted_passwords { get; set; }

        /// <summary>
        /// Erfolg flag
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Muss Version der KeyDepots erhöht werden
        /// </summary>
        public Boolean update_version_safe { get; set; }

        /// <summary>
        /// KeyDepotinformationen
        /// </summary>
        public SafeEntry safe_version { get; set; }

        /// <summary>
        /// Fehlermeldung
        /// </summary>
        public ErrorEntry error { get; set; }
    }
}
