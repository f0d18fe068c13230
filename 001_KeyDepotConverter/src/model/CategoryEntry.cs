/*
 * Category record of the safe XML, which XmlSerializer restores through its public properties.
 */
using System.Xml.Serialization;

namespace KeyDepotConverter.model
{
    public class CategoryEntry
    {
        private int _passwordEntries;
        [XmlIgnore]
        private bool _active;

        public string category_id { get; set; }
        public string safe_id { get; set; }
        public string category_name { get; set; }
        public int position { get; set; }
        public int version { get; set; }

        public int passwordEntries
        {
            get { return _passwordEntries; }
            set { _passwordEntries = value; }
        }

        /// <summary>
        /// Excluded from the XML, so active is false after deserialization.
        /// </summary>
        [XmlIgnore]
        public bool active
        {
            get { return _active; }
            set { _active = value; }
        }
    }
}
