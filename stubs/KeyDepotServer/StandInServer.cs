// Stand-in of the KeyDepot server: the real server cannot be had here. It answers the resources that
// KeyDepotClient calls, on 127.0.0.1 under /keydepot.api/live/, and keeps users, safes, categories and
// passwords in memory only, until it stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using KeyDepotRestInterface.CoreClasses;

namespace KeyDepotServer
{
    /// <summary>
    /// In-memory KeyDepot server stand-in
    /// </summary>
    public class StandInServer
    {
        public const String ApiVersion = "1";

        private class Account
        {
            public UserEntry User;
            public SafeEntry Safe;
            public Dictionary<String, PasswordEntry> Passwords = new Dictionary<String, PasswordEntry>();
            public Dictionary<String, CategoryEntry> Categories = new Dictionary<String, CategoryEntry>();
        }

        public class CreateUserBody { public UserEntry user_information { get; set; } public SafeEntry safe_information { get; set; } }
        public class UserSaltBody { public String username { get; set; } }
        public class LoginBody { public int safe_version { get; set; } }
        public class UpdateAllBody { public List<PasswordEntry> passwords { get; set; } public List<CategoryEntry> categories { get; set; } }
        public class DeleteBody { public List<String> deleted_items { get; set; } public List<String> deleted_categories { get; set; } }

        private readonly Dictionary<String, Account> _accounts = new Dictionary<String, Account>();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private HttpListener _listener;
        private Thread _thread;

        public static void Main(String[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            new StandInServer().Start(port);
            Console.WriteLine("KeyDepot server stand-in on http://127.0.0.1:{0}/keydepot.api/live/", port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/keydepot.api/live/", port));
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }

                int status = 200;
                Object answer;
                try
                {
                    answer = Answer(context.Request, ref status);
                }
                catch (Exception exception)
                {
                    status = 400;
                    answer = new { success = false, error = Error(exception.Message, 400) };
                }
                byte[] bytes = Encoding.UTF8.GetBytes(_json.Serialize(answer));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private Object Answer(HttpListenerRequest request, ref int status)
        {
            String resource = request.Url.AbsolutePath.Substring("/keydepot.api/live/".Length).Trim('/');
            String body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            if (request.HttpMethod == "POST" && resource == "apicheck")
                return new ApiObject { success = true, api_version = ApiVersion };
            if (request.HttpMethod == "POST" && resource.Split('/')[0] == "user")
                return CreateUser(_json.Deserialize<CreateUserBody>(body), resource.Substring("user".Length).Trim('/'), ref status);
            if (request.HttpMethod == "POST" && resource == "getusersalt")
                return GetUserSalt(_json.Deserialize<UserSaltBody>(body).username, ref status);

            Account account = Authenticate(request.Headers["Authorization"]);
            if (account == null)
            {
                status = 401;
                return new { success = false, error = Error("Authorization Error", 401) };
            }

            if (request.HttpMethod == "POST" && resource == "dologin")
                return Login(account, _json.Deserialize<LoginBody>(body).safe_version);
            if (request.HttpMethod == "POST" && resource == "updateall")
                return UpdateAll(account, _json.Deserialize<UpdateAllBody>(body));
            if (request.HttpMethod == "PUT" && resource.Split('/')[0] == "user")
                return UpdateUser(account, _json.Deserialize<UserEntry>(body), ref status);
            if (request.HttpMethod == "DELETE" && resource == "user")
            {
                _accounts.Remove(account.User.username);
                return new UserStatus { success = true, user_information = account.User, safe_information = account.Safe };
            }
            if (request.HttpMethod == "POST" && resource == "deletepasswords")
                return DeletePasswords(account, _json.Deserialize<DeleteBody>(body).deleted_items ?? new List<String>());
            if (request.HttpMethod == "POST" && resource == "deletecategories")
                return DeleteCategories(account, _json.Deserialize<DeleteBody>(body).deleted_categories ?? new List<String>());

            status = 404;
            return new { success = false, error = Error("Unknown resource " + request.HttpMethod + " " + resource, 404) };
        }

        private static ErrorEntry Error(String message, int code)
        {
            return new ErrorEntry { errormsg = message, errorcode = code };
        }

        private static String NewId(String id)
        {
            return String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
        }

        private Account Authenticate(String header)
        {
            if (header == null || !header.StartsWith("Basic "))
                return null;
            String pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring("Basic ".Length)));
            int colon = pair.IndexOf(':');
            Account account;
            if (colon < 0 || !_accounts.TryGetValue(pair.Substring(0, colon), out account))
                return null;
            return account.User.password == pair.Substring(colon + 1) ? account : null;
        }

