using System;
using System.Collections.Generic;
using System.Text;
using RestSharp;

using KeyDepotRestInterface.CoreClasses;
using System.Web;
using System.Security.Cryptography;
using System.Net;
using System.Security;

namespace KeyDepotRestInterface
{
    /// <summary>
    /// Klasse für die Anbindung am KeyDepot-Server
    /// </summary>
    public class KeyDepotClient
    {
        /// <summary>
        /// Benutzername
        /// </summary>
        private String _username;

        /// <summary>
        /// Passwort
        /// </summary>
        private String _password;

        private RestSharp.RestClient _client;

        /// <summary>
        /// Adresse des Servers
        /// </summary>
        private String _serverurl = Environment.GetEnvironmentVariable("KEYDEPOT_SERVER_URL") ?? "https://api.keydepot.example/keydepot.api/live/";

        /// <summary>
        /// Standard-Constructor
        /// </summary>
        public KeyDepotClient()
        {
        }

        /// <summary>
        /// Benutzernamen setzen
        /// </summary>
        public string Username { set { _username = value; } }

        /// <summary>
        /// Passwort setzen
        /// </summary>
        public string Password { set { _password = value; } }

        /// <summary>
        /// String in Base64 kodieren
        /// </summary>
        /// <param name="toEncode">Zu kodierender String</param>
        /// <returns>String mit dem Base64-Wert</returns>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
            return returnValue;
        }

        /// <summary>
        /// Abfrage ob die Programmversion noch unterstützt wird.
        /// </summary>
        /// <returns>ApiObject, dessen success true ist, wenn die Version noch unterstützt wird</returns>
        public CoreClasses.ApiObject ApiCheck()
        {
            _client = new RestSharp.RestClient(_serverurl);                             //Client-Request in initialisieren in der der Host angegeben wird
            _client.Timeout = 800;                                                      //Timeout setzen um die schnelle Verfügbarkeit des Server zu prüfen.

            RestSharp.RestRequest request = new RestRequest("apicheck", Method.POST);   //Request generieren

            IRestResponse<CoreClasses.ApiObject> response = _client.Execute<CoreClasses.ApiObject>(request);

            if (response.ResponseStatus == ResponseStatus.Completed && response.Data != null)                 //Wenn Response Completed ist
            {
                return response.Data;
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut)                //Wenn Response in Timeout läuft
            {
                return new CoreClasses.ApiObject() { success = false, };                //Gebe einen falschen Wert zurück
            }
            return new CoreClasses.ApiObject() { success = false, };                    //Ansonsten gebe auch einen falschen Wert zurück
        }

        /// <summary>
        /// Abfrage nach Salt vom Benutzername
        /// </summary>
        public CoreClasses.UserSalted GetUserSalted(String username)
        {
            _client = new RestSharp.RestClient(_serverurl);     //Client-Request in initialisieren in der der Host angegeben wird

            RestSharp.RestRequest request = new RestRequest();
            request.Resource = "getusersalt";       //Ressource die angesprochen werden soll (URL Parameter)
            request.Method = Method.POST;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { username = username });

            IRestResponse<CoreClasses.UserSalted> response = _client.Execute<CoreClasses.UserSalted>(request);                   //Request ausfüren und die Ausgabe im Json-Format

