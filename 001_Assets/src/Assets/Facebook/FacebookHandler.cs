/*
 * Starts the Facebook SDK when this singleton wakes and exposes its login and init state, while
 * the friends list and profile start out empty.
 */
using System.Collections.Generic;
using Facebook.Unity;

// Facebook sign-in for the friends leaderboard.
public class FacebookHandler : Singleton<FacebookHandler>
{
    public List<FacebookUserInfo> friends = new List<FacebookUserInfo>();
    public FacebookUserInfo userProfile = new FacebookUserInfo();

    public bool isLogined
    {
        get { return FB.IsLoggedIn; }
    }

    public bool isReady
    {
        get { return FB.IsInitialized; }
    }

    private void Awake()
    {
        FB.Init();
    }
}
