/*
 * Plain user record of the safe XML, filled by XmlSerializer through its public properties; none
 * of the properties contains logic.
 */
namespace KeyDepotConverter.model
{
    
    public class UserEntry
    {
        public string user_id { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string comment { get; set; }
        public string salt { get; set; }

        public double createTS { get; set; }
    }
}
