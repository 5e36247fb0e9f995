using IDCheckerInternalDordevel;
using UnityEngine;

namespace Dordevel.IDChecker
{
    /// <summary>
    /// Gives every network and Amplitude its id from the tokens embedded in the app, the text
    /// asset Resources/DordevelTokens in the JSON the backend's getApp answers.
    /// </summary>
    public static class DordevelIDChecker
    {
        private static TokenInformation _tokens;

        /// <summary>
        /// Returns "" for a type the app has no token for.
        /// </summary>
        public static string GetTokenByType(TokenType type)
        {
            if (_tokens == null)
            {
                _tokens = TokenInformation.ParseJSON(Resources.Load<TextAsset>("DordevelTokens").text);
            }
            return _tokens.GetToken(type);
        }
    }
}
