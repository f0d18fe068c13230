using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für die Verschlüsselungsinformationen (Salt), die in der Gegenprobe verwendet wird.
    /// </summary>
    public class UserSalted
    {
        /// <summary>
        /// Status ob die Aktion erfolgreich war
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Wenn Fehler auftreten wird dieses Objekt befüllt
        /// </summary>
        public ErrorEntry error { get; set; }

        /// <summary>
        /// Benutzerinformationen
        /// </summary>
        public UserEntry user_information { get; set; }

        /// <summary>
        /// KeyDepot-Informationen
        /// </summary>
        public SafeEntry safe_information { get; set; }

    }
}
