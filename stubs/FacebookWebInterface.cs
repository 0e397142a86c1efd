// Stand-in for the game's Facebook web interface, the server that
// FacebookAuthorizerController.urlWebInterface points at, listening on 127.0.0.1. Its root starts a
// sign-in and answers {"authorize": url, "get": url}; opening the authorize page confirms that
// sign-in; the get URL answers {"access_token": ...} once it is confirmed, {"error": ...} while
// error is set, and {} before that.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class FacebookWebInterface : IDisposable {
    public readonly string url;

    /// <summary>
    /// Set, the get URL answers this error.
    /// </summary>
    public volatile string error;

    /// <summary>
    /// False, the person opens the authorize page and leaves it without confirming.
    /// </summary>
    public volatile bool confirmOnOpen = true;

    private readonly HttpListener _listener = new HttpListener();
    // Each sign-in's token, null until it is confirmed.
    private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();

    public FacebookWebInterface() {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        _listener.Prefixes.Add(url);
        _listener.Start();
        Task.Run(_Serve);
    }

    private async Task _Serve() {
        while (true) {
            HttpListenerContext context;
            try {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) {
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(_Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["signin"] ?? ""));
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private string _Answer(string path, string signIn) {
        lock (_tokens) {
            if (path == "/authorize" && _tokens.ContainsKey(signIn)) {
                if (!confirmOnOpen) {
                    return "<html><body>Allow the game to post for you?</body></html>";
                }
                _tokens[signIn] = Guid.NewGuid().ToString("N");
                return "<html><body>Signed in. Go back to the game.</body></html>";
            }
            if (path == "/get" && _tokens.ContainsKey(signIn)) {
                Dictionary<string, string> answer = new Dictionary<string, string>();
                if (error != null) {
                    answer["error"] = error;
                }
                else if (_tokens[signIn] != null) {
                    answer["access_token"] = _tokens[signIn];
                }
                return JsonSerializer.Serialize(answer);
            }
            string id = (_tokens.Count + 1).ToString();
            _tokens[id] = null;
            Dictionary<string, string> urls = new Dictionary<string, string>();
            urls["authorize"] = url + "authorize?signin=" + id;
            urls["get"] = url + "get?signin=" + id;
            return JsonSerializer.Serialize(urls);
        }
    }

    public void Dispose() {
        _listener.Close();
    }
}
