/*
 * Supplies two Facebook SDK loaders: the Android one returns an AndroidFacebook component from the
 * factory, and the canvas one gives the remote loader the class name "CanvasFacebook".
 */
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
    /// <summary>
    /// Android Facebook proxy impl.
    /// </summary>
    public class AndroidFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override IFacebook fb
        {
            get
            {
                var fb = FBComponentFactory.GetComponent<AndroidFacebook>();
                return fb;
            }
        }
    }

    public class CanvasFacebookLoader : FB.RemoteFacebookLoader
    {
        protected override string className
        {
            get
            {
                return "CanvasFacebook";
            }
        }

    }
}
