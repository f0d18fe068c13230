using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für die ApiCheck-Informationen
    /// </summary>
    public class ApiObject
    {
        /// <summary>
        /// Fehlerstatus
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Aktuelle Version der API unterstützung beim Server
        /// </summary>
        public String api_version { get; set; }
    }
}
