// Stand-in for Facebook's Graph service behind the SDK (part of the Facebook SDK stand-in): a small in-memory social
// graph of the local test user and five friends (two of whom play), with app requests, scores, achievements, posts
// and purchases, answering the Graph paths that our callers ask with raw JSON. It lives for one launch; a request the
// user sent in an earlier launch is known by its id and stays pending with a friend who does not play.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Facebook.Unity
{
    class Graph
    {
        public const string AppId = "1000000000000001";

        public class User
        {
            public string Id, Name, Email;
            public bool Plays;
            public int? Score;
            public List<string> Achievements = new List<string>();
            public User(string id, string name, bool plays, int? score = null) { Id = id; Name = name; Plays = plays; Score = score; }
        }

        public class Request
        {
            public string Id, From, To, Message, Data, ActionType, ObjectId;
        }

        public User Me;
        public List<User> Friends;
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly Dictionary<string, Request> requests = new Dictionary<string, Request>();
        readonly List<JsonObject> purchases = new List<JsonObject>();
        readonly HashSet<string> deleted = new HashSet<string>();
        // Ids go on from the clock, so that a later launch never gives an earlier launch's ids again.
        long lastId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 10;

        public Graph(string name)
        {
            // The user's id follows from the name, so a saved profile meets the same user after a restart.
            ulong hash = 14695981039346656037;
            foreach (char c in name) hash = (hash ^ c) * 1099511628211;
            Me = new User("10" + (hash % 10000000000000).ToString("D13"), name, true);
            Me.Email = Regex.Replace(name.ToLowerInvariant(), "[^a-z0-9]+", ".").Trim('.') + "@example.com";
            Friends = new List<User> {
                new User("100000000000001", "Alice Moreau", true, 4200), new User("100000000000002", "Bruno Silva", true, 2600),
                new User("100000000000003", "Chen Wei", false), new User("100000000000004", "Dana Novak", false),
                new User("100000000000005", "Emeka Obi", false) };
            foreach (User u in Friends.Append(Me)) users[u.Id] = u;
            // What the playing friends have sent the user before: an invite, a gift, a gift asked and a turn.
            Add("100000000000001", Me.Id, "Come and take castles with me!", null, null, null);
            Add("100000000000002", Me.Id, "A gift of gold for you", "gift", "send", "gold");
            Add("100000000000001", Me.Id, "Could you send me some gold?", "ask", "askfor", "gold");
            Add("100000000000002", Me.Id, "Your turn!", null, "turn", null);
        }

        Request Add(string from, string to, string message, string data, string actionType, string objectId)
        {
            var r = new Request { Id = RequestId(from) + "_" + to, From = from, To = to, Message = message, Data = data, ActionType = actionType, ObjectId = objectId };
            requests[r.Id] = r;
            return r;
        }

        /// <summary>A request id starts with the last five digits of its sender's id.</summary>
        string RequestId(string from)
        {
            return from.Substring(from.Length - 5) + (++lastId);
        }

        /// <summary>The request of this id: one of this launch, or one the user sent in an earlier launch (the graph
        /// keeps no more than a launch), which is still pending with a friend who does not play, until deleted.</summary>
        Request Find(string id)
        {
            Request r;
            if (requests.TryGetValue(id, out r)) return r.To == Me.Id || r.From == Me.Id ? r : null;
            string[] p = id.Split('_');
            if (p.Length != 2 || !p[0].StartsWith(Me.Id.Substring(Me.Id.Length - 5)) || !users.ContainsKey(p[1]) || users[p[1]].Plays || deleted.Contains(id))
                return null;
            return new Request { Id = id, From = Me.Id, To = p[1] };
        }

        public static JsonNode Fail(string message, string type, int code)
        {
            return new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["type"] = type, ["code"] = code } };
        }

        public static JsonNode NoToken()
        {
            return Fail("An active access token must be used to query information about the current user.", "OAuthException", 2500);
        }

        static JsonArray Array(IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.ToArray());
        }

        /// <summary>Splits a fields list at the commas outside brackets: "a,b.limit(2).fields(c, d)".</summary>
        static List<string> SplitFields(string fields)
        {
            var list = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= fields.Length; i++)
            {
                if (i == fields.Length || (fields[i] == ',' && depth == 0))
                {
                    if (fields.Substring(start, i - start).Trim().Length > 0) list.Add(fields.Substring(start, i - start).Trim());
                    start = i + 1;
                }
                else if (fields[i] == '(' || fields[i] == '{') depth++;
                else if (fields[i] == ')' || fields[i] == '}') depth--;
            }
            return list;
        }

        static int Limit(string field, int fallback)
        {
            Match m = Regex.Match(field, @"\.limit\((\d+)\)");
            return m.Success ? int.Parse(m.Groups[1].Value) : fallback;
        }

        static string SubFields(string field)
        {
            Match m = Regex.Match(field, @"\.fields\((.*)\)\s*$");
            return m.Success ? m.Groups[1].Value : "id,name";
        }

        JsonObject Picture(string id, string type)
        {
            int size = type == "large" ? 200 : type == "normal" ? 100 : 50;
            return new JsonObject { ["data"] = new JsonObject { ["height"] = size, ["width"] = size, ["is_silhouette"] = true, ["url"] = "graph://" + id + "/picture?type=" + type } };
        }

        /// <summary>A user object with the fields asked; friends edges only on the user's own object.</summary>
        JsonObject UserJson(User u, string fields)
        {
            var o = new JsonObject();
            string[] names = u.Name.Split(' ');
            foreach (string field in SplitFields(fields))
            {
                string name = Regex.Match(field, @"^[a-z_]+").Value;
                // A field not named in this switch is dropped from the answer without any error,
                // whereas the real Graph API rejects an unknown field with an error. So a misspelt
                // field here simply comes back missing.
                switch (name)
                {
                    case "id": o["id"] = u.Id; break;
                    case "name": o["name"] = u.Name; break;
                    case "first_name": o["first_name"] = names[0]; break;
                    case "last_name": o["last_name"] = names[names.Length - 1]; break;
                    case "link": o["link"] = "https://www.facebook.com/app_scoped_user_id/" + u.Id + "/"; break;
                    // Every user gets the same fixed locale (en_US) and age range (min 21) here,
                    // and a link built from the id. The real service reports each user's own
                    // values.
                    case "locale": o["locale"] = "en_US"; break;
                    case "age_range": o["age_range"] = new JsonObject { ["min"] = 21 }; break;
                    case "picture": o["picture"] = Picture(u.Id, "square"); break;
                    case "installed": if (u.Plays) o["installed"] = true; break;
                    case "email": if (u == Me && u.Email != null) o["email"] = u.Email; break;
                    case "friends":
                    case "invitable_friends":
                        if (u != Me) break;
                        var list = Friends.Where(f => name == "friends" || !f.Plays).ToList();
                        o[name] = new JsonObject {
                            ["data"] = Array(list.Take(Limit(field, 25)).Select(f => (JsonNode)UserJson(f, SubFields(field)))),
                            ["summary"] = new JsonObject { ["total_count"] = list.Count } };
                        break;
                }
            }
            return o;
        }

        JsonObject RequestJson(Request r)
        {
            var o = new JsonObject {
                ["id"] = r.Id, ["application"] = new JsonObject { ["id"] = AppId, ["name"] = "Castle game" },
                ["from"] = new JsonObject { ["id"] = r.From, ["name"] = users[r.From].Name },
                ["to"] = new JsonObject { ["id"] = r.To, ["name"] = users[r.To].Name } };
            if (r.Message != null) o["message"] = r.Message;
            if (r.Data != null) o["data"] = r.Data;
            if (r.ActionType != null) o["action_type"] = r.ActionType;
            if (r.ObjectId != null) o["object"] = new JsonObject { ["id"] = r.ObjectId, ["title"] = r.ObjectId };
            return o;
        }

        /// <summary>Answers one Graph call; a picture comes back as a texture, everything else as JSON.</summary>
        public JsonNode Answer(string query, HttpMethod method, IDictionary<string, string> form, AccessToken token, ref UnityEngine.Texture2D texture)
        {
            string[] parts = (query ?? "").Split('?');
            string[] path = parts[0].Trim('/').Split('/');
            var args = new Dictionary<string, string>();
            if (parts.Length > 1)
                foreach (string pair in parts[1].Split('&'))
                    args[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            string fields = args.ContainsKey("fields") ? args["fields"] : "id,name";
            User user = path[0] == "me" ? Me : users.ContainsKey(path[0]) ? users[path[0]] : null;

            if (path.Length == 2 && path[1] == "picture" && user != null && method == HttpMethod.GET)
            {
                string type = args.ContainsKey("type") ? args["type"] : "square";
                JsonObject picture = Picture(user.Id, type);
                // The texture is a new one of the listed size with no image downloaded into it,
                // whereas the SDK fills the texture with the user's actual photo.
                texture = new UnityEngine.Texture2D((int)picture["data"]["width"], (int)picture["data"]["height"]);
                return picture;
            }
            if (token == null) return NoToken();
            bool publish = token.Permissions.Contains("publish_actions");

            if (method == HttpMethod.GET)
            {
                if (path.Length == 1 && user != null) return UserJson(user, fields);
                if (path.Length == 1 && Find(path[0]) != null)
                    return RequestJson(Find(path[0]));
                if (path.Length == 2 && user == Me && path[1] == "friends")
                    return new JsonObject { ["data"] = Array(Friends.Take(args.ContainsKey("limit") ? int.Parse(args["limit"]) : Friends.Count).Select(f => (JsonNode)UserJson(f, fields))),
                        ["summary"] = new JsonObject { ["total_count"] = Friends.Count } };
                if (path.Length == 2 && user == Me && path[1] == "apprequests")
                    return new JsonObject { ["data"] = Array(requests.Values.Where(r => r.To == Me.Id).Select(r => (JsonNode)RequestJson(r))) };
                // The number of scores is read only from a ".limit(n)" inside the fields argument,
                // with 50 as the default. A plain limit= query argument is ignored for this path,
                // unlike the real API and unlike the friends path above.
                if (path.Length == 2 && path[0] == "app" && path[1] == "scores")
                    return new JsonObject { ["data"] = Array(Friends.Append(Me).Where(u => u.Score.HasValue).OrderByDescending(u => u.Score.Value)
                        .Take(Limit(fields, 50)).Select(u => (JsonNode)new JsonObject { ["score"] = u.Score.Value,
                            ["user"] = new JsonObject { ["id"] = u.Id, ["name"] = u.Name },
                            ["application"] = new JsonObject { ["id"] = AppId } })) };
                if (path.Length == 2 && path[0] == "app" && path[1] == "purchases")
                    return new JsonObject { ["data"] = Array(purchases.Select(p => p.DeepClone())) };
                return Fail("Unsupported get request. Object with ID '" + parts[0].Trim('/') + "' does not exist, cannot be loaded due to missing permissions, or does not support this operation.", "GraphMethodException", 100);
            }
            if (method == HttpMethod.DELETE)
            {
                if (path.Length == 1 && Find(path[0]) != null)
                {
                    requests.Remove(path[0]);
                    deleted.Add(path[0]);
                    return new JsonObject { ["success"] = true };
                }
                return Fail("(#100) Invalid request id '" + path[0] + "'", "OAuthException", 100);
            }
            // POST
            if (path.Length == 2 && user == Me && (path[1] == "scores" || path[1] == "achievements"))
            {
                if (!publish) return Fail("(#200) Requires extended permission: publish_actions", "OAuthException", 200);
                if (path[1] == "scores")
                {
                    int score;
                    if (form == null || !form.ContainsKey("score") || !int.TryParse(form["score"], out score))
                        return Fail("(#100) The parameter score is required", "OAuthException", 100);
                    Me.Score = score;
                    return new JsonObject { ["success"] = true };
                }
                if (form == null || !form.ContainsKey("achievement") || string.IsNullOrEmpty(form["achievement"]))
                    return Fail("(#100) The parameter achievement is required", "OAuthException", 100);
                if (Me.Achievements.Contains(form["achievement"]))
                    return Fail("(#3501) User is already associated to the achievement object " + form["achievement"], "OAuthException", 3501);
                Me.Achievements.Add(form["achievement"]);
                return new JsonObject { ["id"] = (++lastId).ToString() };
            }
            if (path.Length == 2 && path[1] == "consume")
            {
                JsonObject bought = purchases.FirstOrDefault(p => (string)p["purchase_token"] == path[0]);
                if (bought == null) return Fail("(#100) Invalid purchase token", "OAuthException", 100);
                purchases.Remove(bought);
                return new JsonObject { ["success"] = true };
            }
            return Fail("(#803) Unknown path components: /" + parts[0].Trim('/'), "OAuthException", 803);
        }

        /// <summary>A post on the user's wall (or a friend's), printed: its id, as the share dialogs answer.</summary>
        public JsonNode Post(AccessToken token, string toId, Uri link, string title)
        {
            if (token == null) return NoToken();
            if (toId != null && !users.ContainsKey(toId)) return Fail("(#100) Invalid id " + toId, "OAuthException", 100);
            string id = (toId ?? Me.Id) + "_" + (++lastId);
            // The post is only logged and is kept nowhere in the graph, so no later Graph call can
            // read it back as it could a real post. Only the generated id is returned.
            UnityEngine.Debug.Log("[facebook] " + Me.Name + " shared " + link + " (" + title + ")");
            return new JsonObject { ["postId"] = id };
        }

        /// <summary>App requests to the friends named or, with none named, to every friend the picker lists. A friend
        /// who plays takes the request at once, so it is gone from the graph.</summary>
        public JsonNode SendRequest(AccessToken token, string message, string actionType, string objectId, IEnumerable<string> to, IEnumerable<string> excludeIds, int? maxRecipients, string data)
        {
            if (token == null) return NoToken();
            List<string> recipients = to != null && to.Any() ? to.ToList()
                : Friends.Select(f => f.Id).Where(id => excludeIds == null || !excludeIds.Contains(id)).Take(maxRecipients ?? int.MaxValue).ToList();
            if (recipients.Count == 0 || recipients.Any(id => id == Me.Id || !users.ContainsKey(id)))
                return Fail("(#100) Invalid recipients", "OAuthException", 100);
            string requestId = RequestId(Me.Id);
            foreach (string id in recipients)
            {
                var r = new Request { Id = requestId + "_" + id, From = Me.Id, To = id, Message = message, Data = data, ActionType = actionType, ObjectId = objectId };
                requests[r.Id] = r;
                if (users[id].Plays)
                {
                    requests.Remove(r.Id);
                    UnityEngine.Debug.Log("[facebook] " + users[id].Name + " took request " + r.Id);
                }
            }
            return new JsonObject { ["request"] = requestId, ["to"] = Array(recipients.Select(id => (JsonNode)id)) };
        }
    }
}
