using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace ElveZa
{
    /// <summary>
    /// Serves the ASMX web services of a folder over HTTP without IIS: an ASP.NET application domain
    /// is made for the folder, and in it an HttpListener per prefix hands each request to the ASP.NET
    /// runtime. This assembly must be in the folder's bin, where the ASP.NET domain loads it from.
    /// </summary>
    public class HttpListenerController
    {
        private string[] _prefixes;
        private string _virtualDirectory;
        private string _physicalDirectory;
        private HttpListenerHost _host;

        public HttpListenerController(string[] prefixes, string virtualDirectory, string physicalDirectory)
        {
            _prefixes = prefixes;
            _virtualDirectory = virtualDirectory;
            _physicalDirectory = physicalDirectory;
        }

        /// <summary>
        /// Starts listening on every prefix and returns; the requests are served on pool threads.
        /// </summary>
        public void Start()
        {
            _host = (HttpListenerHost)ApplicationHost.CreateApplicationHost(typeof(HttpListenerHost), _virtualDirectory, _physicalDirectory);
            _host.Start(_prefixes);
        }
    }

    /// <summary>
    /// The listening side of HttpListenerController, living in the ASP.NET domain.
    /// </summary>
    public class HttpListenerHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // The host lives as long as the server.
            return null;
        }

        /// <summary>
        /// Opens one listener per prefix; a prefix that can't be listened on is logged and the
        /// others still serve.
        /// </summary>
        public void Start(string[] prefixes)
        {
            foreach (string prefix in prefixes)
            {
                try
                {
                    HttpListener listener = new HttpListener();
                    listener.Prefixes.Add(prefix);
                    listener.Start();
                    listener.BeginGetContext(OnContext, listener);
                }
                catch (Exception ex)
                {
                    LCCLogging.LogMessage("Cannot serve on " + prefix, "HttpListenerController");
                    LCCLogging.LogException(ex, "HttpListenerController");
                }
            }
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context = listener.EndGetContext(result);
            listener.BeginGetContext(OnContext, listener);
            try
            {
                HttpRuntime.ProcessRequest(new HttpListenerWorkerRequest(context));
            }
            catch (Exception ex)
            {
                LCCLogging.LogException(ex, "HttpListenerController");
                context.Response.Abort();
            }
        }
    }

    /// <summary>
    /// One HttpListener request as the ASP.NET runtime reads it, and its response written back.
    /// </summary>
    public class HttpListenerWorkerRequest : SimpleWorkerRequest
    {
        private HttpListenerContext _context;
        private byte[] _body;

        public HttpListenerWorkerRequest(HttpListenerContext context)
            : base(PageOf(context), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            _context = context;
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            _body = body.ToArray();
        }

        /// <summary>
        /// The path of the request below the application's virtual directory, e.g. System.asmx.
        /// </summary>
        private static string PageOf(HttpListenerContext context)
        {
            return context.Request.Url.AbsolutePath.Substring(HttpRuntime.AppDomainAppVirtualPath.Length).TrimStart('/');
        }

        public override string GetHttpVerbName() { return _context.Request.HttpMethod; }
        public override string GetLocalAddress() { return _context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return _context.Request.LocalEndPoint.Port; }
        public override string GetRemoteAddress() { return _context.Request.RemoteEndPoint.Address.ToString(); }
        public override byte[] GetPreloadedEntityBody() { return _body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            return _context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return _context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> headers = new List<string[]>();
            foreach (string name in _context.Request.Headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new string[] { name, _context.Request.Headers[name] });
            }
            return headers.ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _context.Response.StatusCode = statusCode;
            _context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Length")
                _context.Response.ContentLength64 = long.Parse(value);
            else
                _context.Response.AddHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            _context.Response.OutputStream.Write(data, 0, length);
        }

        public override void FlushResponse(bool finalFlush)
        {
            _context.Response.OutputStream.Flush();
        }

        public override void EndOfRequest()
        {
            _context.Response.Close();
        }
    }
}
