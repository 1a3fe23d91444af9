/*
 * One instance serves each websocket session on a topic's path. websocket-sharp calls its
 * overrides, and each one first runs the base behaviour and then forwards the event, with the
 * topic and this session's ID, to the delegate that Server assigned.
 */
using WebSocketSharp;
using WebSocketSharp.Server;

namespace FENRATRA.Talnedor.Network.WebSocket.Services
{
    internal class GenericService : WebSocketBehavior
    {
        public delegate void OnCloseDelegate(string topic, string sessionId, CloseEventArgs eventArgs);
        public delegate void OnErrorDelegate(string topic, string sessionId, ErrorEventArgs eventArgs);
        public delegate void OnMessageDelegate(string topic, string sessionId, MessageEventArgs eventArgs);
        public delegate void OnOpenDelegate(string topic, string sessionId);

        public OnMessageDelegate OnMessageEvent { get; set; }
        public OnErrorDelegate OnErrorEvent { get; set; }
        public OnOpenDelegate OnOpenEvent { get; set; }
        public OnCloseDelegate OnCloseEvent { get; set; }
        /// <summary>
        /// Set for each session by the Server's initializer; it is the lower-cased topic that the
        /// server uses as its callback key.
        /// </summary>
        public string Topic { get; set; }

        public GenericService()
        {

        }

        protected override void OnClose(CloseEventArgs e)
        {
            base.OnClose(e);
            // ID is websocket-sharp's session id, the same value that SendMessageTo expects as
            // clientId.
            OnCloseEvent?.Invoke(Topic, ID, e);
        }

        protected override void OnError(ErrorEventArgs e)
        {
            base.OnError(e);
            OnErrorEvent?.Invoke(Topic, ID, e);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            base.OnMessage(e);
            OnMessageEvent?.Invoke(Topic, ID, e);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OnOpenEvent?.Invoke(Topic, ID);
        }
    }
}
