/*
 * Initializes the Facebook SDK on Start and allows login only after that; the isInit flag, set
 * only by the init callback, is the state CallLogin checks.
 */
using MyDebug;
using Facebook;

/// <summary>
/// FBConnect initialize and request user permissions from Facebook.
/// </summary>
public class FBConnect : MonoSingleton<FBConnect>
{
    public bool isInit = false;
    void Start()
    {
        CallFBInit();        
    }

    public void CallFBInit()
    {
        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        // Until this runs, CallLogin returns without calling FB.Login, so the callback passed to
        // it is never invoked.
        isInit = true;
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    public void CallLogin(FacebookDelegate callback)
    {
        if (isInit)
        {
            Debug.Log("FB.login");
            FB.Login("email,publish_actions", callback);
        }
    }

    public void CallLogout()
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
    }

    public override void Release()
    {
    }
}
