/*
 * Waits each frame for the Firebase dependency check and records whether it ended Available, then
 * signs the player in through Social. Success opens the main menu and failure shows the
 * authentication-failed panel.
 */
using System.Collections;
using Firebase;
using UnityEngine;

public class UserHandler : MonoBehaviour
{
    public static bool firebaseIsAvailible = false;

    IEnumerator Start()
    {
        var dependencyCheck = FirebaseApp.CheckAndFixDependenciesAsync();

        while (!dependencyCheck.IsCompleted)
            yield return null;

        firebaseIsAvailible = dependencyCheck.Result == DependencyStatus.Available;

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
