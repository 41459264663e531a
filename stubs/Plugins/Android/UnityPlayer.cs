// Stands in for the Java class com.unity3d.player.UnityPlayer of the Unity Android player: the
// current activity and UnitySendMessage, which, as on the phone, reaches the named GameObject on a
// later frame (the Java side answers from its own thread).
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            UnityPlayerMessages.Post(new string[] { gameObjectName, methodName, message });
        }
    }

    /// <summary>Hands the posted messages to their GameObjects at the next frame's Update.</summary>
    public class UnityPlayerMessages : MonoBehaviour
    {
        private static UnityPlayerMessages instance;
        private List<string[]> pending = new List<string[]>();

        internal static void Post(string[] message)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnityPlayerMessages");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UnityPlayerMessages>();
            }
            instance.pending.Add(message);
        }

        void Update()
        {
            List<string[]> messages = pending;
            pending = new List<string[]>();
            foreach (string[] message in messages)
            {
                GameObject go = GameObject.Find(message[0]);
                if (go == null)
                {
                    Debug.LogWarning("UnitySendMessage: object " + message[0] + " not found");
                    continue;
                }
                Debug.Log("Phone sends " + message[0] + "." + message[1] + "(" + message[2] + ")");
                go.SendMessage(message[1], message[2]);
            }
        }
    }
}
