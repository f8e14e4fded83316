// Stand-in for the Facebook service's server: the local player of this machine, friends, scores, posts and invites, kept in facebook.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// What the Graph calls read and write. A test or the start presents a friend with AddFriend, or by listing it
    /// under "Friends" in facebook.json; a new data folder starts with no friends and nobody signed in.
    /// </summary>
    public static class LocalGraph
    {
        class Person
        {
            public string Id;
            public string Name;
            public int? Score;
        }

        class Store
        {
            public Person Me;
            public bool LoggedIn;
            public string Token;
            public List<string> Permissions = new List<string>();
            public List<Person> Friends = new List<Person>();
            public List<string> Posts = new List<string>();
            public List<string> Invites = new List<string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static Store store;
        static string loadedFrom;
        static bool initialized;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "facebook.json"); } }

        static Store Data
        {
            get
            {
                Load();
                return store;
            }
        }

        /// <summary>Reads the store of the current data folder; a new folder is a new machine, where FB.Init has not run.</summary>
        static void Load()
        {
            string path = FilePath;
            if (store != null && path == loadedFrom) return;
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) : new Store();
            if (store.Me == null)
            {
                string name = string.IsNullOrEmpty(Environment.UserName) ? "Player" : Environment.UserName;
                // The local player's id here is a random 15-digit number drawn once per store, and
                // the name is the machine's user name, not an account's.
                store.Me = new Person { Id = new System.Random().NextInt64(100000000000000, 999999999999999).ToString(), Name = name };
            }
            loadedFrom = path;
            initialized = false;
        }

        /// <summary>Outside the SDK: a friend of the local player, with the score the friend has posted.</summary>
        public static void AddFriend(string id, string name, int score)
        {
            Data.Friends.RemoveAll(f => f.Id == id);
            Data.Friends.Add(new Person { Id = id, Name = name, Score = score });
            Save();
        }

        internal static bool Initialized
        {
            get
            {
                Load();
                return initialized;
            }
            set
            {
                Load();
                initialized = value;
            }
        }

        internal static bool LoggedIn { get { return Data.LoggedIn; } }

        internal static AccessToken Token()
        {
            return new AccessToken { TokenString = Data.Token, Permissions = Data.Permissions.ToList() };
        }

        internal static Result LogIn(IEnumerable<string> permissions)
        {
            Store s = Data;
            s.LoggedIn = true;
            s.Token = Guid.NewGuid().ToString("N");
            s.Permissions = s.Permissions.Union(permissions).ToList();
            Save();
            return Result.Ok(new Dictionary<string, object> { { "user_id", s.Me.Id }, { "access_token", s.Token }, { "granted_permissions", s.Permissions } });
        }

        internal static void LogOut()
        {
            Data.LoggedIn = false;
            Data.Token = null;
            Data.Permissions.Clear();
            Save();
        }

        internal static Result Refresh()
        {
            if (!Data.LoggedIn) return Result.Fail("No active access token");
            Data.Token = Guid.NewGuid().ToString("N");
            Save();
            return Result.Ok(new Dictionary<string, object> { { "access_token", Data.Token } });
        }

        internal static Result Api(string query, HttpMethod method, IDictionary<string, string> fields, bool hasFile)
        {
            Store s = Data;
            string path = query.Split('?')[0].Trim('/');
            if (!s.LoggedIn) return Result.Fail("An active access token must be used to query information about the current user.");
            if (method == HttpMethod.GET && path == "me") return Result.Ok(Node(s.Me, true));
            if (method == HttpMethod.GET && path == "me/friends")
            {
                if (!s.Permissions.Contains("user_friends")) return Result.Fail("(#200) Requires permission: user_friends");
                // The stub lists every stored friend in one answer, with no paging field as the
                // Graph adds.
                return Result.Ok(new Dictionary<string, object> { { "data", s.Friends.Select(f => Node(f, false)).ToList() } });
            }
            if (method == HttpMethod.POST && (path == "me/scores" || path == "me/photos"))
            {
                if (!s.Permissions.Contains("publish_actions")) return Result.Fail("(#200) Requires extended permission: publish_actions");
                string value;
                if (path == "me/photos")
                {
                    if (!hasFile) return Result.Fail("(#324) Requires upload file");
                    // No photo is uploaded: only its message goes into Posts as text, and the
                    // returned id is the number of posts so far.
                    string id = Post("photo " + (fields.TryGetValue("message", out value) ? value : ""));
                    return Result.Ok(new Dictionary<string, object> { { "id", id }, { "post_id", s.Me.Id + "_" + id } });
                }
                int score;
                if (!fields.TryGetValue("score", out value) || !int.TryParse(value, out score)) return Result.Fail("(#100) Invalid score");
                s.Me.Score = score;
                Save();
                return Result.Ok(new Dictionary<string, object> { { "success", true } });
            }
            // Every other path or method fails here, while the real Graph serves many more
            // requests.
            return Result.Fail("(#803) Unsupported request: " + method + " " + query);
        }

        internal static Result Share(Uri link, string description)
        {
            return Result.Ok(new Dictionary<string, object> { { "postId", Data.Me.Id + "_" + Post("link " + link + " " + description) } });
        }

        internal static Result Invite(Uri link)
        {
            Data.Invites.Add(link.ToString());
            Save();
            return Result.Ok(new Dictionary<string, object> { { "didComplete", true } });
        }

        static string Post(string content)
        {
            Data.Posts.Add(content);
            Save();
            return Data.Posts.Count.ToString();
        }

        /// <summary>A person as the Graph answers: no picture (a silhouette); scores only once one is posted.</summary>
        static Dictionary<string, object> Node(Person p, bool self)
        {
            var picture = new Dictionary<string, object> { { "is_silhouette", true }, { "url", "" } };
            var node = new Dictionary<string, object> { { "id", p.Id }, { "name", p.Name }, { "picture", new Dictionary<string, object> { { "data", picture } } } };
            if (self)
            {
                node["first_name"] = p.Name.Split(' ')[0];
                // Email is always empty here; the Graph gives the account's address once the email
                // permission is granted.
                node["gender"] = "";
                node["email"] = "";
            }
            if (p.Score != null)
            {
                var score = new Dictionary<string, object> { { "score", p.Score.Value } };
                node["scores"] = new Dictionary<string, object> { { "data", new[] { score } } };
            }
            return node;
        }

        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }
    }
}
