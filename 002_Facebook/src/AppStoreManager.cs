/*
 * Opens the game's page in the store, for the update the server requires or for a rating.
 */
using UnityEngine;

public class AppStoreManager
{
    public void OpenAppStroe()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }
}
