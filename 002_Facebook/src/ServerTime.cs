/*
 * Shows, in a centered box at the top of the screen, the gap in milliseconds between Photon server
 * time and the local tick count, with a button to fetch server time again.
 */
using System;
using UnityEngine;

public class ServerTime : MonoBehaviour
{
    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 100, 0, 200, 30));
        GUILayout.Label(string.Format("Time Offset: {0}", PhotonNetwork.networkingPeer.ServerTimeInMilliSeconds - Environment.TickCount), new GUILayoutOption[0]);
        if (GUILayout.Button("fetch"))
        {
            PhotonNetwork.FetchServerTimestamp();
        }

        GUILayout.EndArea();
    }
}
