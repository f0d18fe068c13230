using System;
using System.Collections.Generic;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für die Updatekategorien
    /// </summary>
    public class UpdateCategory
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
        /// Liste für den Statusbericht von den Kategorien
        /// </summary>
        public List<StatusUpdateCategory> update_category_status { get; set; }

        /// <summary>
        /// Muss die Version des KeyDepot erhöht werden
        /// </summary>
        public Boolean update_version_safe { get; set; }

        /// <summary>
        /// KeyDepotinformationen
        /// </summary>
        public SafeEntry safe_version { get; set; }
    }
}
