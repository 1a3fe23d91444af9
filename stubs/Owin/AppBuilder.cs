// Stand-in for OWIN's application builder (Owin.IAppBuilder) and Web API's UseWebApi extension: the
// application is the Web API pipeline that the host hands each request to.
using System.Web.Http;
using System.Web.Http.Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Adds a middleware; this host runs Web API's message handler adapter only.</summary>
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpMessageHandlerAdapter(new HttpServer(configuration)));
        }
    }
}
