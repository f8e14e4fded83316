using UnityEngine;

/// <summary>
/// Signs the player in to the game services when not signed in yet.
/// </summary>
public class GameServicesLoginButton : MonoBehaviour
{
    public void OnClick()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(success => Debug.Log("Game services sign-in: " + success));
        }
    }
}
