// Stand-in for the game's own score server (the web service that NQGameCeneter calls), written from
// NQGameCeneter's requests: a small HTTP server on 127.0.0.1 that keeps players, scores, achievements
// and profiles in memory. Errors answer a failed HTTP status; the purchase check (/iap) always refuses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace ScoreServer
{
    public class ScoreServerHost
    {
        public class Player
        {
            public string PlayerUsername, PlayerDisplayName, PlayerFirstname, PlayerLastname, PlayerEmail,
                PlayerBirthdate, PlayerSex, PlayerPicture, PlayerPlatform;
        }
        class PlayerSend : Player { public string PlayerPassword; }
        class Score { public string LeaderboardId; public string User; public int PlayerScore; public long Seq; }
        class Body
        {
            public string LeaderboardId, AchievementCode, GameId, Profile;
            public int PlayerScore;
            public double AchievementUnlockPoints;
        }
        class Fail : Exception { public int Status; public Fail(int status, string msg) : base(msg) { Status = status; } }

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        readonly object gate = new object();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        readonly List<Score> scores = new List<Score>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly HashSet<string> unlocked = new HashSet<string>();
        readonly Dictionary<string, string> profiles = new Dictionary<string, string>();
        HttpListener listener;
        long seq;

        /// <summary>Starts listening on a free 127.0.0.1 port and returns the base URL.</summary>
        public string Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://" + IPAddress.Loopback + ":" + port;
                var l = new HttpListener();
                l.Prefixes.Add(url + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (attempt < 5) { continue; }
                listener = l;
                new Thread(Serve) { IsBackground = true, Name = "ScoreServer" }.Start();
                return url;
            }
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Close();
        }

        /// <summary>Configures an achievement of the game (as the admin portal would), with the points that unlock it.</summary>
        public void DefineAchievement(string code, double unlockPoints)
        {
            lock (gate) achievements[code] = unlockPoints;
        }

        void Serve()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                int status = 200;
                string answer;
                try
                {
                    string body;
                    using (var r = new System.IO.StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    lock (gate) answer = Reply(new { objectContainer = Handle(ctx.Request, body), ErrorInfo = (object)null });
                }
                catch (Exception e)
                {
                    status = e is Fail f ? f.Status : 400;
                    answer = Reply(new { objectContainer = (object)null, ErrorInfo = new { ErrorMessage = e.Message } });
                }
                Console.WriteLine("[score server] " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + status);
                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        static string Reply(object o) { return JsonSerializer.Serialize(o, Json); }

        static T Read<T>(string body)
        {
            try { return JsonSerializer.Deserialize<T>(body, Json); }
            catch (JsonException) { throw new Fail(400, "Malformed body"); }
        }

        object Handle(HttpListenerRequest req, string body)
        {
            bool post = req.HttpMethod == "POST";
            string path = req.Url.AbsolutePath.TrimEnd('/');
            Func<string, string> q = k => req.QueryString[k];
            switch (path)
            {
                case "/register": if (post) return Register(Read<PlayerSend>(body)); break;
                case "/iap": if (post) throw new Fail(403, "Purchase not verified"); break;
                case "/player": if (!post) return players[Auth(req)]; break;
                case "/update": if (post) return Update(Auth(req), Read<PlayerSend>(body)); break;
                case "/profile":
                {
                    string user = Auth(req);
                    if (post)
                    {
                        var b = Read<Body>(body);
                        if (string.IsNullOrEmpty(b.GameId)) throw new Fail(400, "Game not set");
                        if (b.Profile != null && b.Profile.Length > 2000) throw new Fail(400, "Profile longer than 2000 chars");
                        profiles[user + "\n" + b.GameId] = b.Profile;
                        return new { b.GameId, b.Profile };
                    }
                    string game = q("game");
                    if (!profiles.TryGetValue(user + "\n" + game, out string p)) throw new Fail(404, "No profile for game " + game);
                    return new { GameId = game, Profile = p };
                }
                case "/score":
                {
                    string user = Auth(req);
                    if (post) return SubmitScore(user, Read<Body>(body));
                    var s = scores.FirstOrDefault(x => x.User == user && x.LeaderboardId == q("leaderboard"));
                    if (s == null) throw new Fail(404, "No score on leaderboard " + q("leaderboard"));
                    return ScoreView(s);
                }
                case "/scores":
                {
                    Auth(req);
                    if (post) break;
                    if (!int.TryParse(q("page"), out int page) || !int.TryParse(q("size"), out int size) || page < 0 || size <= 0)
                        throw new Fail(400, "Bad page or size");
                    return scores.Where(x => x.LeaderboardId == q("leaderboard"))
                        .OrderByDescending(x => x.PlayerScore).ThenBy(x => x.Seq)
                        .Skip(page * size).Take(size).Select(ScoreView).ToList();
                }
                case "/achievements":
                {
                    string user = Auth(req);
                    if (post) break;
                    return achievements.Keys.Select(c => AchievementView(user, c)).ToList();
                }
                case "/achievement":
                {
                    string user = Auth(req);
                    if (!post) return AchievementView(user, Known(q("code")));
                    var b = Read<Body>(body);
                    string code = Known(b.AchievementCode);
                    string key = user + "\n" + code;
                    progress.TryGetValue(key, out double pts);
                    progress[key] = pts += b.AchievementUnlockPoints;
                    if (pts >= achievements[code]) unlocked.Add(key);
                    return new { AchievementCode = code, AchievementPoints = pts, AchievementUnlocked = unlocked.Contains(key) };
                }
                case "/unlockachievement":
                {
                    string user = Auth(req);
                    if (!post) break;
                    string code = Known(Read<Body>(body).AchievementCode);
                    unlocked.Add(user + "\n" + code);
                    return AchievementView(user, code);
                }
                default: throw new Fail(404, "Not found: " + path);
            }
            throw new Fail(405, "Method not allowed");
        }

        /// <summary>The user named by valid Basic credentials, else 401.</summary>
        string Auth(HttpListenerRequest req)
        {
            string h = req.Headers["Authorization"];
            if (h == null || !h.StartsWith("Basic ")) throw new Fail(401, "Credentials required");
            string plain;
            try { plain = Encoding.UTF8.GetString(Convert.FromBase64String(h.Substring(6).Trim())); }
            catch (FormatException) { throw new Fail(401, "Bad credentials"); }
            int colon = plain.IndexOf(':');
            string user = colon < 0 ? plain : plain.Substring(0, colon);
            if (colon < 0 || !passwords.TryGetValue(user, out string pass) || pass != plain.Substring(colon + 1))
                throw new Fail(401, "Wrong username or password");
            return user;
        }

        Player Register(PlayerSend s)
        {
            if (s == null || string.IsNullOrEmpty(s.PlayerUsername) || string.IsNullOrEmpty(s.PlayerPassword) || string.IsNullOrEmpty(s.PlayerDisplayName))
                throw new Fail(400, "Username, password and display name are required");
            if (players.ContainsKey(s.PlayerUsername)) throw new Fail(409, "Username already taken");
            var p = new Player { PlayerUsername = s.PlayerUsername };
            passwords[p.PlayerUsername] = s.PlayerPassword;
            players[p.PlayerUsername] = p;
            Copy(s, p);
            // A player registered without a platform (the platform and Facebook logins send none) is a global one.
            if (string.IsNullOrEmpty(p.PlayerPlatform)) p.PlayerPlatform = "GLOBAL";
            return p;
        }

        Player Update(string user, PlayerSend s)
        {
            if (s == null || string.IsNullOrEmpty(s.PlayerDisplayName)) throw new Fail(400, "Display name is required");
            if (!string.IsNullOrEmpty(s.PlayerPassword)) passwords[user] = s.PlayerPassword;
            Copy(s, players[user]);
            return players[user];
        }

        /// <summary>Copies the fields that were sent (null leaves a field as it is).</summary>
        static void Copy(Player from, Player to)
        {
            to.PlayerDisplayName = from.PlayerDisplayName ?? to.PlayerDisplayName;
            to.PlayerFirstname = from.PlayerFirstname ?? to.PlayerFirstname;
            to.PlayerLastname = from.PlayerLastname ?? to.PlayerLastname;
            to.PlayerEmail = from.PlayerEmail ?? to.PlayerEmail;
            to.PlayerBirthdate = from.PlayerBirthdate ?? to.PlayerBirthdate;
            to.PlayerSex = from.PlayerSex ?? to.PlayerSex;
            to.PlayerPicture = from.PlayerPicture ?? to.PlayerPicture;
            to.PlayerPlatform = from.PlayerPlatform ?? to.PlayerPlatform;
        }

        /// <summary>Keeps the player's best score on the leaderboard.</summary>
        object SubmitScore(string user, Body b)
        {
            if (string.IsNullOrEmpty(b.LeaderboardId)) throw new Fail(400, "Leaderboard not set");
            if (b.PlayerScore < 0) throw new Fail(400, "Score must not be negative");
            var s = scores.FirstOrDefault(x => x.User == user && x.LeaderboardId == b.LeaderboardId);
            if (s == null) scores.Add(s = new Score { User = user, LeaderboardId = b.LeaderboardId, PlayerScore = b.PlayerScore, Seq = seq++ });
            else if (b.PlayerScore > s.PlayerScore) { s.PlayerScore = b.PlayerScore; s.Seq = seq++; }
            return ScoreView(s);
        }

        object ScoreView(Score s)
        {
            var p = players[s.User];
            return new { s.LeaderboardId, s.PlayerScore, p.PlayerDisplayName, p.PlayerPlatform, p.PlayerPicture };
        }

        string Known(string code)
        {
            if (code == null || !achievements.ContainsKey(code)) throw new Fail(404, "Unknown achievement " + code);
            return code;
        }

        object AchievementView(string user, string code)
        {
            return new { AchievementCode = code, AchievementUnlockPoints = achievements[code], AchievementUnlocked = unlocked.Contains(user + "\n" + code) };
        }
    }
}
