/*
 * Holds build settings as an asset: the platform, version strings, server addresses and a key,
 * plus a list of hosting choices.
 */
using UnityEngine;

public class AppConfig : ScriptableObject
{
	public Platform platform;
	public string current_game_build_version = "1.0";
	public string internal_version = string.Empty;

	public string gate_url = "http://203.0.113.20/RTT2DExt/index.php";
	public string updateList_url = "http://203.0.113.20/RTT2DExt/UpdateList_{0}.txt";

	public string key = "YOUR_KEY_HERE";

	public enum HostingOption
	{
		LocalHost  		= 0,
		LocalNetwork	= 1,
		Online			= 2,
	}
}
