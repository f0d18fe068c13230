using System;

namespace KeyDepotRestInterface.CoreClasses
{
    /// <summary>
    /// Klasse um Fehler zu beschreiben
    /// </summary>
    public class ErrorEntry
    {
        /// <summary>
        /// Fehlertext
        /// </summary>
        public String errormsg { get; set; }

        /// <summary>
        /// Fehlercode
        /// </summary>
        public int errorcode { get; set; }
    }
}
