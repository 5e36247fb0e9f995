/*
 * Keeps one persistent instance that opens an Android consent dialog on start and, once it closes,
 * loads the next scene in build order. The Java side gets this object's name and a method name so
 * it can send the result back as a message. A message of "1" allows personalized ads, and the
 * choice is stored in PlayerPrefs. The static helpers go through the stored instance, so they need
 * Start to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PolicyChecker : MonoBehaviour
{
	[SerializeField]
	private bool testMode;

	public static bool CanShowPersonalizedAds = true;

	private static PolicyChecker instance;

	private Action<bool> onClose;

	private AndroidJavaClass contestDialogClass;

	private string GetPolicyUrl()
	{
		string identifier = Application.identifier.ToLower();
		if (identifier.StartsWith("com.selrarel"))
		{
			return "https://policy-one.example/privacy";
		}
		if (identifier.StartsWith("com.cytetix"))
		{
			return "https://policy-two.example/privacy";
		}
		return "https://policy-three.example/privacy";
	}

	private void Start()
	{
		// A later copy removes only this component, not its GameObject, and the first instance
		// stays.
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		CanShowPersonalizedAds = true;
		instance = this;
		DontDestroyOnLoad(gameObject);
		contestDialogClass = new AndroidJavaClass("com.dordevel.consent.gdpr.ContestDialog");
		ShowDialog(forceAsk: false, delegate(bool res)
		{
			Debug.Log("On policy close: " + res);
			LoadNextScene();
		});
	}

	public static bool IsEuUser()
	{
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		return instance.contestDialogClass.CallStatic<bool>("isEuUser", activity);
	}

	public static void ShowDialog(bool forceAsk, Action<bool> onClose)
	{
		// Only one pending callback is kept, and a new call replaces the earlier one.
		instance.onClose = onClose;
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		instance.contestDialogClass.CallStatic("showDialog", new object[]
		{
			activity,
			forceAsk,
			instance.testMode,
			instance.GetPolicyUrl(),
			instance.gameObject.name,
			"OnPolicyCheckerClosed"
		});
	}

	public void OnPolicyCheckerClosed(string message)
	{
		Debug.Log("OnClosed: " + message);
		// With no callback set, the message is only logged and nothing is stored.
		if (onClose != null)
		{
			// Any message other than "1" turns personalized ads off.
			CanShowPersonalizedAds = message == "1";
			PlayerPrefs.SetInt("CanShowPersonalizedAds", CanShowPersonalizedAds ? 1 : 0);
			onClose(CanShowPersonalizedAds);
		}
	}

	private void LoadNextScene()
	{
		int buildIndex = SceneManager.GetActiveScene().buildIndex;
		// On the last scene in build settings, nothing is loaded.
		if (buildIndex + 1 < SceneManager.sceneCountInBuildSettings)
		{
			SceneManager.LoadScene(buildIndex + 1);
		}
	}
}
