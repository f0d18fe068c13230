using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für Statusbericht von Kategorieupdates
    /// </summary>
    public class StatusUpdateCategory
    {
        /// <summary>
        /// Id der Kategorie
        /// </summary>
        public String category_id { get; set; }

        /// <summary>
        /// Wenn Updatevorgang erfolgreich ist, gibt das true zurück
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Fehlerobjekt
        /// </summary>
        public ErrorEntry error { get; set; }

        /// <summary>
        /// CategoryEntry Objekt in dem aktuell Daten von der Kategorie zurückgegebn werden
        /// </summary>
        public CategoryEntry category_information { get; set; }
    }
}
