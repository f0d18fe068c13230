/*
 * Safe metadata restored from the safe XML, holding sync settings and lists of deleted items and
 * categories as strings.
 */
using System.Collections.Generic;

namespace KeyDepotConverter.model
{
    public class SafeEntry
    {
        private bool _localChange;
        private bool _synchronizeActive;
        private int _synchronizeFreq;
        private bool _createdCloudUser;

        public string safe_id { get; set; }
        public int version { get; set; }
        public string safeName { get; set; }
        public string userID { get; set; }

        /// <summary>
        /// These lists stay null until they are set or filled by deserialization.
        /// </summary>
        public List<string> deletedItems { get; set; }
        public List<string> deletedCategories { get; set; }

        public bool localChange
        {
            get { return _localChange; }
            set { _localChange = value; }
        } 

        public bool synchronizeActive
        {
            get { return _synchronizeActive; }
            // Turning sync on also sets cretedCloudUser; turning it off leaves that flag as it
            // was. XmlSerializer assigns values in element order, so a later cretedCloudUser
            // element can still clear the flag.
            set
            {
                _synchronizeActive = value;
                if (value)
                {
                    cretedCloudUser = true;
                }
            }
        }
        public int synchronizeFreq
        {
            get { return _synchronizeFreq; }
            set { _synchronizeFreq = value; }
        }

        public bool cretedCloudUser
        {
            get { return _createdCloudUser; }
            set { _createdCloudUser = value; }
        }
    }
}
