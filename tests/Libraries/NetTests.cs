using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lanvivan.Lib;
using Xunit;

namespace CommanderKS.Tests.Libraries
{
    public class NetTests
    {
        [Fact]
        public void IPPort_ParsesDescriptions()
        {
            IPEndPoint withPort = IPPort.GetPortByDesc("IP:127.0.0.1:9123");
            Assert.Equal(IPAddress.Loopback, withPort.Address);
            Assert.Equal(9123, withPort.Port);
            Assert.Equal(8000, IPPort.GetPortByDesc("127.0.0.2").Port);
            Assert.Equal(IPAddress.Parse("127.0.0.2"), IPPort.GetPortByDesc("127.0.0.2").Address);
            Assert.Equal(8000, IPPort.GetPortByDesc("").Port);
        }

        [Fact]
        public void ClientAndServer_ExchangeTextAndBytesAndReportDisconnects()
        {
            string desc = Device.FreePortDesc();
            SocketServer server = new SocketServer(desc, true, false);
            var serverGot = new BlockingCollection<string>();
            var events = new BlockingCollection<string>();
            server.onDataReceived += (s, id, m) => serverGot.Add(m);
            server.onClientConnect += (s, id) => events.Add("connect " + id);
            server.onClientDisconnect += (s, id) => events.Add("disconnect " + id);

            var clientGot = new BlockingCollection<string>();
            var bytesGot = new BlockingCollection<byte[]>();
            var clientClosed = new ManualResetEventSlim();
            SocketClient client = new SocketClient(true, desc);
            client.onDataReceived += (s, m) => clientGot.Add(m);
            client.onBytesReceived += (s, b) => bytesGot.Add(b);
            client.onClientDisconnect += s => clientClosed.Set();
            try
            {
                Assert.True(client.Connect());
                Assert.False(client.Connect());
                string id = Take(events);
                Assert.StartsWith("connect 127.0.0.1:", id);
                Assert.Equal(1, server.WorkerCount);

                client.Send("hallo Gerät");
                Assert.Equal("hallo Gerät", Take(serverGot));
                server.SocketSend("grüezi");
                Assert.Equal("grüezi", Take(clientGot));

                // A UTF-8 character split across two receives.
                client.Encoding = Encoding.UTF8;
                server.SocketSend(id.Substring(8), new byte[] { 0xC3 });
                Thread.Sleep(200);
                server.SocketSend(id.Substring(8), new byte[] { 0xBC });
                Assert.Equal("ü", Take(clientGot) + Take(clientGot));

                client.ByteReceive = true;
                server.SocketSend(id.Substring(8), new byte[] { 0, 1, 255 });
                Assert.True(bytesGot.TryTake(out byte[] bytes, 5000));
                Assert.Equal(new byte[] { 0, 1, 255 }, bytes);

                server.CloseSocket(id.Substring(8));
                Assert.Equal("disconnect " + id.Substring(8), Take(events));
                Assert.Equal(0, server.WorkerCount);
                Assert.True(clientClosed.Wait(5000));
                Assert.False(client.IsConnected);

                // The same client connects again after the server closed it.
                Assert.True(client.Connect());
                Assert.StartsWith("connect 127.0.0.1:", Take(events));
            }
            finally
            {
                client.Dispose();
                server.Shutdown();
            }
        }

        [Fact]
        public void Server_DropsClientsOverTheLimitAndShutsDown()
        {
            string desc = Device.FreePortDesc();
            SocketServer server = new SocketServer(desc, true, false);
            var disconnects = new BlockingCollection<string>();
            var connects = new BlockingCollection<string>();
            server.onClientConnect += (s, id) => connects.Add(id);
            server.onClientDisconnect += (s, id) => disconnects.Add(id);
            SocketClient[] clients = Enumerable.Range(0, 6).Select(i => new SocketClient(true, desc)).ToArray();
            try
            {
                foreach (SocketClient c in clients)
                    Assert.True(c.Connect());
                for (int i = 0; i < 5; i++) Take(connects);
                Take(disconnects);
                Assert.False(connects.TryTake(out string _, 300), "connect reported for a dropped client");
                Assert.Equal(5, server.WorkerCount);

                server.Shutdown();
                for (int i = 0; i < 5; i++) Take(disconnects);
                Assert.Equal(0, server.WorkerCount);
                Assert.False(new SocketClient(true, desc).Connect());
            }
            finally
            {
                foreach (SocketClient c in clients) c.Dispose();
                server.Shutdown();
            }
        }

        [Fact]
        public void Server_KeepsAcceptingPastAFailedClientAndReportsATakenPort()
        {
            string desc = Device.FreePortDesc();
            IPEndPoint ep = IPPort.GetPortByDesc(desc);
            SocketServer server = new SocketServer(desc, true, false);
            var connects = new BlockingCollection<string>();
            var hold = new ManualResetEventSlim();
            server.onClientConnect += (s, id) => { connects.Add(id); hold.Wait(5000); };
            Socket[] clients = { new Socket(ep.AddressFamily, SocketType.Stream, ProtocolType.Tcp),
                new Socket(ep.AddressFamily, SocketType.Stream, ProtocolType.Tcp) };
            try
            {
                Assert.ThrowsAny<Exception>(() => new SocketServer(desc, true, false));

                // While the server handles one client, another connects and resets at once.
                clients[0].Connect(ep);
                Take(connects);
                using (Socket gone = new Socket(ep.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                {
                    gone.Connect(ep);
                    gone.LingerState = new LingerOption(true, 0);
                }
                Thread.Sleep(200);
                hold.Set();
                clients[1].Connect(ep);
                Assert.Equal(clients[1].LocalEndPoint.ToString(), Take(connects));
            }
            finally
            {
                foreach (Socket c in clients) c.Close();
                server.Shutdown();
            }
        }

        private static T Take<T>(BlockingCollection<T> queue)
        {
            Assert.True(queue.TryTake(out T item, 5000), "nothing arrived");
            return item;
        }
    }
}
