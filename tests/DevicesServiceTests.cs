/*
 * Runs the devices service in-process through a subclass that exposes its protected start, pause,
 * continue, stop and custom-command methods and fakes the licence grant by reflection. The
 * constructor writes one device, DEV1, and one camera to the settings files before building the
 * service. Most tests then start it licensed and connect ServiceClient programs to its client or
 * virtual-device listener. Tests compare the packets that come back, decoding list payloads with
 * Entries and building expected text fields with Text. Dispose stops the service unless a test
 * already has, closes every client, and deletes the files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GetStarted;
using PADeviceServiceCommon;
using PADevicesService;
using SoltaBex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The devices service as srvMain joins it, with TCP programs on 127.0.0.1 against its two
    /// listeners. Settings are files in the service's folder; one device (DEV1, ID 1024) and one
    /// camera are configured, so the first client gets ID 1025.
    /// </summary>
    public class DevicesServiceTests : IDisposable
    {
        /// <summary>Reaches the service's protected control methods as the service host would.</summary>
        internal class Service : srvMain
        {
            public void Start() { OnStart(new string[0]); }
            public void Pause() { OnPause(); }
            public void Continue() { OnContinue(); }
            public void End() { OnStop(); }
            /// <summary>
            /// The command is passed as its integer value, the form OnCustomCommand takes.
            /// </summary>
            public void Command(CustomServiceCommand command) { OnCustomCommand((int)command); }

            /// <summary>Does what a granted licence does: raises RegisterNewProduct for this product.</summary>
            public void Grant()
            {
                // The handler is private to srvMain, so it is found by name on that type and
                // invoked with this service as the sender.
                typeof(srvMain).GetMethod("_frmLicense_RegisterNewProduct", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(this, new object[] { this, new frmLicense.CLicenseProperties { Product = "CalviTroDeviceService" } });
            }
        }

        static readonly string[] files = { "NetworkConnectionProperties.xml", "DeviceConnectionProperties.xml", "CamerasProperties.xml" };
        readonly string folder = Application.StartupPath;
        /// <summary>
        /// Two separate free ports: one for the client listener and one for the virtual-device
        /// listener.
        /// </summary>
        readonly ushort clientPort = FreePort(), devicePort = FreePort();
        readonly List<ServiceClient> clients = new List<ServiceClient>();
        internal readonly Service service;
        /// <summary>
        /// Set by the test that stops the service itself, so Dispose does not stop it a second
        /// time.
        /// </summary>
        bool stopped;

        public DevicesServiceTests()
        {
            object error = null;
            var common = new CServiceCommon();
            Assert.True(common.WriteNetworkConnectionPropertyFile(folder, new CNetworkConnectionProperties
            {
                usServerPortForClient = clientPort,
                usServerPortForVirtualDevice = devicePort,
                bAutomaticIPAddressDetectionForClient = false,
                bAutomaticIPAddressDetectionForVirtualDevice = false,
                sServerIPForClient = "127.000.000.001",
                sServerIPForVirtualDevice = "127.000.000.001"
            }, ref error));
            var devices = new CARRAYLIST();
            // DEV1 is manual with one attempt against a port nobody listens on, yet it is still
            // listed, as ID 1024 once licensed.
            devices.Add(new CDeviceConnectionProperties
            {
                sDeviceName = "DEV1", sTag = "DEV1", enConnectionType = ConnectionType.LAN, usPortNumber = FreePort(),
                sIP = "127.000.000.001", bConnectAsClient = true, enDetectionType = DetectionType.MANUAL,
                nRedetectAttempts = 1, nTimeBetweenAttempts = 1000, enDeviceType = DeviceType.Jeton,
                enCommunicationProtocol = CommunicationProtocol.TransparentTypeA
            });
            Assert.True(common.WriteDeviceConnectionPropertiesFile(folder, devices, ref error));
            var cameras = new CARRAYLIST();
            // These fields come back, in order, in the 1020 reply checked by
            // ListsClientsDevicesAndCameras.
            cameras.Add(new CCamerasProperties
            {
                sCameraName = "CAM1", bUseIPAddress = true, sIP = "127.000.000.001", sDomain = "dom", sUserName = "u",
                sPassword = "pw", sURL = "http://<IP>/snap.jpg", bUseProxy = true, sProxyAddress = "http://proxy:8080", sBypassList = "a;b"
            });
            Assert.True(common.WriteCamerasPropertiesFile(folder, cameras, ref error));
            service = new Service();
        }

        public void Dispose()
        {
            if (!stopped)
                service.End();
            foreach (var client in clients)
                client.Dispose();
            foreach (var file in files)
                File.Delete(Path.Combine(folder, file));
        }

        /// <summary>
        /// Binding port 0 makes the system choose a free port, which is read and then released for
        /// the caller.
        /// </summary>
        internal static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        internal void StartLicensed()
        {
            service.Start();
            service.Grant();
        }

        /// <summary>A client that the service has registered: it got the device and camera list pushes.</summary>
        ServiceClient Client(string tag)
        {
            var client = Connect(clientPort, tag);
            Assert.NotNull(client.Take(p => p.Tx == 508));
            Assert.NotNull(client.Take(p => p.Tx == 507));
            return client;
        }

        ServiceClient Connect(ushort port, string tag)
        {
            var client = new ServiceClient(port, tag);
            clients.Add(client);
            return client;
        }

        static ushort AskId(ServiceClient client)
        {
            // Code 1023 with receiver 0 asks the service for the sender's own ID.
            client.Send(0, 1023);
            var reply = client.Take(p => p.Tx == 1023);
            Assert.Equal(2, reply.Data.Length);
            // The two bytes are low byte first: 0x01, 0x04 give 0x0401 = 1025.
            return (ushort)(reply.Data[0] | reply.Data[1] << 8);
        }

        /// <summary>List entries as "id middle-bytes name": [id lo][id hi], skip bytes, [n], n UTF-16 chars.</summary>
        internal static List<string> Entries(byte[] data, int skip)
        {
            var entries = new List<string>();
            for (int i = 0; i < data.Length; )
            {
                // Example with skip 3: bytes 00 04 C8 00 01 04 followed by "DEV1" in UTF-16 give
                // id 0x0400 = 1024, middle "C8-00-01", and a name of 4 characters (8 bytes).
                int id = data[i] | data[i + 1] << 8, n = data[i + 2 + skip];
                string middle = BitConverter.ToString(data, i + 2, skip);
                // With skip 0 the middle is empty, and Replace collapses the resulting double
                // space, as in the client list entries.
                entries.Add((id + " " + middle + " " + Encoding.Unicode.GetString(data, i + 3 + skip, 2 * n)).Replace("  ", " "));
                // Advances past id, middle, length byte and 2n name bytes: 14 bytes for the DEV1
                // entry.
                i += 3 + skip + 2 * n;
            }
            return entries;
        }

        internal static byte[] Text(string s, int lengthBytes = 1)
        {
            // The length prefix counts characters, low byte first, with a high byte only when
            // lengthBytes is 2. Example: "u" becomes 01 75 00.
            var bytes = new List<byte> { (byte)s.Length };
            if (lengthBytes == 2)
                bytes.Add((byte)(s.Length >> 8));
            bytes.AddRange(Encoding.Unicode.GetBytes(s));
            return bytes.ToArray();
        }

        [Fact]
        public void ClientGetsItsIdAfterTheHandshake()
        {
            StartLicensed();
            var client = Client("APP-A");

            client.Send(0, 1023);

            var reply = client.Take(p => p.Tx == 1023);
            // 01 04 is 1025: the device holds 1024, so the first client gets the next ID.
            Assert.Equal(new byte[] { 0x01, 0x04 }, reply.Data);
        }

        [Fact]
        public void ListsClientsDevicesAndCameras()
        {
            StartLicensed();
            var a = Client("APP-A");
            Client("APP-B");

            a.Send(0, 1022);
            // Entries are sorted, so the order of clients in the reply is not relied on.
            Assert.Equal(new[] { "1025 127.0.0.1", "1026 127.0.0.1" }, Entries(a.Take(p => p.Tx == 1022).Data, 0).OrderBy(e => e));
            a.Send(0, 1021);
            Assert.Equal(new[] { "1024 C8-00-01 DEV1" }, Entries(a.Take(p => p.Tx == 1021).Data, 3));
            a.Send(0, 1020);
            // Two zero bytes, then name, domain, user and password, the bytes 1 and 0, the proxy,
            // and then bypass list and URL with two-byte lengths; <IP> comes back as the plain
            // dotted address.
            var camera = new List<byte> { 0, 0 };
            foreach (var part in new[] { Text("CAM1"), Text("dom"), Text("u"), Text("pw"), new byte[] { 1, 0 }, Text("http://proxy:8080"),
                Text("a;b", 2), Text("http://127.0.0.1/snap.jpg", 2) })
                camera.AddRange(part);
            Assert.Equal(camera.ToArray(), a.Take(p => p.Tx == 1020).Data);
        }

        [Fact]
        public void RoutesToAClientBroadcastsToClientsAndReturnsAnUnknownReceiver()
        {
            StartLicensed();
            var a = Client("APP-A");
            var b = Client("APP-B");
            var c = Client("APP-C");

            // Receiver 1026 is APP-B. Transmitter 65535 arrives as the sender's own ID, 1025.
            a.Send(1026, 65535, 0x7E, 0x81, 0x00, 0x55);
            var unicast = b.Take(p => p.Tx == 1025);
            Assert.Equal(1026, unicast.Rx);
            Assert.Equal(new byte[] { 0x7E, 0x81, 0x00, 0x55 }, unicast.Data);

            // A packet to 65533 reaches every other client, while the last assertion checks that
            // the sender never gets one back.
            a.Send(65533, 65535, 0x01);
            Assert.Equal(new byte[] { 0x01 }, b.Take(p => p.Rx == 65533 && p.Tx == 1025).Data);
            Assert.Equal(new byte[] { 0x01 }, c.Take(p => p.Rx == 65533 && p.Tx == 1025).Data);

            // No receiver 2000 exists, so the packet returns to the sender from 1023 with the
            // error code and the original data.
            a.Send(2000, 65535, 0xAA);
            var error = a.Take(p => p.Tx == 1023);
            Assert.Equal(1025, error.Rx);
            Assert.Equal((byte)CCalviTroPacket.CalviTroResponse.ErrorReceiverNotExist, error.Code);
            Assert.Equal(new byte[] { 0xAA }, error.Data);
            Assert.Null(a.Take(p => p.Rx == 65533, 200));
        }

        [Fact]
        public void VirtualDevicesAreListedToClientsWithTheirOwnIds()
        {
            StartLicensed();
            var a = Client("APP-A");

            // Virtual devices use the second listener and take IDs after the existing client, here
            // 1026 and 1027, listed with D0-07-05 in the middle.
            var first = Connect(devicePort, "VD1");
            Assert.Equal(new[] { "1024 C8-00-01 DEV1", "1026 D0-07-05 VD1" }, Entries(a.Take(p => p.Tx == 508).Data, 3));
            var second = Connect(devicePort, "VD2");
            Assert.Equal(new[] { "1024 C8-00-01 DEV1", "1026 D0-07-05 VD1", "1027 D0-07-05 VD2" },
                Entries(a.Take(p => p.Tx == 508 && p.Data.Length > 30).Data, 3).OrderBy(e => e));
            Assert.Equal(1026, AskId(first));
            Assert.Equal(1027, AskId(second));
            // IDs keep counting across both listeners: the next client gets 1028.
            Assert.Equal(1028, AskId(Client("APP-B")));
        }

        [Fact]
        public void PacketFromAnUnknownTransmitterComesBackAsAnError()
        {
            StartLicensed();
            var a = Client("APP-A");

            // Transmitter 3000 is unknown, so the error comes back addressed to 3000.
            a.Send(1025, 3000, 0xAA);

            var error = a.Take(p => p.Tx == 1023);
            Assert.Equal(3000, error.Rx);
            Assert.Equal((byte)CCalviTroPacket.CalviTroResponse.ErrorTransmitterNotExist, error.Code);
        }

        [Fact]
        public void HandshakeWithoutItsClosingMarkerIsRefused()
        {
            StartLicensed();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, clientPort);
                // 0xFF 0xFF and the tag in UTF-16, without the closing marker. The service must
                // close the connection, so Read returns 0 before the 5 s timeout.
                var hello = new List<byte> { 0xFF, 0xFF };
                hello.AddRange(Encoding.Unicode.GetBytes("APP-A"));
                client.GetStream().Write(hello.ToArray(), 0, hello.Count);
                client.GetStream().ReadTimeout = 5000;

                Assert.Equal(0, client.GetStream().Read(new byte[16], 0, 16));
            }
        }

        [Fact]
        public void ClientsAreToldWhenAClientLeaves()
        {
            StartLicensed();
            var a = Client("APP-A");
            var b = Client("APP-B");

            // Closing B makes the service send 511 to A with B's ID, 1026, low byte first.
            b.Dispose();

            var lost = a.Take(p => p.Tx == 511);
            Assert.Equal(new byte[] { 0x02, 0x04 }, lost.Data);
        }

        [Fact]
        public void ClientsThatLeaveTogetherAreAllReported()
        {
            StartLicensed();
            var a = Client("APP-A");
            var left = new List<ushort>();

            // Ten rounds of two clients that close at the same moment; each ID is asked for first
            // so it is known.
            for (int round = 0; round < 10; round++)
            {
                var pair = new[] { Connect(clientPort, "APP-B"), Connect(clientPort, "APP-C") };
                left.AddRange(pair.Select(AskId));
                System.Threading.Tasks.Parallel.ForEach(pair, client => client.Dispose());
            }

            // Every departure must be reported, in whatever order the reports arrive.
            foreach (ushort id in left)
                Assert.NotNull(a.Take(p => p.Tx == 511 && (p.Data[0] | p.Data[1] << 8) == id));
        }

        [Fact]
        public void StartsBehindTheLicencePausesContinuesAndStops()
        {
            // Started without the grant: the client connects, but the device list comes back
            // empty.
            service.Start();
            var a = Connect(clientPort, "APP-A");
            a.Send(0, 1021);
            Assert.Empty(a.Take(p => p.Tx == 1021).Data);

            service.Grant();
            // The client connected before the licence and took 1024, so DEV1 is listed as 1025
            // once the grant arrives.
            Assert.Equal(new[] { "1025 C8-00-01 DEV1" }, Entries(a.Take(p => p.Tx == 508).Data, 3));
            // Pausing and continuing must leave the client registered with its ID.
            service.Pause();
            service.Continue();
            Assert.Equal(1024, AskId(a));

            service.End();
            stopped = true;
            // Stopping the service closes the client's connection.
            Assert.True(Wait.Until(() => a.Closed));
        }
    }
}
