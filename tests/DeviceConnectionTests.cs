/*
 * Runs the devices service in-process with one configured device, DEV1, whose other end the test
 * plays over loopback TCP: either the test listens and the service dials in, or the service
 * listens and the test dials. A subclass reaches the service's private device manager and protocol
 * objects by reflection. It records their state reports as strings, which the tests poll to follow
 * connection, LAPD link and retry progress. The constructor writes the network and options files.
 * Start then writes DEV1 and any cameras and starts the service licensed. Dispose stops the
 * service, disposes every socket and client opened, and deletes the settings files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using PADeviceServiceCommon;
using PADevicesService;
using SoltaBex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Configured devices played by the test on 127.0.0.1: the devices service started behind the
    /// licence connects them through SoltaBex, puts LAPD or transparency on them and relays their
    /// data to and from its clients. Each test configures one device, DEV1 (ID 1024), as the
    /// manager writes it, so the first client gets ID 1025.
    /// </summary>
    public class DeviceConnectionTests : IDisposable
    {
        /// <summary>The service, with what its device manager and protocols report recorded.</summary>
        class Service : DevicesServiceTests.Service
        {
            /// <summary>
            /// Added to by the event handlers and read by test polling, so every access locks the
            /// list and Reports hands out a copy.
            /// </summary>
            readonly List<string> reports = new List<string>();

            public Service()
            {
                // The fields are private to srvMain, so reflection is needed. Subscribing here,
                // before Start, means reports from the first run are not missed.
                var manager = (CDeviceConnectionManagement)Field("cDeviceManager");
                manager.ResponseEvent += r =>
                {
                    // A reconnect attempt is reported as "attempt N". A state change is reported
                    // as the state's name, such as "Connected" or "Disconnected".
                    if (r.bTryReconnecting) Report("attempt " + r.nAttemptCount);
                    if (r.bCurrentStateChanged) Report(r.enCommunicationState.ToString());
                };
                ((CCommunicationSelective)Field("cCommunicationSelective")).ResponseEvent += r =>
                {
                    // LAPD primitive changes are reported as "name type", for example "DL_CONNECT
                    // Confirm".
                    if (r.bCurrentStateChanged) Report(r.enPrimitiveName + " " + r.enPrimitiveType);
                };
            }

            object Field(string name)
            {
                // Looked up on srvMain, where the field is declared, because GetField on the
                // subclass does not return private fields of a base type.
                return typeof(srvMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            }

            void Report(string report) { lock (reports) reports.Add(report); }

            public List<string> Reports { get { lock (reports) return reports.ToList(); } }
        }

        /// <summary>
        /// Includes ServiceOptions.xml, which these tests write in addition to the files the
        /// service tests use.
        /// </summary>
        static readonly string[] files = { "NetworkConnectionProperties.xml", "ServiceOptions.xml", "DeviceConnectionProperties.xml", "CamerasProperties.xml" };
        readonly string folder = Application.StartupPath;
        /// <summary>
        /// FreePort releases the port before returning it, so the service can bind it later as its
        /// client listener.
        /// </summary>
        readonly ushort clientPort = DevicesServiceTests.FreePort();
        readonly CServiceCommon common = new CServiceCommon();
        readonly List<IDisposable> opened = new List<IDisposable>();
        /// <summary>
        /// Plays a device that the service connects to as a client; port 0 picks a free port.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Service service;

        public DeviceConnectionTests()
        {
            object error = null;
            // Fixes both listener ports and turns automatic address detection off for both.
            Assert.True(common.WriteNetworkConnectionPropertyFile(folder, new CNetworkConnectionProperties
            {
                usServerPortForClient = clientPort, usServerPortForVirtualDevice = DevicesServiceTests.FreePort(),
                bAutomaticIPAddressDetectionForClient = false, bAutomaticIPAddressDetectionForVirtualDevice = false
            }, ref error));
            // Options fix the server address to loopback in the zero-padded form, with detection
            // off.
            Assert.True(common.WriteServiceOptionsFile(folder, new CServiceOptions
            {
                bAutomaticIPAddressDetection = false, sServerIP = "127.000.000.001"
            }, ref error));
            // The listener is up before the service exists, so a device the service connects to
            // can be reached at once.
            listener.Start();
            service = new Service();
        }

        public void Dispose()
        {
            // The service is stopped before the test's sockets are closed.
            service.End();
            listener.Stop();
            foreach (var item in opened)
                item.Dispose();
            foreach (var file in files)
                File.Delete(Path.Combine(folder, file));
        }

        ushort ListenerPort { get { return (ushort)((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Writes DEV1 as the manager writes it, with cameras if given, and starts the service licensed.</summary>
        void Start(ushort port, bool asClient, CommunicationProtocol protocol, int attempts = 0, int interval = 1000, params CCamerasProperties[] cameras)
        {
            object error = null;
            var devices = new CARRAYLIST();
            // attempts above 0 selects manual detection with that retry count and interval. With
            // 0, auto detection is used and the count stays 0.
            devices.Add(new CDeviceConnectionProperties
            {
                sDeviceName = "DEV1", sTag = "DEV1", enConnectionType = ConnectionType.LAN, usPortNumber = port,
                sIP = "127.000.000.001", bConnectAsClient = asClient, enDetectionType = attempts > 0 ? DetectionType.MANUAL : DetectionType.AUTO_DETECT,
                nRedetectAttempts = attempts, nTimeBetweenAttempts = interval, enDeviceType = DeviceType.Jeton, enCommunicationProtocol = protocol
            });
            Assert.True(common.WriteDeviceConnectionPropertiesFile(folder, devices, ref error));
            var list = new CARRAYLIST();
            foreach (var camera in cameras)
                list.Add(camera);
            // The cameras file is written even when no cameras are given, then holding an empty
            // list.
            Assert.True(common.WriteCamerasPropertiesFile(folder, list, ref error));
            // Grant follows Start; the service tests show that the device list stays empty until
            // the licence is granted.
            service.Start();
            service.Grant();
        }

        /// <summary>A registered client; the device list pushed to it (508) is checked.</summary>
        ServiceClient Client(string device)
        {
            var client = new ServiceClient(clientPort, "APP-A");
            opened.Add(client);
            // The 508 push lists the device as "id middle-bytes name". These tests see C8-00-01 in
            // the middle for the transparent protocol and C8-00-00 for LAPD.
            Assert.Equal(new[] { device }, DevicesServiceTests.Entries(client.Take(p => p.Tx == 508).Data, 3));
            Assert.NotNull(client.Take(p => p.Tx == 507));
            return client;
        }

        /// <summary>The device's end of the channel the service opened as client.</summary>
        TcpClient Accept()
        {
            // Polls for the service's dial-in. The read timeout keeps a frame that never comes
            // from hanging the test.
            Assert.True(Wait.Until(listener.Pending));
            var device = listener.AcceptTcpClient();
            opened.Add(device);
            device.GetStream().ReadTimeout = 10000;
            return device;
        }

        /// <summary>
        /// Loops because one stream read may return fewer bytes than asked.
        /// </summary>
        static byte[] Read(TcpClient device, int count)
        {
            var bytes = new byte[count];
            for (int n = 0; n < count; )
                n += device.GetStream().Read(bytes, n, count - n);
            return bytes;
        }

        [Fact]
        public void LanDeviceTheServiceConnectsToIsUpAndListed()
        {
            // DEV1 points at the test's listener, and the service connects to it as a client.
            Start(ListenerPort, true, CommunicationProtocol.TransparentTypeA);

            Accept();
            Assert.True(Wait.Until(() => service.Reports.Contains("Connected")));
            var client = Client("1024 C8-00-01 DEV1");
            client.Send(0, 1021);
            // A 1021 request with receiver 0 returns the same device list that the 508 push
            // carried.
            Assert.Equal(new[] { "1024 C8-00-01 DEV1" }, DevicesServiceTests.Entries(client.Take(p => p.Tx == 1021).Data, 3));
        }

        [Fact]
        public void LanDeviceThatConnectsToTheServiceIsUpAndListed()
        {
            ushort port = DevicesServiceTests.FreePort();
            // Here the service is the listener, on a free port chosen by the test.
            Start(port, false, CommunicationProtocol.TransparentTypeA, 0, 2000);
            var device = new TcpClient();
            opened.Add(device);

            // Retries until the service's listener is up; a refused connect throws SocketException
            // and is tried again.
            Assert.True(Wait.Until(() =>
            {
                try { device.Connect(IPAddress.Loopback, port); }
                catch (SocketException) { }
                return device.Connected;
            }));
            Assert.True(Wait.Until(() => service.Reports.Contains("Connected")));
            var client = Client("1024 C8-00-01 DEV1");
            client.Send(0, 1021);
            Assert.Equal(new[] { "1024 C8-00-01 DEV1" }, DevicesServiceTests.Entries(client.Take(p => p.Tx == 1021).Data, 3));
        }

        [Fact]
        public void TransparentDeviceBytesReachClientsAndClientPacketsReachTheDevice()
        {
            Start(ListenerPort, true, CommunicationProtocol.TransparentTypeA);
            var device = Accept();
            var client = Client("1024 C8-00-01 DEV1");

            // Raw bytes from a transparent device reach the client unchanged, sent from 1024 to
            // 65533, the address that the service tests show reaching all clients.
            device.GetStream().Write(new byte[] { 0x7E, 0x81, 0x00, 0x55 }, 0, 4);
            var packet = client.Take(p => p.Tx == 1024);
            Assert.Equal(65533, packet.Rx);
            Assert.Equal(new byte[] { 0x7E, 0x81, 0x00, 0x55 }, packet.Data);

            // Sent to 1024 with transmitter 65535. Only the payload bytes reach the device, with
            // no framing.
            client.Send(1024, 65535, 0xAA, 0x7E, 0x00);
            Assert.Equal(new byte[] { 0xAA, 0x7E, 0x00 }, Read(device, 3));
        }

        [Fact]
        public void DroppedDeviceIsReportedDownAndAPacketForItIsHarmless()
        {
            Start(ListenerPort, true, CommunicationProtocol.TransparentTypeA);
            var device = Accept();
            var client = Client("1024 C8-00-01 DEV1");

            // A linger time of zero makes Close reset the connection instead of ending it
            // gracefully.
            device.Client.LingerState = new LingerOption(true, 0);
            device.Close();
            Assert.True(Wait.Until(() => service.Reports.Contains("Disconnected")), string.Join(",", service.Reports));
            // After "Connected", the manager must report exactly these two states, with no
            // reconnect attempt between them.
            Assert.Equal(new[] { "Disconnecting", "Disconnected" }, service.Reports.SkipWhile(r => r != "Connected").Skip(1));

            // A packet for the dropped device must not disturb the service: the list request after
            // it still gets its reply.
            client.Send(1024, 65535, 0xAA);
            client.Send(0, 1021);
            Assert.NotNull(client.Take(p => p.Tx == 1021));
        }

        [Fact]
        public void LapdDeviceGetsItsLinkAndCarriesPacketsBothWays()
        {
            // LAPD instead of transparent; the device end is wrapped in LapdDevice, and the list
            // shows C8-00-00 in the middle.
            Start(ListenerPort, true, CommunicationProtocol.CustomizedLAP_D);
            var device = new LapdDevice(Accept());
            opened.Add(device);
            var client = Client("1024 C8-00-00 DEV1");

            // The supervision pass (every 5 s) finds the channel up and opens the link.
            Assert.True(Wait.Until(() => service.Reports.Contains("DL_CONNECT Confirm"), 15000));

            client.Send(1024, 65535, 0x7E, 0x42);
            // I-frame N(S)=0, N(R)=0, P with the packet from client 1025.
            var packet = new byte[] { 0x01, 0x00, 0x01, 0x00, 0x04, 0x01, 0x04, 0x00, 0x7E, 0x42 };
            Assert.True(Wait.Until(() => device.Frames.Any(f => f.SequenceEqual(packet))));

            // Of these bytes, the client receives only the last as data, again from 1024 to 65533.
            device.SendPacket(0xFD, 0xFF, 0xFF, 0xFF, 0x00, 0x55);
            var received = client.Take(p => p.Tx == 1024);
            Assert.Equal(65533, received.Rx);
            Assert.Equal(new byte[] { 0x55 }, received.Data);
        }

        [Fact]
        public void LapdDeviceThatNeverAnswersIsForcedToDisconnect()
        {
            Start(ListenerPort, true, CommunicationProtocol.CustomizedLAP_D);
            // With bAnswerLink false, the service's link requests go unanswered.
            var device = new LapdDevice(Accept()) { bAnswerLink = false };
            opened.Add(device);

            // Waits up to 25 s for the service to give up and close the channel.
            Assert.True(Wait.Until(() => device.Closed, 25000));
            Assert.Contains("DL_DISCONNECT Indication", service.Reports);
            // At least two SABME frames means the link request was repeated before the service
            // disconnected.
            Assert.True(device.Frames.Count(LapdPeer.IsSABME) >= 2);
            Assert.True(Wait.Until(() => service.Reports.Contains("Disconnected")));
        }

        [Fact]
        public void DownDeviceIsRetriedUpToItsLimitAndAgainAfterRestart()
        {
            // A free port that nobody listens on keeps DEV1 down, with 2 attempts 300 ms apart.
            Start(DevicesServiceTests.FreePort(), true, CommunicationProtocol.TransparentTypeA, 2, 300);

            Assert.True(Wait.Until(() => service.Reports.Contains("attempt 2")));
            // The extra second would catch a third attempt past the limit.
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(new[] { "attempt 1", "attempt 2" }, service.Reports.Where(r => r.StartsWith("attempt")));

            // After the restart command, the two attempts run again, so each attempt report
            // appears twice.
            service.Command(CustomServiceCommand.RestartManualDetectionDevice);
            Assert.True(Wait.Until(() => service.Reports.Count(r => r == "attempt 2") == 2));
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(new[] { "attempt 1", "attempt 2", "attempt 1", "attempt 2" }, service.Reports.Where(r => r.StartsWith("attempt")));
        }

        [Fact]
        public void CameraIsListedWithItsUrlTemplateFilled()
        {
            // Every placeholder in the template is filled from the matching camera field.
            Start(ListenerPort, true, CommunicationProtocol.TransparentTypeA, 0, 1000, new CCamerasProperties
            {
                sCameraName = "CAM1", sServerName = "cam.local", usPortNumber = 8080, sUserName = "u", sPassword = "pw", sChannel = "2",
                sResolution = "640x480", sQuality = "80", sURL = "http://<ServerName>:<Port>/snap.jpg?ch=<Channel>&res=<Resolution>&q=<Quality>&user=<UserName>"
            });
            var client = Client("1024 C8-00-01 DEV1");

            client.Send(0, 1020);

            // The URL goes out with a two-byte length prefix and is the last field of the camera
            // entry, so only the tail of the data is compared.
            var url = DevicesServiceTests.Text("http://cam.local:8080/snap.jpg?ch=2&res=640x480&q=80&user=u", 2);
            var data = client.Take(p => p.Tx == 1020).Data;
            Assert.Equal(url, data.Skip(data.Length - url.Length));
        }
    }
}
