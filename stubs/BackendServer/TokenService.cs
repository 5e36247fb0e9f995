// Stands in for the Dordevel backend token service: getApp, incrementVersion, validate and testdevices.txt, signed as IDCheckerInternalDordevel.Request signs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace BackendServer
{
    /// <summary>Serves the backend routes on 127.0.0.1 until disposed.</summary>
    public sealed class TokenService : IDisposable
    {
        // Same salt as Request._salt.
        private const string Salt = "API_SALT_PLACEHOLDER";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, JsonElement> apps;
        private readonly string testDevices;
        private readonly Dictionary<string, int> versions = new Dictionary<string, int>();
        private readonly Task loop;

        private TokenService(int port)
        {
            apps = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "apps.json")));
            testDevices = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "testdevices.txt"));
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            loop = Task.Run(Serve);
        }

        public static TokenService Start(int port) => new TokenService(port);

        public void Dispose()
        {
            listener.Close();
            loop.Wait();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                // The listener answers some requests itself (411 for a POST without length) and disposes them; that must not stop the loop.
                try
                {
                    using HttpListenerResponse response = context.Response;
                    (int status, string body) = Answer(context.Request);
                    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} -> {status}");
                    response.StatusCode = status;
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        private (int, string) Answer(HttpListenerRequest request)
        {
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Uri.UnescapeDataString(parts[i]);
            }
            bool post = request.HttpMethod == "POST";

            if (parts.Length == 1 && parts[0] == "testdevices.txt" && request.HttpMethod == "GET")
            {
                return (200, testDevices);
            }
            if (parts.Length == 3 && parts[0] == "api" && parts[1] == "getApp" && (post || request.HttpMethod == "GET"))
            {
                if (!Signed(request, parts[2]))
                {
                    return (403, "bad token");
                }
                return apps.TryGetValue(parts[2], out JsonElement tokens) ? (200, tokens.GetRawText()) : (404, "unknown bundle");
            }
            if (parts.Length == 4 && parts[0] == "api" && parts[1] == "incrementVersion" && post)
            {
                if (!Signed(request, parts[2]))
                {
                    return (403, "bad token");
                }
                string key = parts[2] + "/" + parts[3];
                versions[key] = versions.GetValueOrDefault(key) + 1;
                return (200, versions[key].ToString());
            }
            if (parts.Length == 2 && parts[0] == "api" && parts[1] == "validate" && post)
            {
                using StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8);
                string json = HttpUtility.ParseQueryString(reader.ReadToEnd())["appData"] ?? "";
                if (!Signed(request, json))
                {
                    return (403, "bad token");
                }
                try
                {
                    using (JsonDocument.Parse(json))
                    {
                        return (200, "ok");
                    }
                }
                catch (JsonException)
                {
                    return (400, "malformed json");
                }
            }
            return (404, "not found");
        }

        private static bool Signed(HttpListenerRequest request, string payload)
        {
            string param = request.Headers["param"];
            string token = request.Headers["token"];
            if (param == null || token == null)
            {
                return false;
            }
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Salt + param + payload));
            return token == Convert.ToHexStringLower(hash);
        }
    }
}