            if (response.ResponseStatus == ResponseStatus.Completed && response.Data != null)            //Wenn Response Completed ist
            {
                return response.Data;
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.UserSalted()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                    //Ansonst
            {
                return new CoreClasses.UserSalted()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

        /// <summary>
        /// Anmeldung am KeyDepot-Server
        /// </summary>
        /// <param name="safeVersion">Version des Passwortstore</param>
        /// <returns>Login-Objekt</returns>
        public CoreClasses.LoginObject DoLogin(int safeVersion, SecureString pw)
        {
            _client = new RestSharp.RestClient(_serverurl);         //Client-Request in initialisieren in der der Host angegeben wird


            Parameter Authorization = new Parameter();              //Neuen Parameter generieren

            Authorization.Name = "Authorization";                   //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;          //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));    //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 

            Console.WriteLine("******************************************");
            Console.WriteLine(_username);
            Console.WriteLine(pw);
            Console.WriteLine(_serverurl);
            _client.DefaultParameters.Add(Authorization);           //Parameter als Standardparameter an den Client übergeben



            RestSharp.RestRequest request = new RestRequest("dologin", Method.POST);    //Request generieren und dologin-Ressource ansprechen
            request.RequestFormat = DataFormat.Json;                                    //Ausgabeformat setzen
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { safe_version = safeVersion });                        //Objekt als Body hinzufügen

            IRestResponse<CoreClasses.LoginObject> response = _client.Execute<CoreClasses.LoginObject>(request);    //Request ausfüren und die Ausgabe in CoreClasses.LoginObject
            if (response.ResponseStatus == ResponseStatus.Completed)                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                {
                    CoreClasses.LoginObject loginObject = new LoginObject();
                    loginObject.error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    };
                    loginObject.success = false;
                    return loginObject;

                }
            }
            else if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
            {
                Console.WriteLine("AuthorizationError");
                CoreClasses.LoginObject loginObject = new LoginObject();
                loginObject.error = new ErrorEntry()
                {
                    errormsg = "Authorization Error",
                    errorcode = 401
                };
                loginObject.success = false;
                return loginObject;


            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                Console.WriteLine("ServerNotAvailable");
                CoreClasses.LoginObject loginObject = new LoginObject();
                loginObject.error = new ErrorEntry()
                {
                    errormsg = "Server not available",
                    errorcode = 404
                };
                loginObject.success = false;
                return loginObject;
            }
            else                    //Ansonst
            {
                Console.WriteLine("UndefinedError");
                CoreClasses.LoginObject loginObject = new LoginObject();
                loginObject.error = new ErrorEntry()
                {
                    errormsg = "Undefined Error",
                    errorcode = 500
                };
                loginObject.success = false;
                return loginObject;
            }


        }

        /// <summary>
        /// Aktualisieren von Kategorien und Passwörtern
        /// </summary>
        /// <param name="listCategory">Liste mit Categorien</param>
        /// <param name="listPasswords">Liste mit Passwörtern</param>
        public CoreClasses.UpdatedCategoryPasswords UpdateCategoryPasswords(List<CoreClasses.CategoryEntry> listCategory, List<CoreClasses.PasswordEntry> listPasswords)
        {
            _client = new RestSharp.RestClient(_serverurl);                     //Client-Request in initialisieren in der der Host angegeben wird

            Parameter Authorization = new Parameter();                          //Neuen Parameter generieren

            Authorization.Name = "Authorization";                               //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;                      //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));    //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 
            _client.DefaultParameters.Add(Authorization);                       //Parameter als Standardparameter an den Client übergeben

            RestSharp.RestRequest request = new RestRequest();                              //Request generieren
            request.Resource = "updateall";                                                 //Ressource die angesprochen werden soll (URL Parameter)
            request.Method = Method.POST;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { passwords = listPasswords, categories = listCategory });  //Body enthält die Passwortliste und die Kategorienlist

            IRestResponse<CoreClasses.UpdatedCategoryPasswords> response = _client.Execute<CoreClasses.UpdatedCategoryPasswords>(request); //Request ausfüren und die Ausgabe in CoreClasses.UpdatedCategoryPasswords
            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.UpdatedCategoryPasswords()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.UpdatedCategoryPasswords()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                    //Ansonst
            {
                return new CoreClasses.UpdatedCategoryPasswords()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

        /// <summary>
        /// Erzeugen eines neuen Benutzers
        /// </summary>
        /// <param name="user">UserEntry (username, password salted mit kummulierten Username - sha256, user_version erhöhen)</param>
        /// <param name="safe">SafeEntry mit alt user_version (version neue Versionsnummer des KeyDepot, username, user_id)</param>
        public CoreClasses.UserStatus CreateUser(CoreClasses.UserEntry user, CoreClasses.SafeEntry safe)
        {
            _client = new RestSharp.RestClient(_serverurl);             //Client-Request in initialisieren in der der Host angegeben wird

            RestSharp.RestRequest request = new RestRequest();
            request.Resource = String.Format("user/{0}", user.user_id); //Ressource die angesprochen werden soll (URL Parameter) mit der user_id vom Benutzter
            request.Method = Method.POST;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { user_information = user, safe_information = safe });      //Body enthält die Benutzertpasswortinformationen und die KeyDepotinformationen
            IRestResponse<CoreClasses.UserStatus> response = _client.Execute<CoreClasses.UserStatus>(request);

            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.UserStatus()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut)        //Servefehler
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                    //Ansonst
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

        /// <summary>
        /// Benutzer updaten
        /// </summary>
        public CoreClasses.UserStatus UpdateUser(CoreClasses.UserEntry user)
        {
            _client = new RestSharp.RestClient(_serverurl);         //Client-Request in initialisieren in der der Host angegeben wird

            Parameter Authorization = new Parameter();              //Neuen Parameter generieren

            Authorization.Name = "Authorization";                   //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;          //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));      //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 
            _client.DefaultParameters.Add(Authorization);           //Parameter als Standardparameter an den Client übergeben





            RestSharp.RestRequest request = new RestRequest();                              //Request generieren
            request.Resource = String.Format("user/{0}", user.user_id);                     //Ressource die angesprochen werden soll (URL Parameter) mit der user_id vom Benutzter
            request.Method = Method.PUT;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(user);                                                          //Body enthält UserEntry (username, password salted mit kummulierten Username - sha256, user_version erhöhen)
            IRestResponse<CoreClasses.UserStatus> response = _client.Execute<CoreClasses.UserStatus>(request);

            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.UserStatus()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                    //Ansonst
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

        /// <summary>
        /// Delete User
        /// </summary>
        public CoreClasses.UserStatus DeleteUser()
        {
            _client = new RestSharp.RestClient(_serverurl);                             //Client-Request in initialisieren in der der Host angegeben wird

            Parameter Authorization = new Parameter();      //Neuen Parameter generieren

            Authorization.Name = "Authorization";           //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;  //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));    //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 
            _client.DefaultParameters.Add(Authorization);   //Parameter als Standardparameter an den Client übergeben

            RestSharp.RestRequest request = new RestRequest("user", Method.DELETE);      //Request generieren
            request.RequestFormat = DataFormat.Json;                                    //Ausgabeformat setzen
            request.AddHeader("Accept-Encoding", "gzip,deflate");

            IRestResponse<CoreClasses.UserStatus> response = _client.Execute<CoreClasses.UserStatus>(request);

            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.UserStatus()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                    //Ansonst
            {
                return new CoreClasses.UserStatus()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

        /// <summary>
        /// Löschen von Passwörtern
        /// </summary>
        /// <param name="listpasswords">Liste mit den Ids der zu löschenden Passwörter</param>
        public CoreClasses.StatusDeletePassword DeletePasswords(List<string> listpasswords)
        {
            _client = new RestSharp.RestClient(_serverurl);         //Client-Request in initialisieren in der der Host angegeben wird

            Parameter Authorization = new Parameter();              //Neuen Parameter generieren

            Authorization.Name = "Authorization";                   //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;          //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));    //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 
            _client.DefaultParameters.Add(Authorization);           //Parameter als Standardparameter an den Client übergeben






            RestSharp.RestRequest request = new RestRequest();                                  //Request generieren
            request.Resource = "deletepasswords";                                               //Ressource die angesprochen werden soll (URL Parameter)
            request.Method = Method.POST;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { deleted_items = listpasswords });                             //Body enthält die Liste mit der zu löschenden Passworter (die Ids)
            IRestResponse<CoreClasses.StatusDeletePassword> response = _client.Execute<CoreClasses.StatusDeletePassword>(request);
            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.StatusDeletePassword()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.StatusDeletePassword()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                        //Ansonst
            {
                return new CoreClasses.StatusDeletePassword()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }
        /// <summary>
        /// Löschen von Kategorien
        /// </summary>
        /// <param name="listcategories">Liste mit den Ids der zu löschenden Kategorien</param>
        public CoreClasses.StatusDeleteCategory DeleteCategories(List<string> listcategories)
        {
            _client = new RestSharp.RestClient(_serverurl);         //Client-Request in initialisieren in der der Host angegeben wird

            Parameter Authorization = new Parameter();              //Neuen Parameter generieren

            Authorization.Name = "Authorization";                   //Parameternamen auf Authorization setzen
            Authorization.Type = ParameterType.HttpHeader;          //Parametertyp auf HTTP Header setzen
            Authorization.Value = "Basic " + EncodeTo64(String.Format("{0}:{1}", _username, _password));    //Werte auf "Basic " + Base64-Wert für Benutzername und Passwort codiert enthalten 
            _client.DefaultParameters.Add(Authorization);           //Parameter als Standardparameter an den Client übergeben



            RestSharp.RestRequest request = new RestRequest();                                  //Request generieren
            request.Resource = "deletecategories";                                              //Ressource die angesprochen werden soll (URL Parameter)
            request.Method = Method.POST;
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Accept-Encoding", "gzip,deflate");
            request.AddBody(new { deleted_categories = listcategories });                       //Body enthält die Liste mit der zu löschenden Kategorien (die Ids)
            IRestResponse<CoreClasses.StatusDeleteCategory> response = _client.Execute<CoreClasses.StatusDeleteCategory>(request);
            if (response.ResponseStatus == ResponseStatus.Completed || response.StatusCode.Equals(HttpStatusCode.Unauthorized))                    //Wenn Response Completed ist
            {
                if (response.Data != null)
                    return response.Data;
                else
                    return new CoreClasses.StatusDeleteCategory()
                    {
                        error = new ErrorEntry()
                        {
                            errormsg = "Undefined Error",
                            errorcode = 500
                        },
                        success = false
                    };
            }
            else if (response.ResponseStatus == ResponseStatus.TimedOut || response.ResponseStatus == ResponseStatus.Error)        //Servefehler
            {
                return new CoreClasses.StatusDeleteCategory()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Server not available",
                        errorcode = 404
                    },
                    success = false
                };
            }
            else                        //Ansonst
            {
                return new CoreClasses.StatusDeleteCategory()
                {
                    error = new ErrorEntry()
                    {
                        errormsg = "Undefined Error",
                        errorcode = 500
                    },
                    success = false
                };
            }
        }

    }

}
