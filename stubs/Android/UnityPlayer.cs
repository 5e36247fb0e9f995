// Stands in for the Java class com.unity3d.player.UnityPlayer of Unity's Android player: the current activity and UnitySendMessage, reached through AndroidJavaClass.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static object currentActivity = new object();

        /// <summary>Delivers the message on the next frame, as from the Java thread.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Debug.Log($"UnitySendMessage({objectName}, {methodName}, {message})");
            EngineHost.QueueUnityMessage(objectName, methodName, message);
        }
    }
}
