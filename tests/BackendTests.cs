/*
 * Starts the TokenService backend on a free loopback port and calls it through Request, whose base
 * address comes from an environment variable set before first use. The tests cover signed calls
 * and their answers, errors reaching callers as status codes, exceptions or empty results, the
 * embedded token for each network, and how TokenInformation parses token JSON.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BackendServer;
using Dordevel.IDChecker;
using IDCheckerInternalDordevel;
using UnityEngine.Networking;
using Xunit;

public class BackendTests : EngineTest
{
    private const string Bundle = "com.dordevel.airplane";
    private static readonly int Port;

    // Request reads the address once, so it is set before its first use.
    static BackendTests()
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped right away so
        // TokenService can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("DORDEVEL_BACKEND_URL", $"http://127.0.0.1:{Port}/");
    }

    private static UnityWebRequest Send(UnityWebRequest request)
    {
        request.SendWebRequest();
        // Spins for at most 10 s and returns the request even if it has not finished by then.
        SpinWait.SpinUntil(() => request.isDone, 10000);
        return request;
    }

    [Fact]
    public void BackendCallsAreSignedAndAnswered()
    {
        using (TokenService.Start(Port))
        {
            // The service answers with a build version that rises on each call: 1, then 2.
            Assert.Equal(1, Request.GetCurrentBuildVersion(Bundle, "android"));
            Assert.Equal(2, Request.GetCurrentBuildVersion(Bundle, "android"));
            Assert.Equal("test-admob-banner", Request.GetTokens(Bundle).GetToken(TokenType.AdMob_Banner));
            using (UnityWebRequest request = Send(Request.GetTokensRequest(Bundle)))
            {
                Assert.Equal("test-amplitude-key", TokenInformation.ParseJSON(request.downloadHandler.text).GetToken(TokenType.Amplitude));
            }
            Assert.Equal("ok", Request.Validate("{\"bundle\":\"" + Bundle + "\"}"));
            Assert.StartsWith("test-device-1", Request.Get_TestDevices());
        }
    }

    [Fact]
    public void BackendErrorsReachTheCaller()
    {
        using (TokenService.Start(Port))
        {
            using (UnityWebRequest request = Request.GetTokensRequest(Bundle))
            {
                // With the param header replaced by 0, the backend refuses the call with 403.
                request.SetRequestHeader("param", "0");
                Assert.Equal(403, Send(request).responseCode);
            }
            Assert.Equal("", Request.Validate("{"));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)Assert.Throws<WebException>(() => Request.GetTokens("com.unknown")).Response).StatusCode);
            // The path leads to getApp, whose answer is no number.
            Exception error = Assert.Throws<Exception>(() => Request.GetCurrentBuildVersion(Bundle, "../../getApp/" + Bundle));
            Assert.StartsWith("Couldn't get version. Message : {", error.Message);
        }
    }

    [Fact]
    public void EveryNetworkGetsItsEmbeddedToken()
    {
        // Each token type must have an embedded token of the form "test-" plus its lower-cased
        // name with underscores turned into hyphens. For example, AdMob_Banner gives
        // "test-admob-banner".
        foreach (TokenType type in Enum.GetValues<TokenType>())
        {
            Assert.StartsWith("test-" + type.ToString().ToLower().Replace('_', '-'), DordevelIDChecker.GetTokenByType(type));
        }
    }

    [Fact]
    public void MissingTokenTypeGivesEmpty()
    {
        // A non-string value and an absent type both give an empty string, an unknown key is
        // ignored, and a top-level array parses to null.
        TokenInformation tokens = TokenInformation.ParseJSON("{\"Amplitude\":\"key\",\"AdMob_Banner\":5,\"Other\":\"x\"}");
        Assert.Equal("key", tokens.GetToken(TokenType.Amplitude));
        Assert.Equal("", tokens.GetToken(TokenType.AdMob_Banner));
        Assert.Equal("", tokens.GetToken(TokenType.Vungle_rewarded));
        Assert.Null(TokenInformation.ParseJSON("[]"));
    }
}
