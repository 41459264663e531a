// Stands in for the Facebook SDK's platform side (IFacebook, AndroidFacebook, FBComponentFactory,
// HttpMethod): a plain sign-in that logs in a local user and lists friends from a settings file
// (FACEBOOK_SETTINGS environment variable, else persistentDataPath/facebook.json:
// {"id":"...","name":"...","friends":[{"id":"...","name":"..."}]}); no file gives the user
// "local-fb-user" with no friends. The login is kept over restarts, as the SDK keeps its token.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
    }

    public interface IFacebook
    {
        bool IsLoggedIn { get; }
        string UserId { get; }
        DateTime AccessTokenExpiresAt { get; }
        void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity);
        void Login(string scope, FacebookDelegate callback);
        void Logout();
        void API(string query, HttpMethod method, FacebookDelegate callback);
    }

    public class FBComponentFactory
    {
        /// <summary>The SDK's components live on one kept object, created on first use.</summary>
        public static T GetComponent<T>() where T : MonoBehaviour
        {
            GameObject go = GameObject.Find("UnityFacebookSDKPlugin");
            if (go == null)
            {
                go = new GameObject("UnityFacebookSDKPlugin");
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }

    public class AndroidFacebook : MonoBehaviour, IFacebook
    {
        private string userId;
        private string userName;
        private List<object> friends;
        private DateTime expiresAt;

        public bool IsLoggedIn
        {
            get { return !string.IsNullOrEmpty(userId); }
        }

        public string UserId
        {
            get { return userId ?? ""; }
        }

        public DateTime AccessTokenExpiresAt
        {
            get { return expiresAt; }
        }

        /// <summary>
        /// The token of the last login is kept in the data folder (facebook-token, its expiry):
        /// while it lasts, the user starts logged in.
        /// </summary>
        public void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            DateTime kept;
            if (File.Exists(TokenPath()) && DateTime.TryParse(File.ReadAllText(TokenPath()), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out kept) && kept > DateTime.Now)
            {
                SignInLocalUser(kept);
            }
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>Signs in the local user of the settings file; the token lasts 60 days.</summary>
        public void Login(string scope, FacebookDelegate callback)
        {
            SignInLocalUser(DateTime.Now.AddDays(60));
            File.WriteAllText(TokenPath(), expiresAt.ToString("o"));

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["is_logged_in"] = true;
            answer["user_id"] = userId;
            answer["scope"] = scope;
            if (callback != null)
            {
                callback(new FBResult(Json.Serialize(answer), null));
            }
        }

        private void SignInLocalUser(DateTime tokenExpiresAt)
        {
            Dictionary<string, object> settings = ReadSettings();
            userId = settings.ContainsKey("id") ? settings["id"].ToString() : "local-fb-user";
            userName = settings.ContainsKey("name") ? settings["name"].ToString() : userId;
            friends = settings.ContainsKey("friends") ? settings["friends"] as List<object> : null;
            if (friends == null)
            {
                friends = new List<object>();
            }
            expiresAt = tokenExpiresAt;
        }

        public void Logout()
        {
            userId = null;
            userName = null;
            friends = null;
            File.Delete(TokenPath());
        }

        /// <summary>
        /// Answers the Graph paths the game asks for: "me" (id, name, and with a fields list naming
        /// friends, {"friends":{"data":[...]}}) and "me/friends" ({"data":[...]}).
        /// </summary>
        public void API(string query, HttpMethod method, FacebookDelegate callback)
        {
            FBResult result;
            string path = query.TrimStart('/');
            string fields = "";
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                fields = path.Substring(q + 1);
                path = path.Substring(0, q);
            }

            if (!IsLoggedIn)
            {
                result = new FBResult("", "An active access token must be used to query information about the current user.");
            }
            else if (path == "me/friends")
            {
                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["data"] = friends;
                result = new FBResult(Json.Serialize(answer), null);
            }
            else if (path == "me")
            {
                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["id"] = userId;
                answer["name"] = userName;
                if (fields.Contains("friends"))
                {
                    Dictionary<string, object> friendList = new Dictionary<string, object>();
                    friendList["data"] = friends;
                    answer["friends"] = friendList;
                }
                result = new FBResult(Json.Serialize(answer), null);
            }
            else
            {
                result = new FBResult("", "Unknown path components: /" + path);
            }

            if (callback != null)
            {
                callback(result);
            }
        }

        private static string TokenPath()
        {
            return Application.persistentDataPath + "/facebook-token";
        }

        private static Dictionary<string, object> ReadSettings()
        {
            string path = Environment.GetEnvironmentVariable("FACEBOOK_SETTINGS");
            if (string.IsNullOrEmpty(path))
            {
                path = Application.persistentDataPath + "/facebook.json";
            }
            Dictionary<string, object> settings = null;
            if (File.Exists(path))
            {
                settings = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
            }
            return settings ?? new Dictionary<string, object>();
        }
    }
}
