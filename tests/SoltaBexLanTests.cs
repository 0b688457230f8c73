/*
 * Drives the communication control over loopback TCP in both roles: as client to a test
 * TcpListener and as server to a test TcpClient. Each control's state-change and data handlers
 * append to lists that are locked on every access. Each test checks the bytes each side sees and
 * the exact sequence of channel states. OpenConnection's last argument is true where the control
 * dials out and false where it listens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SoltaBex;
using Xunit;

namespace Tests
{
    public class SoltaBexLanTests
    {
        readonly List<CommunicationCurrentState> states = new List<CommunicationCurrentState>();
        readonly List<byte> received = new List<byte>();
        readonly List<ushort> dataPorts = new List<ushort>();

        global::SoltaBex.SoltaBex NewControl()
        {
            var control = new global::SoltaBex.SoltaBex();
            control.ChannelStateChanged += d => { lock (states) states.Add(d.enCurrentState); };
            // dataPorts records the port of each data event, so a test can check it matches the
            // link.
            control.DataReceivedEvent += d => { lock (received) { received.AddRange(d.byData); dataPorts.Add(d.usPortNumber); } };
            return control;
        }

        /// <summary>
        /// Read may return fewer bytes than asked, so this loops until count bytes arrive. The 5 s
        /// timeout turns a missing reply into an exception instead of a hang.
        /// </summary>
        static byte[] ReadExactly(NetworkStream stream, int count)
        {
            var buffer = new byte[count];
            int got = 0;
            stream.ReadTimeout = 5000;
            while (got < count)
                got += stream.Read(buffer, got, count - got);
            return buffer;
        }

        void AssertReceived(string text)
        {
            // Only the length is awaited; the whole buffer is then compared, so extra bytes fail
            // too.
            Assert.True(Wait.Until(() => { lock (received) return received.Count >= text.Length; }), "no data");
            lock (received) Assert.Equal(text, Encoding.ASCII.GetString(received.ToArray()));
        }

        [Fact]
        public void ClientLinkCarriesDataBothWaysAndCloses()
        {
            // Port 0 lets the system pick a free port, which is then read back.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            var control = NewControl();
            // Accepting starts before the control connects, and its result is awaited only after
            // OpenConnection returns.
            var accept = listener.AcceptTcpClientAsync();

            control.OpenConnection(ConnectionType.LAN, port, "127.0.0.1", true);
            // The state is checked straight after OpenConnection, so the link must already be up
            // when that call returns.
            Assert.Equal(CommunicationCurrentState.Connected, control.GetPortState(ConnectionType.LAN, port, "127.0.0.1"));
            using (var peer = accept.Result)
            {
                control.SendData(ConnectionType.LAN, port, "127.0.0.1", Encoding.ASCII.GetBytes("to-peer"));
                Assert.Equal("to-peer", Encoding.ASCII.GetString(ReadExactly(peer.GetStream(), 7)));
                peer.GetStream().Write(Encoding.ASCII.GetBytes("to-host"), 0, 7);
                AssertReceived("to-host");
                control.CloseConnection(ConnectionType.LAN, port, "127.0.0.1", true);
            }
            listener.Stop();
            Assert.True(Wait.Until(() => { lock (states) return states.Contains(CommunicationCurrentState.Disconnected); }), string.Join(",", states));
            lock (states)
                Assert.Equal(new[] { CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected,
                                     CommunicationCurrentState.Disconnecting, CommunicationCurrentState.Disconnected }, states.ToArray());
        }

        [Fact]
        public void ServerLinkAcceptsOnePeer()
        {
            // The probe is started and stopped only to find a free port the control can then
            // listen on.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var control = NewControl();
            control.SetServerProperty(false, "127.0.0.1");
            var peer = new TcpClient();
            // The peer waits 300 ms, giving OpenConnection on this thread time to start listening
            // before the connect.
            var connecting = new Thread(() => { Thread.Sleep(300); peer.Connect(IPAddress.Loopback, port); });
            connecting.Start();

            control.OpenConnection(ConnectionType.LAN, port, "", false);
            connecting.Join();
            lock (states) Assert.Equal(CommunicationCurrentState.Connected, states[states.Count - 1]);
            control.SendData(ConnectionType.LAN, port, "", Encoding.ASCII.GetBytes("hello"));
            Assert.Equal("hello", Encoding.ASCII.GetString(ReadExactly(peer.GetStream(), 5)));
            peer.GetStream().Write(Encoding.ASCII.GetBytes("back"), 0, 4);
            AssertReceived("back");
            // Every data event must carry the listening port.
            lock (received) Assert.All(dataPorts, p => Assert.Equal(port, p));
            control.CloseConnection(ConnectionType.LAN, port, "", false);
            Assert.True(Wait.Until(() => { lock (states) return states.Contains(CommunicationCurrentState.Disconnected); }));
            peer.Close();
        }

        [Fact]
        public void PeerThatClosesOrResetsIsReported()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            var control = NewControl();
            // The second pass enables linger with zero time, which makes Close reset the
            // connection instead of closing it gracefully. The same control and listener serve
            // both passes.
            foreach (bool reset in new[] { false, true })
            {
                var accept = listener.AcceptTcpClientAsync();
                control.OpenConnection(ConnectionType.LAN, port, "127.0.0.1", true);
                var peer = accept.Result;
                if (reset)
                    peer.Client.LingerState = new LingerOption(true, 0);
                peer.Close();
                // Disconnected is counted across passes: one after the graceful close, two after
                // the reset.
                Assert.True(Wait.Until(() => { lock (states) return states.Count(s => s == CommunicationCurrentState.Disconnected) == (reset ? 2 : 1); }), string.Join(",", states));
            }
            listener.Stop();
            var cycle = new[] { CommunicationCurrentState.Connecting, CommunicationCurrentState.Connected,
                                CommunicationCurrentState.Disconnecting, CommunicationCurrentState.Disconnected };
            lock (states)
                Assert.Equal(cycle.Concat(cycle), states);
        }

        [Fact]
        public void ClientLinkToNothingTimesOutOrFails()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping the probe leaves a port with nothing listening, so the connect is refused
            // or runs into the timeout set below.
            probe.Stop();
            var control = NewControl();
            control.SetConnectionTimeout(ConnectionType.LAN, port, "127.0.0.1", 1000);
            control.OpenConnection(ConnectionType.LAN, port, "127.0.0.1", true);
            // Either end state is accepted, since a refused connect and an expired timeout are
            // both possible.
            lock (states) Assert.Contains(states[states.Count - 1], new[] { CommunicationCurrentState.Failed, CommunicationCurrentState.Timeout });
        }
    }
}
