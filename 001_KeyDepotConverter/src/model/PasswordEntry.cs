/*
 * Holds the fields of one stored password record as plain properties. Only the domain setter has
 * logic: it decrypts the assigned value using the salt and secure password already on the object,
 * then derives a host name from the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Xml.Serialization;
using KeyDepotConverter.helpers;

namespace KeyDepotConverter.model
{
    public class PasswordEntry
    {
        /// <summary>
        /// Salt passed to SimpleAes when domain is assigned; while it is null, the domain setter
        /// skips decryption entirely.
        /// </summary>
        private string _passwordsalt;
        public string passwordsalt
        {
            get { return _passwordsalt; }
            set { _passwordsalt = value; }
        }

        /// <summary>
        /// Secure password handed to SimpleAes.AesDecryption together with passwordsalt.
        /// </summary>
        private SecureString _sPassword;
        public SecureString sPassword
        {
            get { return _sPassword; }
            set { _sPassword = value; }
        }


        private string _password;
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        private string _domain;
        public string domain
        {
            get { return _domain; }
            set
            {
                // The raw assigned value is always stored, whether or not decryption below
                // succeeds.
                _domain = value;
                // Decryption depends on assignment order: passwordsalt and sPassword must be set
                // before domain, or this branch is skipped or runs with a missing password.
                if (passwordsalt != null)
                {
                    var decrypted = SimpleAes.AesDecryption(value, passwordsalt, sPassword);
                    // An empty decryption result is not parsed as a Uri.
                    if (decrypted.Length > 0)
                    {
                        try
                        {
                            // The Uri constructor throws on relative or malformed text; the
                            // surrounding catch absorbs that, so the setter never fails because of
                            // the decrypted content.
                            Uri filename = new Uri(decrypted);
                            string authority;
                            if (filename.Authority.StartsWith("www."))
                            {
                                authority = filename.Authority.Replace("www.", "");
                            }
                            else
                                authority = filename.Authority;
                            string.Format("{0}.{1}", authority, "png");
                           
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }

        private string _category_name;
        public string category_name
        {
            get
            {
                return _category_name;
            }
            set
            {
                _category_name = value;
            }
        }
        private string _category_id;
        public string password_id { get; set; }

        public string safe_id { get; set; }

        public string category_id
        {
            get
            {
                return _category_id;
            }
            set
            {
                _category_id = value;
            }
        }

        private string _name;
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string _username;
        public string username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }

        public int version { get; set; }

        private string _comment;
        public string comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        /// <summary>
        /// Elements are typed as object, so any shape of custom field is accepted.
        /// </summary>
        public List<object> user_fields { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means an unsubscribe from another thread
            // between the null check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
