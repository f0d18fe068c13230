using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Kategorieinformationen
    /// </summary>
    public class CategoryEntry
    {
        /// <summary>
        /// Category_ID in Base64
        /// </summary>
        public String category_id { get; set; }
        /// <summary>
        /// Safe_ID in Base64
        /// </summary>
        public String safe_id { get; set; }

        /// <summary>
        /// Name der Kategorie in Base64
        /// </summary>
        public String category_name { get; set; }

        /// <summary>
        /// Postitions für den Index (-1 für ungültig, alles andere ist Ordnung)
        /// </summary>
        public Int32 position { get; set; }

        /// <summary>
        /// Version für den Synschronisierung (Minimum 0)
        /// </summary>
        public Int32 version { get; set; }
    }
}
