// Stand-in for Web API's OWIN adapter (System.Web.Http.Owin.HttpMessageHandlerAdapter): turns a listener
// request into an HttpRequestMessage, runs it through the Web API handler and writes the answer back.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace System.Web.Http.Owin
{
    public class HttpMessageHandlerAdapter
    {
        private static readonly string[] SetByListener = { "Content-Length", "Content-Type", "Transfer-Encoding", "Keep-Alive" };
        private readonly HttpMessageInvoker invoker;

        internal HttpMessageHandlerAdapter(HttpMessageHandler handler)
        {
            invoker = new HttpMessageInvoker(handler);
        }

        internal async Task ProcessAsync(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                if (context.Request.HasEntityBody)
                {
                    request.Content = new StreamContent(context.Request.InputStream);
                }
                foreach (string name in context.Request.Headers)
                {
                    var values = context.Request.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(name, values);
                    }
                }

                using (var answer = await invoker.SendAsync(request, CancellationToken.None))
                {
                    response.StatusCode = (int)answer.StatusCode;
                    if (answer.ReasonPhrase != null) response.StatusDescription = answer.ReasonPhrase;
                    var headers = answer.Content == null ? answer.Headers : answer.Headers.Concat(answer.Content.Headers);
                    foreach (var header in headers.Where(h => !SetByListener.Contains(h.Key, StringComparer.OrdinalIgnoreCase)))
                    {
                        foreach (var value in header.Value) response.Headers.Add(header.Key, value);
                    }
                    var body = answer.Content == null ? new byte[0] : await answer.Content.ReadAsByteArrayAsync();
                    if (answer.Content?.Headers.ContentType != null) response.ContentType = answer.Content.Headers.ContentType.ToString();
                    response.ContentLength64 = body.Length;
                    await response.OutputStream.WriteAsync(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            finally
            {
                response.Close();
            }
        }
    }
}
