// Stand-in for the company's game server (config, web-view ad, patcher, purchase verification): answers on 127.0.0.1 from data/*.json by path.
// It also stands in for Facebook's picture endpoint: the signed-in user's photo is a blank picture.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameServer
{
    public class GameServerStandIn : IDisposable
    {
        // 1x1 white PNG served for every /images/... request and as every Facebook user's photo.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=");

        readonly HttpListener listener_;
        readonly string dataDir_;

        public string BaseAddress { get; }
        public string[] Hosts { get; } = { "game-config.example", "adserver.example", "ads.example", "game-server.example" };
        /// <summary>Facebook's Graph API host, mapped to BaseAddress + GraphHost + "/": only its /{id}/picture answers.</summary>
        public const string GraphHost = "graph.facebook.com";

        GameServerStandIn(HttpListener listener, string baseAddress, string dataDir)
        {
            listener_ = listener;
            BaseAddress = baseAddress;
            dataDir_ = dataDir;
        }

        public static GameServerStandIn Start(string dataDir = null)
        {
            dataDir ??= Path.Combine(AppContext.BaseDirectory, "data");
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string prefix = "http://127.0.0.1:" + port + "/";
                var listener = new HttpListener();
                listener.Prefixes.Add(prefix);
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    listener.Close();
                    continue;
                }
                var server = new GameServerStandIn(listener, prefix, dataDir);
                Task.Run(server.Loop);
                return server;
            }
        }

        async Task Loop()
        {
            while (listener_.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener_.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.AbsolutePath;
            int status = 200;
            try
            {
                request.InputStream.CopyTo(Stream.Null); // form fields are accepted but not needed
                byte[] body = null;
                string type = "application/json";
                if (request.HttpMethod != "GET" && request.HttpMethod != "POST")
                {
                    status = 405;
                }
                else if (path.StartsWith("/images/", StringComparison.Ordinal) || Regex.IsMatch(path, "^/" + Regex.Escape(GraphHost) + "/[^/]+/picture$"))
                {
                    body = BlankPng;
                    type = "image/png";
                }
                else
                {
                    string name = path.Trim('/');
                    string file = Path.Combine(dataDir_, name + ".json");
                    if (name.Length > 0 && IsPlainName(name) && File.Exists(file))
                        body = File.ReadAllBytes(file);
                    else
                        status = 404;
                }
                response.StatusCode = status;
                if (body != null)
                {
                    response.ContentType = type;
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (Exception e)
            {
                status = 500;
                Console.WriteLine("[GameServer] " + e.Message);
                try { response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
            Console.WriteLine("[GameServer] " + request.HttpMethod + " " + path + " -> " + status);
        }

        static bool IsPlainName(string name)
        {
            foreach (char c in name)
                if (!char.IsAsciiLetterOrDigit(c) && c != '_' && c != '-')
                    return false;
            return true;
        }

        public void Dispose()
        {
            try { listener_.Stop(); } catch (Exception) { }
            listener_.Close();
        }
    }
}
