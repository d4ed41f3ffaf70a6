using Firebase;
using UnityEngine;

public class UserHandler : MonoBehaviour
{
    public static bool firebaseIsAvailible = false;

    void Start()
    {
        firebaseIsAvailible = FirebaseApp.CheckAndFixDependenciesAsync().Result == DependencyStatus.Available;

        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                PlayerHandler.instance.GUIHandler.ShowMainMenu();
            }
            else
            {
                PlayerHandler.instance.GUIHandler.ShowAuthenticationFailed();
            }
        });
    }
}
