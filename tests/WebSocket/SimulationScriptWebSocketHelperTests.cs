using System.Threading;
using FENRATRA.Talnedor.Network.WebSocket;
using FENRATRA.Talnedor.SimulationScriptWebSocketHelper;
using Xunit;

namespace FENRATRA.Tests.WebSocket
{
    public class SimulationScriptWebSocketHelperTests
    {
        [Fact]
        public void HelperAddsSendsReadsBackAndResets()
        {
            int port = NetworkWebSocketTests.FreePort();
            var helper = new Helper();
            helper.SetSessionId(7);
            try
            {
                Assert.True(helper.AddWebSocket("127.0.0.1", port, "script", false, true, ""));
                Assert.True(helper.AddWebSocket("127.0.0.1", port, "script", false, false, ""));
                Assert.Equal(2, helper.GetWebSockets().Count);

                uint sendId = helper.SendMessage("127.0.0.1", port, "script", false, "hello");
                Assert.True(SpinWait.SpinUntil(() => helper.GetSendEventResult(sendId), 5000));
                WebSocketEventDetail detail = null;
                Assert.True(SpinWait.SpinUntil(() => (detail = helper.GetEventDetail(7, (int)sendId + 1, true)) != null, 5000));
                Assert.True(detail.IsServer);
                Assert.Equal(0, detail.Type);
                Assert.Equal("script", detail.Topic);
                Assert.Equal("hello", detail.Message);

                uint castId = helper.SendBroadcast("127.0.0.1", port, "script", false, "back");
                Assert.True(helper.GetSendEventResult(castId));
                Assert.True(SpinWait.SpinUntil(() => (detail = helper.GetEventDetail(7, (int)castId + 1, true)) != null, 5000));
                Assert.False(detail.IsServer);
                Assert.Equal("back", detail.Message);
            }
            finally { helper.ResetWebSockets(); }
            Assert.Empty(helper.GetWebSockets());
            Assert.False(helper.GetSendEventResult(1));
        }
    }
}
