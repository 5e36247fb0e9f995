using System;
using System.Collections.Generic;
using Dordevel.Ads;
using Dordevel.IDChecker;

namespace IDCheckerInternalDordevel
{
	/// <summary>
	/// The tokens of one app, read from a JSON object whose keys are the TokenType names, e.g.
	/// {"Amplitude":"...","AdMob_Banner":"..."}.
	/// </summary>
	public class TokenInformation
	{
		private readonly Dictionary<TokenType, string> _tokens = new Dictionary<TokenType, string> ();

		/// <summary>
		/// Returns null when the text is not a JSON object. Unknown keys and values that are not
		/// strings are left out.
		/// </summary>
		public static TokenInformation ParseJSON(string json)
		{
			Dictionary<string, object> values = Json.Deserialize (json) as Dictionary<string, object>;
			if (values == null)
			{
				return null;
			}

			TokenInformation information = new TokenInformation ();
			foreach (KeyValuePair<string, object> pair in values)
			{
				if (Enum.TryParse (pair.Key, out TokenType type) && pair.Value is string token)
				{
					information._tokens [type] = token;
				}
			}
			return information;
		}

		/// <summary>
		/// Returns "" for a type without a token.
		/// </summary>
		public string GetToken(TokenType type)
		{
			string token;
			return _tokens.TryGetValue (type, out token) ? token : "";
		}
	}
}
