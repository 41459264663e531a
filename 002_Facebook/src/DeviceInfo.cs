/*
 * Supplies a 32-character device id that is created once from the system identifier and then kept
 * in PlayerPrefs.
 */
using UnityEngine;
using MyDebug;

public class DeviceInfo : MonoSingleton<DeviceInfo>
{
	string deviceId;
	
	public string DeviceId {
		get {
			if (string.IsNullOrEmpty(deviceId))
			{
				if (PlayerPrefs.HasKey("DeviceId")) {
					deviceId = PlayerPrefs.GetString("DeviceId");
				} else {
					MyDebug.Debug.LogError("No DeviceId Found, Create a new");
					deviceId = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);
					// Pads short ids with '0' and cuts long ones to 32, so a 36-character id with
					// 4 hyphens fits exactly once the hyphens are removed.
					deviceId = deviceId.PadRight(32, '0');

					if (deviceId.Length > 32) {
						deviceId = deviceId.Substring(0, 32);
					}

					PlayerPrefs.SetString("DeviceId", deviceId);
					PlayerPrefs.Save();
				}
			}
			
			return deviceId;	
		}
	}
	
	
	public override void Release()
	{
	}
}
