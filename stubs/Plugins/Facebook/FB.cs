// Stands in for the Facebook SDK's FB entry class and its loaders: FB.Init adds the Android loader,
// whose Start hands FB the AndroidFacebook component (the plain local sign-in stand-in).
using System;
using Facebook;
using UnityEngine;

public delegate void InitDelegate();

public delegate void HideUnityDelegate(bool isUnityShown);

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}

public sealed class FB
{
    private static IFacebook implementation;
    private static InitDelegate onInitComplete;
    private static HideUnityDelegate onHideUnity;

    // The implementation component, or null once it is destroyed (the engine was reset).
    private static IFacebook facebook
    {
        get { return (implementation as MonoBehaviour) == null ? null : implementation; }
    }

    public static bool IsLoggedIn
    {
        get { return facebook != null && facebook.IsLoggedIn; }
    }

    public static string UserId
    {
        get { return facebook != null ? facebook.UserId : ""; }
    }

    public static DateTime AccessTokenExpiresAt
    {
        get { return facebook != null ? facebook.AccessTokenExpiresAt : DateTime.MinValue; }
    }

    /// <summary>
    /// Starts the SDK: the loader component comes up on the plugin object and, when it starts,
    /// hands over the platform implementation, which then calls onInitComplete.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
    {
        FB.onInitComplete = onInitComplete;
        FB.onHideUnity = onHideUnity;
        if (facebook != null)
        {
            facebook.Init(onInitComplete, onHideUnity);
            return;
        }
        FBComponentFactory.GetComponent<AndroidFacebookLoader>();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (facebook == null)
        {
            Debug.LogError("FB.Login called before FB.Init.");
            return;
        }
        facebook.Login(scope, callback);
    }

    public static void Logout()
    {
        if (facebook != null)
        {
            facebook.Logout();
        }
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        if (facebook == null)
        {
            Debug.LogError("FB.API called before FB.Init.");
            return;
        }
        facebook.API(query, method, callback);
    }

    /// <summary>Base of the loaders that return an implementation compiled into the game.</summary>
    public abstract class CompiledFacebookLoader : MonoBehaviour
    {
        protected abstract IFacebook fb { get; }

        void Start()
        {
            implementation = fb;
            implementation.Init(onInitComplete, onHideUnity);
            Destroy(this);
        }
    }

    /// <summary>Base of the loaders that fetch the implementation by class name (web player only).</summary>
    public abstract class RemoteFacebookLoader : MonoBehaviour
    {
        protected abstract string className { get; }
    }
}
