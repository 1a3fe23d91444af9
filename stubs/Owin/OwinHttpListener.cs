// Stand-in for the OWIN HttpListener server (Microsoft.Owin.Host.HttpListener.OwinHttpListener): listens on
// the start URLs and hands each request to the application, one task per request.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http.Owin;

namespace Microsoft.Owin.Host.HttpListener
{
    public sealed class OwinHttpListener : IDisposable
    {
        private readonly System.Net.HttpListener listener = new System.Net.HttpListener();
        private readonly HttpMessageHandlerAdapter application;

        internal OwinHttpListener(IEnumerable<string> urls, HttpMessageHandlerAdapter application)
        {
            this.application = application;
            foreach (var url in urls)
            {
                foreach (var prefix in Prefixes(url)) listener.Prefixes.Add(prefix);
            }
        }

        /// <summary>
        /// A listener prefix for a start URL. The wildcard hosts "*" and "+" are served on this machine's
        /// loopback names only (127.0.0.1 and localhost), so the stand-in never listens on other networks.
        /// </summary>
        private static IEnumerable<string> Prefixes(string url)
        {
            if (!url.EndsWith("/")) url += "/";
            var start = url.IndexOf("://", StringComparison.Ordinal) + 3;
            var end = url.IndexOfAny(new[] { ':', '/' }, start);
            var host = url.Substring(start, end - start);
            if (host != "*" && host != "+") return new[] { url };
            return new[] { url.Substring(0, start) + "127.0.0.1" + url.Substring(end), url.Substring(0, start) + "localhost" + url.Substring(end) };
        }

        internal void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                var _ = Task.Run(() => application.ProcessAsync(context));
            }
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
