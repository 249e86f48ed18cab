// Stand-in for the AI chat service that the chat window of 062 (CYRINO.Easymap.Chat) shows in its browser control
// (setting ChatWindowUrl = BaseUrl). The real service can't be had; this one listens on 127.0.0.1 only and serves
// - "/": a plain chat page that talks to the program through the host object "easymap" (GetInfoJson for the token,
//   getHistoryId/setHistoryId for the conversation kept with the document) and to the calls below;
// - POST "api/chat" {"historyId":..., "message":...} with "Authorization: Bearer <token>": keeps the message in the
//   conversation and answers plainly that no assistant is behind it ({"historyId":..., "answer":...});
// - GET "api/history/{id}" with the same header: the conversation as [{"role":..., "text":...}].
// There is no language model here: the answer only repeats what was asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ChatService
{
    public sealed class LocalChatService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly Dictionary<string, List<KeyValuePair<string, string>>> _histories = new Dictionary<string, List<KeyValuePair<string, string>>>();
        private readonly object _lock = new object();

        /// <summary>"http://127.0.0.1:PORT/": the value for the setting ChatWindowUrl.</summary>
        public string BaseUrl { get; }

        public LocalChatService(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The messages of a conversation as (role, text), oldest first; empty for an unknown id.</summary>
        public IList<KeyValuePair<string, string>> GetHistory(string historyId)
        {
            lock (_lock)
            {
                List<KeyValuePair<string, string>> list;
                return _histories.TryGetValue(historyId ?? "", out list) ? list.ToList() : new List<KeyValuePair<string, string>>();
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Write(context, 500, "text/plain", ex.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.Trim('/');
            if (path.Length == 0 || path.Equals("index.html", StringComparison.OrdinalIgnoreCase))
            {
                Write(context, 200, "text/html; charset=utf-8", Page);
                return;
            }

            string auth = request.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Bearer ") || auth.Substring(7).Trim().Length == 0)
            {
                Write(context, 401, "text/plain", "No token");
                return;
            }

            if (path.Equals("api/chat", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                    body = reader.ReadToEnd();
                var message = JObject.Parse(body);
                string historyId = (string)message["historyId"];
                string text = (string)message["message"] ?? "";
                string answer = "No assistant is connected to this local chat service. Your question was: " + text;
                lock (_lock)
                {
                    List<KeyValuePair<string, string>> history;
                    if (string.IsNullOrEmpty(historyId) || !_histories.TryGetValue(historyId, out history))
                    {
                        historyId = Guid.NewGuid().ToString("N");
                        history = new List<KeyValuePair<string, string>>();
                        _histories[historyId] = history;
                    }
                    history.Add(new KeyValuePair<string, string>("user", text));
                    history.Add(new KeyValuePair<string, string>("assistant", answer));
                }
                Write(context, 200, "application/json; charset=utf-8", new JObject { ["historyId"] = historyId, ["answer"] = answer }.ToString(Formatting.None));
                return;
            }
            if (path.StartsWith("api/history/", StringComparison.OrdinalIgnoreCase))
            {
                var history = GetHistory(path.Substring("api/history/".Length));
                var list = new JArray(history.Select(h => new JObject { ["role"] = h.Key, ["text"] = h.Value }));
                Write(context, 200, "application/json; charset=utf-8", list.ToString(Formatting.None));
                return;
            }
            Write(context, 404, "text/plain", "Unknown call " + path);
        }

        private static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(text ?? "");
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }

        private const string Page = @"<!DOCTYPE html>
<html><head><meta charset=""utf-8""><title>Chat</title></head>
<body>
<div id=""log""></div>
<form id=""f""><input id=""q"" autocomplete=""off""><button>Send</button></form>
<script>
var host = window.chrome && chrome.webview && chrome.webview.hostObjects ? chrome.webview.hostObjects.easymap : null;
var token = null, historyId = null;
function add(role, text) { var p = document.createElement('p'); p.textContent = role + ': ' + text; document.getElementById('log').appendChild(p); }
async function start() {
  if (!host) { add('info', 'Not running inside the program.'); return; }
  var info = JSON.parse(await host.GetInfoJson());
  token = info.Token;
  document.body.style.background = info.Backcolor; document.body.style.color = info.Forecolor;
  historyId = await host.getHistoryId();
  if (historyId) {
    var r = await fetch('api/history/' + historyId, { headers: { Authorization: 'Bearer ' + token } });
    (await r.json()).forEach(function (m) { add(m.role, m.text); });
  }
}
document.getElementById('f').onsubmit = async function (e) {
  e.preventDefault();
  var q = document.getElementById('q'); var text = q.value; q.value = '';
  add('user', text);
  var r = await fetch('api/chat', { method: 'POST', headers: { 'Content-Type': 'application/json', Authorization: 'Bearer ' + token },
    body: JSON.stringify({ historyId: historyId, message: text }) });
  var a = await r.json();
  if (a.historyId !== historyId) { historyId = a.historyId; if (host) await host.setHistoryId(historyId); }
  add('assistant', a.answer);
};
start();
</script>
</body></html>";
    }
}
