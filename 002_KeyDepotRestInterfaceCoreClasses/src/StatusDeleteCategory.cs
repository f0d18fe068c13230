using System;
using System.Collections.Generic;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für den Statusbericht der Kategorielöschungen
    /// </summary>
    public class StatusDeleteCategory
    {
        /// <summary>
        /// Liste der gelöschten Kategorien
        /// </summary>
        public List<DeletedCategory> deleted_categories { get; set; }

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
