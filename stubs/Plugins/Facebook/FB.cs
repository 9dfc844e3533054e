// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): sign-in of one local user set by the host or a test
// (FB.LocalUser, FB.Friends), and the Graph queries /me and /me/friends answered from them. Callbacks run on the
// game's main thread in the next frame, as the SDK's answers arrive later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    /// <summary>A Facebook account of the stand-in.</summary>
    public class FacebookStandInUser
    {
        public string Id, FirstName, LastName, Gender, Birthday, Email;
    }

    public static class FB
    {
        /// <summary>Who signs in on this device; null: login fails with "no user".</summary>
        public static FacebookStandInUser LocalUser { get; set; }
        /// <summary>The local user's friends that have the game.</summary>
        public static List<FacebookStandInUser> Friends { get; set; } = new List<FacebookStandInUser>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                EngineHost.Post(() => onInitComplete());
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (!IsInitialized)
                throw new InvalidOperationException("FB.Init has not been called");
            var user = LocalUser;
            Result result;
            if (user == null)
                result = new Result("no user", null);
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(user.Id);
                // The login succeeds at once, with no dialog, and granted_permissions repeats
                // every requested permission; with the real SDK the user may decline the login or
                // some of the permissions.
                result = new Result(null, new Dictionary<string, object> { { "user_id", user.Id }, { "granted_permissions", string.Join(",", permissions) } });
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            EngineHost.Post(() => callback(result));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>GET /me and /me/friends with ?fields=a,b,picture.width(n).height(n) and &amp;limit=n.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = Graph(query, method);
            EngineHost.Post(() => callback(result));
        }

        static Result Graph(string query, HttpMethod method)
        {
            var user = LocalUser;
            if (!IsLoggedIn || user == null || user.Id != AccessToken.CurrentAccessToken.UserId)
                return new Result("not logged in", null);
            // Only GET queries of /me and /me/friends are answered here; the real FB.API reaches
            // the whole Graph API, so any other path or method gives an error result in this stub
            // even where Graph would answer.
            if (method != HttpMethod.GET)
                return new Result("only GET is answered", null);

            string[] parts = query.Split('?');
            var arguments = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                {
                    int at = pair.IndexOf('=');
                    if (at > 0)
                        arguments[pair.Substring(0, at)] = Uri.UnescapeDataString(pair.Substring(at + 1));
                }
            string fields;
            string[] fieldList = arguments.TryGetValue("fields", out fields) ? fields.Split(',') : new[] { "id" };

            switch (parts[0].TrimEnd('/'))
            {
                case "/me":
                    return new Result(null, Describe(user, fieldList));
                case "/me/friends":
                    string limit;
                    int count = arguments.TryGetValue("limit", out limit) ? int.Parse(limit) : 25;
                    var data = Friends.Take(count).Select(f => (object)Describe(f, fieldList)).ToList();
                    // The friend list comes back as one page with no paging object, unlike the
                    // Graph API.
                    return new Result(null, new Dictionary<string, object> { { "data", data } });
                default:
                    return new Result("unknown path " + parts[0], null);
            }
        }

        static Dictionary<string, object> Describe(FacebookStandInUser user, string[] fields)
        {
            var values = new Dictionary<string, object>();
            foreach (string field in fields)
            {
                string name = field.Split('.')[0];
                object value = null;
                switch (name)
                {
                    case "id": value = user.Id; break;
                    case "first_name": value = user.FirstName; break;
                    case "last_name": value = user.LastName; break;
                    case "gender": value = user.Gender; break;
                    case "birthday": value = user.Birthday; break;
                    case "email": value = user.Email; break;
                    case "installed": value = true; break;
                    case "picture": value = Picture(field); break;
                }
                // A field name that is not listed above is left out silently, where the Graph API
                // answers a nonexistent field with an error.
                if (value != null)
                    values[name] = value;
            }
            return values;
        }

        /// <summary>picture.width(w).height(h): {"data": {"url", "width", "height", "is_silhouette"}}; the url is a
        /// file: URL of an empty placeholder file, which the engine's WWW loads as a blank picture.</summary>
        static Dictionary<string, object> Picture(string field)
        {
            string placeholder = Path.Combine(Path.GetTempPath(), "facebook-stand-in-picture.png");
            if (!File.Exists(placeholder))
                File.WriteAllBytes(placeholder, new byte[0]);
            var data = new Dictionary<string, object>
            {
                { "url", new Uri(placeholder).AbsoluteUri },
                { "width", Size(field, "width") }, { "height", Size(field, "height") }, { "is_silhouette", true }
            };
            return new Dictionary<string, object> { { "data", data } };
        }

        static int Size(string field, string name)
        {
            int at = field.IndexOf("." + name + "(");
            if (at < 0)
                return 50;
            int start = at + name.Length + 2;
            return int.Parse(field.Substring(start, field.IndexOf(')', start) - start));
        }
    }
}
