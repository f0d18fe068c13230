using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Status ob Passwörtern gelöscht wurden
    /// </summary>
    public class DeletedPassword
    {
        /// <summary>
        /// Id vom Passwort in Base64
        /// </summary>
        public String password_id { get; set; }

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
