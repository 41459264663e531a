/*
 * On Start, requests either the friends leaderboard or the global leaderboard, chosen by the
 * isFriend inspector flag.
 */
using UnityEngine;

public class LeaderboardInit : MonoBehaviour {

    public bool isFriend = false;
    private bool started = false;
	void Start () {
        if (isFriend)
        {
            MonoSingleton<LeaderboardManager>.inst.GetLeaderboardFriend();
        }
        else
        {
            MonoSingleton<LeaderboardManager>.inst.GetLeaderboard();
        }
        started = true;
	}
}
