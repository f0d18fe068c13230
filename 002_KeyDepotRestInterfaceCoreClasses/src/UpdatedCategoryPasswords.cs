using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Updatestatus von Kategorien und Passwörtern
    /// </summary>
    public class UpdatedCategoryPasswords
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
        /// Liste für den Statusbericht von den Passwörtern
        /// </summary>
        public List<StatusUpdatePassword> update_password_status { get; set; }

        /// <summary>
        /// Liste für den Statusbericht von den Kategorien
        /// </summary>
        public List<StatusUpdateCategory> update_category_status { get; set; }

        /// <summary>
        /// Muss die Versionsnummer des KeyDepots erhöht werden
        /// </summary>
        public Boolean update_version_safe { get; set; }

        /// <summary>
        /// KeyDepot-Informationen
        /// </summary>
        public SafeEntry safe_version { get; set; }
    }
}
