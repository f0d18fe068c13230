using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Angaben ob das Löschen erfolgreich war
    /// </summary>
    public class DeletedCategory
    {
        /// <summary>
        /// Id der Kategorie in Base64
        /// </summary>
        public String category_id { get; set; }

        /// <summary>
        /// Erfolg flag
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Fehlerobjekt
        /// </summary>
        public ErrorEntry error { get; set; }
    }
}
