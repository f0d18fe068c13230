using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für vollständige Synchronisierung
    /// </summary>
    public class FullSync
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
        /// KeyDepot-Informationen
        /// </summary>
        public SafeEntry safe { get; set; }

        /// <summary>
        /// Liste für Statusbericht von den Passwörtern
        /// </summary>
        public List<PasswordEntry> passwords { get; set; }

        /// <summary>
        /// Liste für Statusbericht von den Kategorien
        /// </summary>
        public List<CategoryEntry> categorys { get; set; }
    }
}
