/*
 * Sends requests to a backend whose root comes from an environment variable, with a built-in
 * fallback. Signed calls carry a "param" header holding the current DateTime ticks and a "token"
 * header. The token is the lowercase hex SHA-1 of the salt, then those ticks, then the request's
 * JSON or bundle string. The public static methods build a URL under "api/" and pass it to one
 * helper. Most helpers block until the response arrives, while GetTokensRequest returns an unsent
 * UnityWebRequest.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

namespace IDCheckerInternalDordevel
{
	public class Request
	{
		private const string _salt = "API_SALT_PLACEHOLDER";
		/// <summary>
		/// Read once when the type initialises. Paths are appended directly, so the value needs a
		/// trailing "/" to give "root/api/validate".
		/// </summary>
		private static readonly string _backendRoot = Environment.GetEnvironmentVariable("DORDEVEL_BACKEND_URL") ?? "https://db.gameservice.example/";
		private static readonly string _internalBaseAPI = _backendRoot + "api/";
		private static readonly string _testDevicesURL = _backendRoot + "testdevices.txt";

		#region Internal API

		/// <summary>
		/// Sends the JSON as the form field "appData". It polls the request on the calling thread
		/// until it is done or reports an error, and returns an empty string on a network or HTTP
		/// error.
		/// </summary>
		static string _postValidate(string url, string json)
		{
			string response = "";

			// HEADER BUILD : PARAM ET TOKEN
			Int64 param = DateTime.Now.Ticks;

			SHA1 sha1 = SHA1.Create ();
			// The server side must rebuild the same string from the "param" header and body to
			// match the token, so the concatenation order matters.
			byte[] data = Encoding.UTF8.GetBytes (_salt + param.ToString () + json);
			byte[] hash = sha1.ComputeHash (data);
			StringBuilder sb = new StringBuilder ();

			// "x2" writes each byte as two lowercase hex digits, so the 20-byte hash becomes a
			// 40-character token.
			for (int i = 0; i < hash.Length; i++) {
				sb.Append (hash [i].ToString ("x2"));
			}
			string token = sb.ToString ();

			WWWForm form = new WWWForm ();
			form.AddField ("appData", json);

			// Setup du request
			using (UnityWebRequest unityWebRequest = UnityWebRequest.Post (url, form)) {
				unityWebRequest.SetRequestHeader ("param", param.ToString ());
				unityWebRequest.SetRequestHeader ("token", token);

				// Send du web request
				unityWebRequest.Send ();

				// On attend la réponse, si c'est un network error ou un http error on quitte
				while (!unityWebRequest.isNetworkError && !unityWebRequest.isHttpError && !unityWebRequest.isDone);

				if (!unityWebRequest.isNetworkError && !unityWebRequest.isHttpError) {
					response = unityWebRequest.downloadHandler.text;
				}
			}

			return response;
		}

		/// <summary>
		/// A plain GET with no param or token headers. Failures from GetResponse propagate to the
		/// caller.
		/// </summary>
		static string _get(string url)
		{
			var result = string.Empty;
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "GET";
			request.Accept = "application/json";

			using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
			{
				using (Stream stream = resp.GetResponseStream())
				{
					using (var sr = new StreamReader(stream))
					{
						result = sr.ReadToEnd();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Despite the name, this builds a GET request. It is signed with the bundle string but not
		/// sent, so the caller must send and dispose it.
		/// </summary>
		static UnityWebRequest _postGetdataRequest(string url, string bundle)
		{
			// HEADER BUILD : PARAM ET TOKEN
			Int64 param = DateTime.Now.Ticks;

			SHA1 sha1 = SHA1.Create ();
			byte[] data = Encoding.UTF8.GetBytes (_salt + param.ToString () + bundle);
			byte[] hash = sha1.ComputeHash (data);
			StringBuilder sb = new StringBuilder ();

			for (int i = 0; i < hash.Length; i++) {
				sb.Append (hash [i].ToString ("x2"));
			}
			string token = sb.ToString ();

			// Setup du request
			UnityWebRequest unityWebRequest = UnityWebRequest.Get (url);
			unityWebRequest.SetRequestHeader ("param", param.ToString ());
			unityWebRequest.SetRequestHeader ("token", token);

			return unityWebRequest;

		}

		/// <summary>
		/// A POST with no body. Only the headers carry the signed bundle, and the response text is
		/// logged before it is returned.
		/// </summary>
		static string _postGetdata(string url, string bundle)
		{
			// HEADER BUILD : PARAM ET TOKEN
			HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
			httpReq.Method = "POST";

			Int64 param = DateTime.Now.Ticks;

			SHA1 sha1 = SHA1.Create ();
			byte[] data = Encoding.UTF8.GetBytes (_salt + param.ToString () + bundle);
			byte[] hash = sha1.ComputeHash (data);
			StringBuilder sb = new StringBuilder ();

			for (int i = 0; i < hash.Length; i++) {
				sb.Append (hash [i].ToString ("x2"));
			}
			string token = sb.ToString ();

			httpReq.Headers.Add ("param", param.ToString ());
			httpReq.Headers.Add ("token", token);

			// SEND ET RECEPTION
			var httpResponse = (HttpWebResponse)httpReq.GetResponse ();
			var jsonResult = "";
			using (var reader = new StreamReader (httpResponse.GetResponseStream ())) {
				jsonResult = reader.ReadToEnd ();
			}

			Debug.Log(jsonResult);

			return jsonResult;

		}

		/// <summary>
		/// The response must parse as an int. Otherwise it throws with the raw response in the
		/// message, so the caller never sees the -1.
		/// </summary>
		static int _getCurrentVersion(string url, string bundle)
		{
			// HEADER BUILD : PARAM ET TOKEN
			HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
			httpReq.Method = "POST";

			Int64 param = DateTime.Now.Ticks;

			SHA1 sha1 = SHA1.Create ();
			byte[] data = Encoding.UTF8.GetBytes (_salt + param.ToString () + bundle);
			byte[] hash = sha1.ComputeHash (data);
			StringBuilder sb = new StringBuilder ();

			for (int i = 0; i < hash.Length; i++) {
				sb.Append (hash [i].ToString ("x2"));
			}
			string token = sb.ToString ();

			httpReq.Headers.Add ("param", param.ToString ());
			httpReq.Headers.Add ("token", token);

			// SEND ET RECEPTION
			var httpResponse = (HttpWebResponse)httpReq.GetResponse ();
			var jsonResult = "";
			using (var reader = new StreamReader (httpResponse.GetResponseStream ())) {
				jsonResult = reader.ReadToEnd ();
			}

			int version = -1;
			if (!int.TryParse (jsonResult, out version)) {
				throw new System.Exception ("Couldn't get version. Message : " + jsonResult);
			}

			return version;

		}

		#endregion

		#region Static Functions

		public static int GetCurrentBuildVersion(string bundle, string platform)
		{
			// For bundle "b" on platform "p", the path is "api/incrementVersion/b/p". The bundle
			// alone is signed.
			return _getCurrentVersion (_internalBaseAPI + "incrementVersion/" + bundle + "/" + platform, bundle);
		}

		public static TokenInformation GetTokens(string bundle)
		{
			// Blocks on the signed POST, then passes the response text to
			// TokenInformation.ParseJSON.
			return TokenInformation.ParseJSON (_postGetdata (_internalBaseAPI + "getApp/" + bundle, bundle));
		}

		public static UnityWebRequest GetTokensRequest(string bundle)
		{
			// Uses the same URL as GetTokens but leaves sending to the caller.
			return _postGetdataRequest (_internalBaseAPI + "getApp/" + bundle, bundle);
		}

		public static string Validate(string json)
		{
			return _postValidate (_internalBaseAPI + "validate", json);
		}

		public static string Get_TestDevices()
		{
			// Lies outside "api/" and is fetched without a signature.
			return _get(_testDevicesURL);
		}

		#endregion
	}
}
