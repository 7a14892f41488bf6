// Stand-in for the Facebook SDK (Facebook.Unity): signs in the account named by env WORDSEARCH_FB_ID, WORDSEARCH_FB_NAME and WORDSEARCH_FB_FRIENDS ("id:name;id:name").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        // The signed-in state is kept on the device, as the SDK keeps its access token.
        private const string SESSION_KEY = "facebook_stand_in_session";

        private class Result : ILoginResult, IGraphResult, IAppRequestResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public string RawResult { get { return ResultDictionary == null ? null : JsonConvert.SerializeObject(ResultDictionary); } }
            public AccessToken AccessToken { get { return AccessToken.CurrentAccessToken; } }
            public Texture2D Texture { get; set; }
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        private static string UserId { get { return Setting("WORDSEARCH_FB_ID", "10001"); } }

        private static Dictionary<string, string> Friends()
        {
            Dictionary<string, string> friends = new Dictionary<string, string>();
            foreach (string[] f in Setting("WORDSEARCH_FB_FRIENDS", "10002:Ann;10003:Ben").Split(';').Select(f => f.Split(':')).Where(f => f.Length == 2))
            {
                friends[f[0].Trim()] = f[1].Trim();
            }
            return friends;
        }

        private static Dictionary<string, object> Person(string id, string name)
        {
            return new Dictionary<string, object> { { "id", id }, { "name", name } };
        }

        private static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (callback != null)
            {
                EngineHost.Post(() => callback((T)(IResult)result));
            }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = PlayerPrefs.GetInt(SESSION_KEY, 0) == 1 ? new AccessToken { UserId = UserId } : null;
            if (onInitComplete != null)
            {
                EngineHost.Post(() => onInitComplete());
            }
        }

        /// <summary>
        /// Here the permissions are ignored, no login dialog appears, and sign-in always succeeds.
        /// The SDK shows a login screen that the user can cancel.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId };
            PlayerPrefs.SetInt(SESSION_KEY, 1);
            PlayerPrefs.Save();
            Console.WriteLine("[facebook] signed in as " + Setting("WORDSEARCH_FB_NAME", "Player") + " (" + UserId + ")");
            Answer(callback, new Result { ResultDictionary = new Dictionary<string, object> { { "user_id", UserId } } });
        }

        // "me" or "<id>" (fields id,name), "me/friends", "me/invitable_friends" ({"data":[...]}), "<who>/picture" (a blank texture).
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            // The HTTP method and anything after '?' are ignored here, so fields= does not narrow
            // the answer. The Graph API honours both.
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            Dictionary<string, string> people = Friends();
            people[UserId] = Setting("WORDSEARCH_FB_NAME", "Player");
            string id = path[0] == "me" ? UserId : path[0];
            Result result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "not signed in";
            }
            else if (path.Length > 1 && path[1] == "picture")
            {
                result.Texture = new Texture2D(64, 64, TextureFormat.RGBA32, false);
            }
            else if (path.Length > 1 && path[0] == "me" && (path[1] == "friends" || path[1] == "invitable_friends"))
            {
                result.ResultDictionary = new Dictionary<string, object> { { "data", Friends().Select(f => (object)Person(f.Key, f.Value)).ToList() } };
            }
            else if (path.Length == 1 && people.ContainsKey(id))
            {
                result.ResultDictionary = Person(id, people[id]);
            }
            else
            {
                result.Error = "unknown request " + query;
            }
            Answer(callback, result);
        }

        /// <summary>
        /// No request dialog is shown here and every invite succeeds at once. The SDK opens a
        /// dialog where the user picks recipients or cancels.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Console.WriteLine("[facebook] invite sent: " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message + (to == null ? "" : " to " + string.Join(", ", to)));
            Answer(callback, new Result { ResultDictionary = new Dictionary<string, object> { { "request", "1" } } });
        }
    }
}
