using System;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für das aktuelle KeyDepot und dessen Updates der Passwörter
    /// </summary>
    public class LoginObject
    {
        /// <summary>
        /// true für Erfolg false für Misserfolg
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Fehlerobjekt
        /// </summary>
        public ErrorEntry error { get; set; }

        /// <summary>
        /// Observer-Listing der Updates
        /// </summary>
        public Updates updates { get; set; }

    }
}
