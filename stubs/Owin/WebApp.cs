// Stand-in for the OWIN self-host start (Microsoft.Owin.Hosting.WebApp and StartOptions): builds the
// application and starts an HttpListener server on the given URLs; disposing the result stops it.
using System;
using System.Collections.Generic;
using System.Web.Http.Owin;
using Microsoft.Owin.Host.HttpListener;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public class StartOptions
    {
        public StartOptions() { }

        public StartOptions(string url)
        {
            Urls.Add(url);
        }

        public IList<string> Urls { get; } = new List<string>();
    }

    public static class WebApp
    {
        public static IDisposable Start(StartOptions options, Action<IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            startup(builder);
            if (builder.Application == null) throw new InvalidOperationException("The start-up added no Web API application.");
            var server = new OwinHttpListener(options.Urls, builder.Application);
            try
            {
                server.Start();
            }
            catch
            {
                server.Dispose();
                throw;
            }
            return server;
        }

        private class AppBuilder : IAppBuilder
        {
            public HttpMessageHandlerAdapter Application { get; private set; }

            public IAppBuilder Use(object middleware, params object[] args)
            {
                Application = (HttpMessageHandlerAdapter)middleware;
                return this;
            }
        }
    }
}
