using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Passwortstore-Informationen
    /// </summary>
    public class SafeEntry
    {
        /// <summary>
        /// Id von dem KeyDepot in Base64
        /// </summary>
        public String safe_id { get; set; }

        /// <summary>
        /// Version des KeyDepot
        /// </summary>
        public int version { get; set; }

        /// <summary>
        /// Kein verwendung
        /// </summary>
        public String safeName { get; set; }

        /// <summary>
        /// Kein verwendung
        /// </summary>
        public String userID { get; set; }

        /// <summary>
        /// Liste mit gelöschten Passwörter (wird intern verwendet)
        /// </summary>
        public List<String> deletedItems { get; set; }
        /// <summary>
        /// Liste mit gelöschten Kategorien (wird intern verwendet)
        /// </summary>
        public List<String> deletedCategories { get; set; }
    }
}
