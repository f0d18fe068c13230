using System;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse für den Statusbericht von der Passwortupdates
    /// </summary>
    public class StatusUpdatePassword
    {
        /// <summary>
        /// Id vom Passwort
        /// </summary>
        public String password_id { get; set; }

        /// <summary>
        /// Wenn das Updaten erfolgreich war ist dieser wert true
        /// </summary>
        public Boolean success { get; set; }

        /// <summary>
        /// Fehlerobjekt dass auf fehlgeschlagene Aktionen hinweist
        /// </summary>
        public ErrorEntry error { get; set; }

        /// <summary>
        /// PasswordInformation Objekt in dem aktuell Daten vom Passwort zurückgegebn werden
        /// </summary>
        public PasswordEntry password_information { get; set; }
    }
}
