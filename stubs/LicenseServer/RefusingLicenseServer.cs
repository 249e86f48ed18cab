// Stand-in for the licence server the licence client (033 LicensingClient) talks to. The real server can't be had; this one
// listens on 127.0.0.1 only and answers every request with 403 Forbidden, so no licence, quota or seat is ever granted.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public sealed class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        /// <summary>Base URL to put into the client's ServerUrl setting, e.g. "http://127.0.0.1:PORT/".</summary>
        public string BaseUrl { get; }

        public int RequestCount { get; private set; }

        public RefusingLicenseServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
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
                RequestCount++;
                using (var reader = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8))
                    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                byte[] body = Encoding.UTF8.GetBytes("{\"error\":\"license refused\"}");
                context.Response.StatusCode = 403;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