        private UserStatus CreateUser(CreateUserBody body, String pathId, ref int status)
        {
            UserEntry user = body.user_information;
            if (user == null || String.IsNullOrEmpty(user.username) || String.IsNullOrEmpty(user.password))
            {
                status = 400;
                return new UserStatus { success = false, error = Error("User name and password are needed", 400) };
            }
            if (_accounts.ContainsKey(user.username))
            {
                status = 409;
                return new UserStatus { success = false, error = Error("User name already taken", 409) };
            }
            user.user_id = NewId(String.IsNullOrEmpty(user.user_id) ? pathId : user.user_id);
            SafeEntry safe = body.safe_information ?? new SafeEntry();
            safe.safe_id = NewId(safe.safe_id);
            safe.userID = user.user_id;
            safe.deletedItems = safe.deletedItems ?? new List<String>();
            safe.deletedCategories = safe.deletedCategories ?? new List<String>();
            _accounts[user.username] = new Account { User = user, Safe = safe };
            return new UserStatus { success = true, user_information = user, safe_information = safe };
        }

        private UserSalted GetUserSalt(String username, ref int status)
        {
            Account account;
            if (username == null || !_accounts.TryGetValue(username, out account))
            {
                status = 404;
                return new UserSalted { success = false, error = Error("Unknown user", 404) };
            }
            return new UserSalted
            {
                success = true,
                user_information = new UserEntry { user_id = account.User.user_id, username = account.User.username, salt = account.User.salt },
                safe_information = account.Safe
            };
        }

        private LoginObject Login(Account account, int safeVersion)
        {
            return new LoginObject
            {
                success = true,
                updates = new Updates
                {
                    must_update = account.Safe.version > safeVersion,
                    safe_information = account.Safe,
                    changed_password = account.Passwords.Values.Where(p => p.version > safeVersion).ToList(),
                    changed_category = account.Categories.Values.Where(c => c.version > safeVersion).ToList()
                }
            };
        }

        private UpdatedCategoryPasswords UpdateAll(Account account, UpdateAllBody body)
        {
            int version = account.Safe.version + 1;
            var categoryStatus = new List<StatusUpdateCategory>();
            foreach (CategoryEntry category in body.categories ?? new List<CategoryEntry>())
            {
                category.category_id = NewId(category.category_id);
                category.safe_id = account.Safe.safe_id;
                category.version = version;
                account.Categories[category.category_id] = category;
                categoryStatus.Add(new StatusUpdateCategory { category_id = category.category_id, success = true, category_information = category });
            }
            var passwordStatus = new List<StatusUpdatePassword>();
            foreach (PasswordEntry password in body.passwords ?? new List<PasswordEntry>())
            {
                password.password_id = NewId(password.password_id);
                password.safe_id = account.Safe.safe_id;
                password.version = version;
                account.Passwords[password.password_id] = password;
                passwordStatus.Add(new StatusUpdatePassword { password_id = password.password_id, success = true, password_information = password });
            }
            bool changed = categoryStatus.Count + passwordStatus.Count > 0;
            if (changed)
                account.Safe.version = version;
            return new UpdatedCategoryPasswords
            {
                success = true,
                update_category_status = categoryStatus,
                update_password_status = passwordStatus,
                update_version_safe = changed,
                safe_version = account.Safe
            };
        }

        private UserStatus UpdateUser(Account account, UserEntry user, ref int status)
        {
            if (!String.IsNullOrEmpty(user.username) && user.username != account.User.username)
            {
                if (_accounts.ContainsKey(user.username))
                {
                    status = 409;
                    return new UserStatus { success = false, error = Error("User name already taken", 409) };
                }
                _accounts.Remove(account.User.username);
                account.User.username = user.username;
                _accounts[user.username] = account;
            }
            if (!String.IsNullOrEmpty(user.password))
                account.User.password = user.password;
            if (!String.IsNullOrEmpty(user.salt))
                account.User.salt = user.salt;
            if (user.comment != null)
                account.User.comment = user.comment;
            return new UserStatus { success = true, user_information = account.User, safe_information = account.Safe };
        }

        private StatusDeletePassword DeletePasswords(Account account, List<String> ids)
        {
            var deleted = ids.Select(id => account.Passwords.Remove(id)
                ? new DeletedPassword { password_id = id, success = true }
                : new DeletedPassword { password_id = id, success = false, error = Error("Unknown password", 404) }).ToList();
            account.Safe.deletedItems.AddRange(deleted.Where(d => d.success).Select(d => d.password_id));
            bool changed = deleted.Any(d => d.success);
            if (changed)
                account.Safe.version++;
            return new StatusDeletePassword { success = true, deleted_passwords = deleted, update_version_safe = changed, safe_version = account.Safe };
        }

        private StatusDeleteCategory DeleteCategories(Account account, List<String> ids)
        {
            var deleted = ids.Select(id => account.Categories.Remove(id)
                ? new DeletedCategory { category_id = id, success = true }
                : new DeletedCategory { category_id = id, success = false, error = Error("Unknown category", 404) }).ToList();
            account.Safe.deletedCategories.AddRange(deleted.Where(d => d.success).Select(d => d.category_id));
            bool changed = deleted.Any(d => d.success);
            if (changed)
                account.Safe.version++;
            return new StatusDeleteCategory { success = true, deleted_categories = deleted, update_version_safe = changed, safe_version = account.Safe };
        }
    }
}
