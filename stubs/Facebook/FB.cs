// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, FB.Canvas, AccessToken, the result interfaces),
// written from this project's callers. A plain local sign-in and social service: one test user (GAME_FB_USER,
// default "Test Player"; GAME_FB_CANCEL=1 cancels logins) and a small in-memory graph (Graph.cs) answering raw JSON.
// Callbacks run at once, inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public enum OGActionType { SEND, ASKFOR, TURN }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { UnityEngine.Texture2D Texture { get; } }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IPayResult : IResult { }

    /// <summary>One answer of the service: raw JSON text, and the error message when the JSON carries one.</summary>
    class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult, IPayResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public UnityEngine.Texture2D Texture { get; set; }

        public Result(JsonNode json)
        {
            RawResult = json == null ? string.Empty : json.ToJsonString();
            Error = (string)json?["error"]?["message"];
            Cancelled = json?["cancelled"] != null;
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string tokenString, string userId, List<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions;
        }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(IEnumerable<string> list)
        {
            return list == null ? string.Empty : string.Join(",", list);
        }
    }

    public static class FB
    {
        static Graph graph;

        static FB()
        {
            // A reset of the engine stand-in (tests) is a new launch: not initialised, nobody logged in, a new graph.
            UnityEngine.FrameDriver.OnReset += () => { graph = null; AccessToken.CurrentAccessToken = null; IsInitialized = false; };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
        public static string AppId { get { return Graph.AppId; } }

        /// <summary>The graph of the test user named by GAME_FB_USER now; a new name starts a new graph.</summary>
        static Graph Service
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("GAME_FB_USER");
                if (string.IsNullOrWhiteSpace(name)) name = "Test Player";
                if (graph == null || graph.Me.Name != name) { graph = new Graph(name.Trim()); AccessToken.CurrentAccessToken = null; }
                return graph;
            }
        }

        /// <summary>Ready at once; a session of this launch stays logged in.</summary>
        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LogIn(permissions, callback);
        }

        /// <summary>The test user grants every permission asked, added to those of the current token.</summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Graph g = Service;
            Result result;
            if (!IsInitialized)
                result = new Result(Graph.Fail("FB.Init() has not been called", "Exception", 1));
            else if (Environment.GetEnvironmentVariable("GAME_FB_CANCEL") == "1")
                result = new Result(new JsonObject { ["cancelled"] = true });
            else
            {
                var granted = new List<string>(AccessToken.CurrentAccessToken?.Permissions ?? Enumerable.Empty<string>());
                granted.AddRange(permissions.Where(p => !granted.Contains(p)));
                var token = new AccessToken("EAA" + Guid.NewGuid().ToString("N"), g.Me.Id, granted);
                AccessToken.CurrentAccessToken = token;
                result = new Result(new JsonObject {
                    ["access_token"] = token.TokenString, ["user_id"] = token.UserId,
                    ["granted_permissions"] = new JsonArray(granted.Select(p => (JsonNode)p).ToArray()),
                    ["declined_permissions"] = new JsonArray() });
                result.AccessToken = token;
            }
            callback?.Invoke(result);
        }

        public static void ActivateApp()
        {
            LogAppEvent("fb_mobile_activate_app");
        }

        /// <summary>
        /// Only writes the event to the Unity log, whereas the Facebook SDK sends app events to
        /// Facebook's analytics.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            UnityEngine.Debug.Log("[facebook] app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "")
                + (parameters == null ? "" : " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value))));
        }

        /// <summary>A Graph call: the path with its query string, answered by the in-memory graph.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            UnityEngine.Texture2D texture = null;
            var result = new Result(Service.Answer(query, method, formData, AccessToken.CurrentAccessToken, ref texture));
            result.Texture = texture;
            callback?.Invoke(result);
        }

        /// <summary>
        /// The caption, description, picture and media source are ignored here; only the target,
        /// link and link name reach the in-memory graph, whereas the Facebook SDK's feed dialog
        /// uses them all.
        /// </summary>
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            callback?.Invoke(new Result(Service.Post(AccessToken.CurrentAccessToken, string.IsNullOrEmpty(toId) ? null : toId, link, linkName)));
        }

        /// <summary>
        /// The description and photo URL are ignored here, and no share dialog is shown, unlike the
        /// Facebook SDK.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            callback?.Invoke(new Result(Service.Post(AccessToken.CurrentAccessToken, null, contentURL, contentTitle)));
        }

        /// <summary>
        /// The filters and title are ignored here, and no request dialog is shown, unlike the
        /// Facebook SDK, where the user picks the recipients in a dialog.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(new Result(Service.SendRequest(AccessToken.CurrentAccessToken, message, null, null, to, excludeIds, maxRecipients, data)));
        }

        /// <summary>
        /// The title is ignored here, and no request dialog is shown, unlike the Facebook SDK.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(new Result(Service.SendRequest(AccessToken.CurrentAccessToken, message, actionType.ToString().ToLowerInvariant(), objectId, to, null, null, data)));
        }

        public static class Canvas
        {
            /// <summary>The payment dialog: the stand-in's billing never takes a payment, so every order comes back unpaid.</summary>
            public static void PayWithProductId(string productId, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                JsonNode answer = IsLoggedIn
                    ? new JsonObject { ["error"] = new JsonObject { ["message"] = "Payment not completed: the order of " + quantity + " x " + productId + " is unpaid", ["code"] = 1383010 }, ["product_id"] = productId, ["status"] = "failed" }
                    : Graph.NoToken();
                callback?.Invoke(new Result(answer));
            }
        }
    }
}
