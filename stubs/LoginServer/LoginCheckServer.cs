// Stand-in for the login-check server the game posts its sign-in token to (check_login.php).
// It listens on 127.0.0.1 only, on a free port, and asks the sign-in service it is given which
// account a token belongs to: a known token gets JSON {id, name, avatar}, anything else an HTTP
// error.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace LoginServer
{
    public sealed class LoginCheckServer : IDisposable
    {
        public const string PathName = "/shz/check_login.php";

        readonly HttpListener listener = new HttpListener();
        readonly Func<string, string> accountForToken;
        readonly Thread thread;

        public string Url { get; private set; }

        public LoginCheckServer(Func<string, string> accountForToken)
        {
            this.accountForToken = accountForToken;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Url = "http://127.0.0.1:" + port + PathName;
            thread = new Thread(Serve) { IsBackground = true, Name = "login-check" };
            thread.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(ctx);
                }
                catch (Exception)
                {
                    ctx.Response.Abort();
                }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            int status = 200;
            string body;
            string token = null;
            if (ctx.Request.HttpMethod != "POST" || ctx.Request.Url.AbsolutePath != PathName)
            {
                status = 404;
                body = "{\"error\":\"not found\"}";
            }
            else
            {
                string form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                foreach (string pair in form.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == "token") token = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
                string account = string.IsNullOrEmpty(token) ? null : accountForToken(token);
                if (account == null)
                {
                    status = 403;
                    body = "{\"error\":\"invalid token\"}";
                }
                else
                {
                    body = JsonSerializer.Serialize(new { id = account, name = account, avatar = "" });
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
