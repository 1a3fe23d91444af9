/*
 * Wraps one websocket-sharp client connection and re-raises its open, close, error and message
 * events as this library's model objects, each paired with the socket's URL. Construction
 * subscribes to the socket and creates the retry timer, and Start records whether to reconnect and
 * then connects. When the socket closes while reconnecting is on and ReconnectInterval is
 * positive, the timer starts and keeps calling Start until an open stops it. Stop turns
 * reconnecting off before it closes, so the close it triggers schedules no retry.
 */
using FENRATRA.Talnedor.Network.WebSocket.Models;
using System;
using System.Timers;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public class Client
    {
        private WebSocketSharp.WebSocket _websocket;
        private System.Timers.Timer _retryTimer;
        /// <summary>
        /// Set by Start and cleared by Stop; the close handler and each retry tick read it to
        /// decide whether to keep reconnecting.
        /// </summary>
        private bool _autoReconnect;

        public delegate void CloseEvent(Uri socketUri, CloseInfo info);
        public delegate void ErrorEvent(Uri socketUri, MessageError error);
        public delegate void MessageReceivedEvent(Uri socketUri, ClientMessage message);
        public delegate void OpenEvent(Uri socketUri, OpenInfo info);

        public event MessageReceivedEvent OnMessageReceived;
        public event ErrorEvent OnError;
        public event OpenEvent OnOpen;
        public event CloseEvent OnClose;

        public Uri Uri { get => _websocket.Url; }
        public int ReconnectInterval { get; set; }

        #region constructors

        public Client(string connectionString, int reconnectInterval = 2000)
        {
            _websocket = new WebSocketSharp.WebSocket(connectionString.ToLower());
            ReconnectInterval = reconnectInterval;
            Init();
        }

        public Client(string hostIp, int port, string topic, bool secure, int reconnectInterval = 2000)
        {
            var connString = $"ws{(secure ? "s" : "")}://{hostIp}:{port}/{topic.ToLower()}";
            _websocket = new WebSocketSharp.WebSocket(connString);
            ReconnectInterval = reconnectInterval;
            Init();
        }

        #endregion

        #region public

        public void Start(bool reconnectOnFail = true)
        {
            _autoReconnect = reconnectOnFail;
            _websocket.Connect();
        }

        public void Stop(string reason = "")
        {
            // Cleared before closing, because the close handler that this close triggers would
            // otherwise start the retry timer.
            _autoReconnect = false;
            _retryTimer.Stop();
            _websocket.CloseAsync(WebSocketSharp.CloseStatusCode.Normal, reason);
        }

        public void SendMessage(string message, Action<bool> completed = null)
        {
            // Returns once the send is queued; completed is called later with whether the send
            // succeeded.
            _websocket.SendAsync(message, completed);
        }

        #endregion

        #region private

        private void Init()
        {
            _websocket.OnMessage += _websocket_OnMessage;
            _websocket.OnError += _websocket_OnError;
            _websocket.OnOpen += _websocket_OnOpen;
            _websocket.OnClose += _websocket_OnClose;
            // The interval is set from ReconnectInterval when a retry is scheduled; 0 means no retries.
            _retryTimer = new System.Timers.Timer();
            _retryTimer.Elapsed += _retryTimer_Elapsed;
        }

        private void _websocket_OnClose(object sender, WebSocketSharp.CloseEventArgs e)
        {
            if (_autoReconnect && ReconnectInterval > 0)
            {
                // The interval is read on each close, so a changed ReconnectInterval applies from
                // the next retry cycle.
                _retryTimer.Interval = ReconnectInterval;
                _retryTimer.Start();
            }

            // Topic is the URL path without surrounding slashes, so "/chat/" gives "chat";
            // SessionId is always empty on the client side.
            OnClose?.Invoke(_websocket.Url, new CloseInfo
            {
                CloseCode = e.Code,
                CloseReason = e.Reason,
                SessionId = "",
                Topic = _websocket.Url.AbsolutePath.Trim(new char[] { '/' }),
                WasClean = e.WasClean
            });
        }

        private void _websocket_OnOpen(object sender, EventArgs e)
        {
            // Stopping here ends the retry cycle once a reconnect succeeds.
            _retryTimer.Stop();

            OnOpen?.Invoke(_websocket.Url, new OpenInfo
            {
                SessionId = "",
                Topic = _websocket.Url.AbsolutePath.Trim(new char[] { '/' })
            });
        }

        private void _websocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            OnError?.Invoke(_websocket.Url, new MessageError
            {
                Exception = e.Exception,
                Message = e.Message,
                SessionId = "",
                Topic = _websocket.Url.AbsolutePath.Trim(new char[] { '/' })
            });
        }

        private void _websocket_OnMessage(object sender, WebSocketSharp.MessageEventArgs e)
        {
            OnMessageReceived?.Invoke(_websocket.Url, new ClientMessage
            {
                MessageString = e.Data,
                RawData = e.RawData,
                IsPing = e.IsPing,
                IsText = e.IsText,
                IsBinary = e.IsBinary,
            });
        }

        private void _retryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer keeps firing every interval because AutoReset keeps its default, so ticks
            // that arrive while the connection is live are ignored.
            if (_websocket.IsAlive)
            {
                return;
            }
            Start(_autoReconnect);
        }

        #endregion
    }
}
