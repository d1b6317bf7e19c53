// Stand-in: the HTTP host shared by the stand-ins of the test-run services (an HttpListener on
// 127.0.0.1 at a port that the caller chooses, answering JSON).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TestStudioServices
{
    /// <summary>
    /// Listens on loopback and hands each request to <see cref="Handle"/>; an unhandled request
    /// answers 404, an exception 500.
    /// </summary>
    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected StandInServer(int port)
        {
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            _listener.Prefixes.Add(BaseUri.ToString());
        }

        public Uri BaseUri { get; private set; }

        /// <summary>
        /// A port on loopback that no one listens on now.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public StandInServer Start()
        {
            _listener.Start();
            Task.Run(Listen);
            return this;
        }

        public bool IsListening
        {
            get { return _listener.IsListening; }
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            var segments = path.Length == 0 ? new string[0] : path.Split('/');
            try
            {
                if (!Handle(context, context.Request.HttpMethod, segments))
                {
                    Answer(context, HttpStatusCode.NotFound);
                }
            }
            catch (Exception e)
            {
                Answer(context, HttpStatusCode.InternalServerError, new { Message = e.Message });
            }
        }

        /// <summary>
        /// Answers one request; false when no route matches.
        /// </summary>
        protected abstract bool Handle(HttpListenerContext context, string method, string[] segments);

        protected static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected static T ReadJson<T>(HttpListenerContext context)
        {
            return JsonConvert.DeserializeObject<T>(ReadBody(context));
        }

        /// <summary>
        /// Answers a status code, with the body written as JSON when there is one.
        /// </summary>
        protected static void Answer(HttpListenerContext context, HttpStatusCode status, object body = null)
        {
            // A request body left unread would be taken for the next request on the connection.
            context.Request.InputStream.CopyTo(Stream.Null);
            context.Response.StatusCode = (int)status;
            if (body != null)
            {
                WriteBody(context, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)));
            }
            else
            {
                context.Response.ContentLength64 = 0;
            }
            context.Response.Close();
        }

        protected static void WriteBody(HttpListenerContext context, string contentType, byte[] body)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
