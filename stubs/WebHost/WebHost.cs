// Stands in for IIS: serves one folder as the ASP.NET application at virtual path "/" on a loopback port.
// Usage: mono WebHost.exe <physicalDir> <port>   (WebHost.exe must also be in <physicalDir>/bin)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    // A request as plain data, copied into the ASP.NET application domain.
    [Serializable]
    public class RequestData
    {
        public string Verb, RawUrl, Path, Query, Version, LocalAddress, RemoteAddress;
        public int LocalPort, RemotePort;
        public string[][] Headers;
        public byte[] Body;
    }

    // Lives in the listener's domain; the ASP.NET domain sends the response through it.
    public class Connection : MarshalByRefObject
    {
        readonly HttpListenerContext ctx;
        readonly bool head;
        bool started;
        public Connection(HttpListenerContext ctx) { this.ctx = ctx; head = ctx.Request.HttpMethod == "HEAD"; }
        public override object InitializeLifetimeService() { return null; }

        RequestData data;
        public RequestData Read()
        {
            if (data != null) return data;
            var q = ctx.Request;
            var body = new MemoryStream();
            if (q.HasEntityBody) q.InputStream.CopyTo(body);
            var headers = new List<string[]>();
            foreach (string name in q.Headers.AllKeys)
                if (!name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase) && !name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    headers.Add(new[] { name, q.Headers[name] });
            if (q.HasEntityBody || body.Length > 0) headers.Add(new[] { "Content-Length", body.Length.ToString() }); // a chunked body arrives whole
            string raw = q.RawUrl;
            if (raw.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) raw = q.Url.PathAndQuery;
            int mark = raw.IndexOf('?');
            return data = new RequestData {
                Verb = q.HttpMethod, RawUrl = raw,
                Path = Uri.UnescapeDataString(mark < 0 ? raw : raw.Substring(0, mark)),
                Query = mark < 0 ? "" : raw.Substring(mark + 1),
                Version = "HTTP/" + q.ProtocolVersion,
                LocalAddress = q.LocalEndPoint.Address.ToString(), LocalPort = q.LocalEndPoint.Port,
                RemoteAddress = q.RemoteEndPoint.Address.ToString(), RemotePort = q.RemoteEndPoint.Port,
                Headers = headers.ToArray(), Body = body.ToArray()
            };
        }

        // Headers go out with the first call only; the final call without a Content-Length header sets it.
        public void Send(int status, string description, string[][] headers, byte[] data, bool final)
        {
            var r = ctx.Response;
            if (!started)
            {
                started = true;
                r.StatusCode = status;
                r.StatusDescription = description ?? "";
                bool length = false;
                foreach (var h in headers)
                {
                    string n = h[0], v = h[1];
                    if (n.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) { r.ContentLength64 = long.Parse(v); length = true; }
                    else if (n.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) r.ContentType = v;
                    else if (n.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) r.SendChunked = true;
                    else if (n.Equals("Connection", StringComparison.OrdinalIgnoreCase)) { if (v.Equals("close", StringComparison.OrdinalIgnoreCase)) r.KeepAlive = false; }
                    else if (n.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase) || n.Equals("Server", StringComparison.OrdinalIgnoreCase)) { }
                    else r.Headers.Add(n, v);
                }
                if (!length && final && !r.SendChunked) r.ContentLength64 = head ? 0 : data.Length;
                else if (!length && !r.SendChunked) r.SendChunked = true;
            }
            if (!head && data.Length > 0) r.OutputStream.Write(data, 0, data.Length);
        }

        public void End()
        {
            try { ctx.Response.Close(); } catch (Exception) { }
        }
    }

    // Lives in the ASP.NET application domain (its assembly is loaded from <physicalDir>/bin).
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public void Process(Connection conn)
        {
            var d = conn.Read();
            // Only these three names are tried, in this order, and only when the path ends in a
            // slash; IIS takes its default-document list from configuration, and its default list
            // also includes names such as Default.htm and index.htm.
            if (d.Path.EndsWith("/")) // default document, as IIS
                foreach (var name in new[] { "Default.aspx", "default.aspx", "index.html" })
                    if (File.Exists(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath + d.Path.TrimStart('/'), name))) { d.Path += name; break; }
            var req = new Request(d, conn);
            HttpRuntime.ProcessRequest(req);
            req.Done.WaitOne(TimeSpan.FromMinutes(10));
        }
    }

    public class Request : SimpleWorkerRequest
    {
        readonly RequestData d;
        readonly Connection conn;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string[]> responseHeaders = new List<string[]>();
        readonly MemoryStream output = new MemoryStream();
        int status = 200;
        string description = "OK";
        bool ended;
        EndOfSendNotification endCallback;
        object endData;
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public Request(RequestData d, Connection conn) : base(d.Path.TrimStart('/'), d.Query, null)
        {
            this.d = d;
            this.conn = conn;
            foreach (var h in d.Headers) headers[h[0]] = h[1];
        }

        public override string GetHttpVerbName() { return d.Verb; }
        public override string GetHttpVersion() { return d.Version; }
        public override string GetFilePath() { return d.Path; }
        /// <summary>
        /// Path info is always empty here because the whole path is taken as the file path, unlike
        /// IIS, where a path such as /page.aspx/extra gives "/extra" as path info.
        /// </summary>
        public override string GetPathInfo() { return ""; }
        public override string GetUriPath() { return d.Path; }
        public override string GetRawUrl() { return d.RawUrl; }
        public override string GetQueryString() { return d.Query; }
        public override byte[] GetQueryStringRawBytes() { return System.Text.Encoding.UTF8.GetBytes(d.Query); }
        public override string GetLocalAddress() { return d.LocalAddress; }
        public override int GetLocalPort() { return d.LocalPort; }
        public override string GetRemoteAddress() { return d.RemoteAddress; }
        public override int GetRemotePort() { return d.RemotePort; }
        public override string GetRemoteName() { return d.RemoteAddress; }
        public override string GetServerName() { return d.LocalAddress; }
        /// <summary>
        /// The scheme is always plain http and the request is never secure here, because the
        /// listener has only http prefixes; IIS can also serve HTTPS bindings, where IsSecure is
        /// true.
        /// </summary>
        public override string GetProtocol() { return "http"; }
        public override bool IsSecure() { return false; }
        public override string GetFilePathTranslated() { return MapPath(d.Path); }

        public override string MapPath(string path)
        {
            string app = HttpRuntime.AppDomainAppPath;
            string rest = (path ?? "").TrimStart('/', '~').Replace('/', System.IO.Path.DirectorySeparatorChar);
            return System.IO.Path.Combine(app, rest);
        }

        public override string GetKnownRequestHeader(int index)
        {
            string v;
            return headers.TryGetValue(GetKnownRequestHeaderName(index), out v) ? v : null;
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string v;
            return headers.TryGetValue(name, out v) ? v : null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (var h in d.Headers) if (GetKnownRequestHeaderIndex(h[0]) < 0) list.Add(h);
            return list.ToArray();
        }

        public override string GetServerVariable(string name)
        {
            // Only these five variables are known; any other name, such as REMOTE_ADDR or
            // SERVER_NAME, gives an empty string here, while IIS supplies values for those and
            // many more.
            switch (name)
            {
                case "SERVER_SOFTWARE": return "WebHost";
                case "HTTPS": return "off";
                case "GATEWAY_INTERFACE": return "CGI/1.1"; // Mono's HttpResponse then leaves chunking to HttpListener
                case "REQUEST_METHOD": return d.Verb;
                case "QUERY_STRING": return d.Query;
                default: return "";
            }
        }

        public override byte[] GetPreloadedEntityBody() { return d.Body.Length > 0 ? d.Body : null; }
        public override int GetPreloadedEntityBodyLength() { return d.Body.Length; }
        public override int GetTotalEntityBodyLength() { return d.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription) { status = statusCode; description = statusDescription; }
        public override void SendKnownResponseHeader(int index, string value) { responseHeaders.Add(new[] { GetKnownResponseHeaderName(index), value }); }
        public override void SendUnknownResponseHeader(string name, string value) { responseHeaders.Add(new[] { name, value }); }
        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename)) Copy(f, offset, length);
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var f = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read)) Copy(f, offset, length);
        }

        void Copy(Stream f, long offset, long length)
        {
            if (length < 0) length = f.Length - offset;
            f.Seek(offset, SeekOrigin.Begin);
            var buffer = new byte[65536];
            int n;
            while (length > 0 && (n = f.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0) { output.Write(buffer, 0, n); length -= n; }
        }

        public override void FlushResponse(bool finalFlush)
        {
            if (ended) return;
            var data = output.ToArray();
            output.SetLength(0);
            try { conn.Send(status, description, responseHeaders.ToArray(), data, finalFlush); } catch (Exception) { }
        }

        public override void SetEndOfSendNotification(EndOfSendNotification callback, object extraData) { endCallback = callback; endData = extraData; }

        public override void EndOfRequest()
        {
            if (ended) return;
            if (output.Length > 0) FlushResponse(true);
            ended = true;
            conn.End();
            if (endCallback != null) try { endCallback(this, endData); } catch (Exception) { }
            Done.Set();
        }

        public override bool IsClientConnected() { return !ended; }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2) { Console.Error.WriteLine("usage: WebHost.exe <physicalDir> <port>"); return 2; }
            string dir = System.IO.Path.GetFullPath(args[0]);
            int port = int.Parse(args[1]);
            if (!File.Exists(System.IO.Path.Combine(dir, "bin", "WebHost.exe")))
            { Console.Error.WriteLine("WebHost.exe must be copied to " + System.IO.Path.Combine(dir, "bin")); return 2; }
            physicalDir = dir;
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", dir);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            Console.Out.Flush();
            while (true)
            {
                var ctx = listener.GetContext();
                // One new thread per request: only then do Response.End and Server.Transfer end the page as under IIS.
                new Thread(() => Serve(ctx)) { IsBackground = true }.Start();
            }
        }

        static string physicalDir;
        static Host host;
        static readonly object gate = new object();

        static void Serve(HttpListenerContext ctx)
        {
            var conn = new Connection(ctx);
            var h = host;
            try
            {
                try { h.Process(conn); }
                catch (AppDomainUnloadedException)
                {
                    // ASP.NET unloads its domain when web.config or bin/ changes: start a new one and retry.
                    lock (gate) if (host == h) host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", physicalDir);
                    host.Process(conn);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { ctx.Response.StatusCode = 500; } catch (Exception) { }
                conn.End();
            }
        }
    }
}
