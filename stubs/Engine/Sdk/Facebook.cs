// Stand-in for the Facebook SDK (Facebook.Unity), written for Play2StayRunner.
// A sign-in stand-in: Init completes at once, and nobody is ever signed in.

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
