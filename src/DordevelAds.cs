/*
 * Bridges Unity to an Android Java SDK class. Init creates a static Java object, and every other
 * call forwards to it by method name; while that object is null, each call does nothing or returns
 * false. MessageHandler and ButtonReceiver take string payloads back in. ButtonReceiver turns a
 * JSON payload into a DordevelButton and hands it to the callback that LoadButton stored. The
 * class requires DordevelPlugin on the same GameObject, and that plugin's Awake renames the object
 * to GAME_OBJECT_NAME.
 */
using System;
using System.Collections.Generic;
using Dordevel.Ads;
using UnityEngine;

namespace Dordevel
{
    [RequireComponent(typeof(DordevelPlugin))]
    public class DordevelAds : MonoBehaviour
    {
        /// <summary>
        /// Read only inside Init, where it is passed to the Java init call, so changing it
        /// afterwards has no effect on the created object.
        /// </summary>
        [Tooltip("Реклама будет готова к показу без задержки, как только загрузится.")]
        public bool showOnStart = false;
        public event Action OnAdClosed;
        /// <summary>
        /// Only the latest callback given to LoadButton is kept, and each decoded button goes to
        /// it.
        /// </summary>
        private Action<DordevelButton> _onButtonLoadedCallback;
        private bool dummyAdShow;

        #region android

        /// <summary>
        /// Static, so it is shared by every DordevelAds instance and outlives any one component; it
        /// stays null until Init runs.
        /// </summary>
        private static AndroidJavaObject dordevelSDKObject;
        /// <summary>
        /// DordevelPlugin renames its GameObject to this value in Awake.
        /// </summary>
        public const string GAME_OBJECT_NAME = "UnityDordevelSDKPlugin";

        public void Init(string sdkToken)
        {
            AndroidJavaClass dordevelSDK = new AndroidJavaClass("org.dordevel.dordevelsdkunity.SDK");
            dordevelSDKObject = dordevelSDK.CallStatic<AndroidJavaObject>("init", showOnStart, sdkToken);
        }

        public void MessageHandler(string message)
        {
            // Only the exact string "ad_closed" raises OnAdClosed; any other message is only
            // logged.
            if (message == "ad_closed")
            {
                OnAdClosed?.Invoke();
            }
            else
            {
                Debug.LogError("Unhandled message : " + message);
            }
        }
        
        public void ButtonReceiver(string buttonData)
        {
            Dictionary<string, object> dMetaData = Json.Deserialize(buttonData) as Dictionary<string, object>;

            // Anything that does not decode to a JSON object, such as an array, a scalar or
            // malformed text, gives null here and stops the button.
            if (dMetaData == null)
            {
                Debug.LogError("Error decode json");
                return;
            }
            
            DordevelButton button = new DordevelButton();
            object value;
            
            // Both "text" and "image" keys are required, and a missing one logs and returns
            // without calling the callback. A non-string "text" value becomes null rather than
            // failing.
            if(dMetaData.TryGetValue("text", out value))
            {
                button.Text = value as string;
            }else{
                Debug.LogError("ButtonText Parse Error");
                return;
            }
            
            if(dMetaData.TryGetValue("image", out value))
            {
                // The 1x1 size is only a starting size, since LoadImage resizes the texture to the
                // decoded image. If decoding fails, the texture is still assigned and the callback
                // still fires.
                Texture2D tmpTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                byte[] imageBytes = Convert.FromBase64String(value as string);
                if (imageBytes != null && !tmpTexture.LoadImage(imageBytes))
                {
                    Debug.LogError("ButtonImage Load Error");
                }
                button.Texture = tmpTexture;
            }else{
                Debug.LogError("ButtonImage Parse Error");
                return;
            }
            
            // Pressing the button calls back into the Java object, and does nothing if that object
            // is null.
            button.Action = RunButtonAction;
            _onButtonLoadedCallback?.Invoke(button);
        }
        public void LoadButton(Action<DordevelButton> onButtonLoadedCallback)
        {
            // Before Init the callback is not stored, so a later button payload would reach an
            // earlier callback or none.
            if (dordevelSDKObject != null)
            {
                Debug.Log("LoadButton android");
                _onButtonLoadedCallback = onButtonLoadedCallback;
                dordevelSDKObject.Call("LoadButton");
            }
        }
        private void RunButtonAction()
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("RunButtonAction");
            }
        }
        
        public void SetPersonalizedAds(bool enabled)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("setPersonalizedAds", enabled);
            }
        }
        public void ShowAd()
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("ShowAd");
            }
        }
        public bool isAdReady
        {
            get
            {
                // False before Init; after that, the Java side answers.
                return dordevelSDKObject != null ? dordevelSDKObject.Call<bool>("isAdReady") : false;
            }
        }
        /// <summary>
        /// All five overloads pass their strings positionally to a Java SendEvent with the same
        /// number of arguments.
        /// </summary>
        public void SendEvent(string p1)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("SendEvent",p1);
            }
        }
        public void SendEvent(string p1,string p2)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("SendEvent",p1,p2);
            }
        }
        public void SendEvent(string p1,string p2,string p3)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("SendEvent",p1,p2,p3);
            }
        }
        public void SendEvent(string p1,string p2,string p3,string p4)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("SendEvent",p1,p2,p3,p4);
            }
        }
        public void SendEvent(string p1,string p2,string p3,string p4,string p5)
        {
            if (dordevelSDKObject != null)
            {
                dordevelSDKObject.Call("SendEvent",p1,p2,p3,p4,p5);
            }
        }
        #endregion
    }
}
