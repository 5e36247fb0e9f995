// Stands in for the consent dialog, Java class com.dordevel.consent.gdpr.ContestDialog: the answer and the EU flag come from DORDEVEL_CONSENT and DORDEVEL_EU_USER ("1" or "0", both "1" when unset).
using System;
using com.unity3d.player;
using UnityEngine;

namespace com.dordevel.consent.gdpr
{
    public class ContestDialog
    {
        public static bool isEuUser(object activity)
        {
            bool euUser = Environment.GetEnvironmentVariable("DORDEVEL_EU_USER") != "0";
            Debug.Log($"ContestDialog.isEuUser: {euUser}");
            return euUser;
        }

        /// <summary>The user answers "1" for consent or "0" for refusal.</summary>
        public static void showDialog(object activity, bool forceAsk, bool testMode, string url, string objectName, string methodName)
        {
            string answer = Environment.GetEnvironmentVariable("DORDEVEL_CONSENT") == "0" ? "0" : "1";
            Debug.Log($"ContestDialog.showDialog(forceAsk={forceAsk}, testMode={testMode}, url={url}, {objectName}.{methodName}): answer {answer}");
            UnityPlayer.UnitySendMessage(objectName, methodName, answer);
        }
    }
}
