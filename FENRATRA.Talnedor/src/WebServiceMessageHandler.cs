/*
 * Answers every HTTP request to the web service itself, without passing it on to Web API, by
 * handing the query string to the project's callback script function.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace FENRATRA.Talnedor
{
    public class WebServiceMessageHandler : DelegatingHandler
    {
        private WebService m_Parent;

        public WebServiceMessageHandler(WebService _parent)
        {
            m_Parent = _parent;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder query = new StringBuilder();
            foreach (var item in request.GetQueryNameValuePairs())
            {
                // For ?a=1&b=2 the text becomes "a:1,b:2" once the trailing comma is dropped
                // below.
                query.Append(item.Key + ":" + item.Value + ",");
            }

            if (query.Length > 1)
            {
                query.Remove(query.Length - 1, 1);
            }

            m_Parent.Sym3Project.CallSimulationScriptFunction(m_Parent.CallbackFunctionName, null, query.ToString());

            // The reply is always status 200 with the joined query plus "SUCCESS", for example
            // "a:1,b:2SUCCESS", returned as an already completed task.
            query.Append( "SUCCESS" );
            HttpResponseMessage msg = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(query.ToString())
            };

            TaskCompletionSource<HttpResponseMessage> tcs = new TaskCompletionSource<HttpResponseMessage>();
            tcs.SetResult(msg);

            return tcs.Task;
        }
    }    
}
