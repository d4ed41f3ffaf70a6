// Stand-in for the sign-in and game services behind Unity's Social API (UnityEngine): Google Play Games is
// not rebuilt. Signs the player in unless the setting SIGNIN_REFUSE is set (or a test sets refuseSignIn).
using System;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !Social.refuseSignIn;
            callback(authenticated);
        }
    }

    public static class Social
    {
        public static bool refuseSignIn = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SIGNIN_REFUSE"));
        public static LocalUser localUser = new LocalUser();
    }
}
