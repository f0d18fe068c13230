using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Updateinformation
    /// </summary>
    public class Updates
    {
        /// <summary>
        /// Wurden Updates für den Passwortstore gefunden
        /// </summary>
        public Boolean must_update { get; set; }

        /// <summary>
        /// KeyDepot-Informationen
        /// </summary>
        public SafeEntry safe_information { get; set; }

        /// <summary>
        /// Liste mit Passworteinträgen die geändert wurden
        /// </summary>
        public List<PasswordEntry> changed_password { get; set; }
        /// <summary>
        /// Liste mit Kategorieneinträgen die geändert wurden
        /// </summary>
        public List<CategoryEntry> changed_category { get; set; }
    }
}
