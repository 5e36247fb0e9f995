// Stands in for the Dordevel Android SDK, Java class org.dordevel.dordevelsdkunity.SDK: ads, the promo button and events, answered through UnityPlayer.UnitySendMessage.
using System.Collections.Generic;
using System.Text.Json;
using com.unity3d.player;
using UnityEngine;

namespace org.dordevel.dordevelsdkunity
{
    public class SDK
    {
        private const string GameObjectName = "UnityDordevelSDKPlugin";
        // A 128x64 PNG, one blue.
        private const string ButtonImage = "iVBORw0KGgoAAAANSUhEUgAAAIAAAABACAYAAADS1n9/AAAAiElEQVR42u3SQREAAAQAQYnEFFMVSvjZxxa4ucjq4a8QwQBCGAADYAAMgAEwAAbAABgAA2AADIABMAAGwAAYAANgAAyAATAABsAAGAADYAAMgAEwAAbAABgAA2AADIABMAAGwAAYAANgAAyAATAABsAAGAADYAAMgAEwAAbAABgAA2AADIABuLBxtCTPTICdFAAAAABJRU5ErkJggg==";

        // An ad is ready once the SDK got a token.
        private readonly bool adReady;

        private SDK(bool adReady) => this.adReady = adReady;

        public static SDK init(bool showOnStart, string token)
        {
            Debug.Log($"Dordevel SDK init(showOnStart={showOnStart}, token='{token}')");
            return new SDK(!string.IsNullOrEmpty(token));
        }

        public void setPersonalizedAds(bool enabled) => Debug.Log($"Dordevel SDK setPersonalizedAds({enabled})");

        public bool isAdReady()
        {
            Debug.Log($"Dordevel SDK isAdReady() -> {adReady}");
            return adReady;
        }

        public void ShowAd()
        {
            Debug.Log($"Dordevel SDK ShowAd() ready={adReady}");
            if (adReady)
                UnityPlayer.UnitySendMessage(GameObjectName, "MessageHandler", "ad_closed");
        }

        public void LoadButton()
        {
            Debug.Log("Dordevel SDK LoadButton()");
            string button = JsonSerializer.Serialize(new Dictionary<string, string> { ["text"] = "Play Evvovio Racing", ["image"] = ButtonImage });
            UnityPlayer.UnitySendMessage(GameObjectName, "ButtonReceiver", button);
        }

        public void RunButtonAction() => Debug.Log("Dordevel SDK RunButtonAction()");

        public void SendEvent(string p1) => LogEvent(p1);
        public void SendEvent(string p1, string p2) => LogEvent(p1, p2);
        public void SendEvent(string p1, string p2, string p3) => LogEvent(p1, p2, p3);
        public void SendEvent(string p1, string p2, string p3, string p4) => LogEvent(p1, p2, p3, p4);
        public void SendEvent(string p1, string p2, string p3, string p4, string p5) => LogEvent(p1, p2, p3, p4, p5);

        private static void LogEvent(params string[] values) => Debug.Log($"Dordevel SDK SendEvent({string.Join(", ", values)})");
    }
}
