/*
 * Checks status monitoring over the remoting connection. Each monitoring test starts the licensed
 * service from a DevicesServiceTests instance and connects a remoting client. Once the sink is
 * subscribed, every host-to-client event is recorded as "type: first argument". The event thread
 * appends to that text list and the test thread polls it, both under a lock. The About test needs
 * no connection and reads the event log from files instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PADeviceServiceCommon;
using VelbeTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Status monitoring from the devices service to the manager's remoting client, with the
    /// service set up as in DevicesServiceTests: one LAN device (DEV1, ID 1024) on a port nobody
    /// listens on, detected manually with one attempt, so each restart of detection changes its state.
    /// </summary>
    public class ServiceMonitoringTests : IDisposable
    {
        readonly DevicesServiceTests services = new DevicesServiceTests();
        readonly CClientServerRemotingClient client = new CClientServerRemotingClient();
        readonly CHostToClientEventSink sink = new CHostToClientEventSink();
        readonly List<string> texts = new List<string>();
        volatile bool subscribed;

        public ServiceMonitoringTests()
        {
            sink.HostToClientEvent += (args, enType) =>
            {
                lock (texts)
                    texts.Add(enType + ": " + args[0]);
            };
            // Raised every 100 ms once connected; the sink is subscribed once, as the manager's window does to each service object.
            client.ConnectionEstablishedEvent += (sender, e) =>
            {
                // A failed subscription is swallowed and leaves subscribed false, so a later
                // connection event tries again.
                if (subscribed)
                    return;
                try
                {
                    client.RemoteService.HostToClientEvent += sink.HostToClient;
                    subscribed = true;
                }
                catch
                {
                }
            };
        }

        public void Dispose()
        {
            client.ReleaseConnection();
            services.Dispose();
        }

        void Connect()
        {
            services.StartLicensed();
            client.EstablishConnection();
            // Connect returns only once the sink is subscribed, so events raised after it are
            // recorded.
            Assert.True(Wait.Until(() => subscribed));
        }

        string[] Texts()
        {
            // Returns a copy, so callers can enumerate it while the sink keeps appending.
            lock (texts)
                return texts.ToArray();
        }

        [Fact]
        public void MonitoringSendsTheDeviceSnapshotThenItsStateChanges()
        {
            Connect();

            services.service.Command(CustomServiceCommand.StartServiceStatusMonitoring);

            Assert.True(Wait.Until(() => Texts().Length > 0));
            // The first text must be one DEV1 block showing attempt 0 or 1 of 1 and single-word
            // state and primitive fields. It must end with 50 dashes and a blank line.
            Assert.Matches("^Event_DeviceServiceMonitoring: Date: .*\nID: 1024, Device Name: DEV1\nExist connection properties ...\n" +
                "Attempt: [01] of 1\nCurrent State: \\w+\nProtocol Primitive Name: \\w+, Primitive Type: \\w+\n-{50}\n\n$", Texts()[0]);
            // Only texts after this count are searched, so the Failed state must come from the
            // restart. The restart fails because nothing listens on the device port.
            int nCount = Texts().Length;
            services.service.Command(CustomServiceCommand.RestartManualDetectionDevice);
            Assert.True(Wait.Until(() => Texts().Skip(nCount).Any(t => t.Contains("ID: 1024, Device Name: DEV1\nCurrent State: Failed\n"))));
        }

        [Fact]
        public void NoTextAfterMonitoringStops()
        {
            Connect();
            services.service.Command(CustomServiceCommand.StartServiceStatusMonitoring);
            Assert.True(Wait.Until(() => Texts().Length > 0));

            services.service.Command(CustomServiceCommand.StopServiceStatusMonitoring);
            // The count is taken after the stop command, so any text that follows, including one
            // from the restart, fails the test. The sleep gives such text time to arrive.
            int nCount = Texts().Length;
            services.service.Command(CustomServiceCommand.RestartManualDetectionDevice);

            Thread.Sleep(2500);
            Assert.Equal(nCount, Texts().Length);
        }

        [Fact]
        public void AboutWritesItsEventLogEntry()
        {
            string sLogDir = Path.Combine(Path.GetTempPath(), "ServiceMonitoringTests" + Guid.NewGuid().ToString("N"));
            string sOldType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            // The local: setting sends event-log writes to files under a fresh temporary
            // directory. The old value and the directory are cleaned up even when the assertion
            // fails.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + sLogDir);
            try
            {
                services.service.Command(CustomServiceCommand.About);

                // Every .log file below the directory is read, since where the entry lands within
                // it is not fixed here.
                Assert.Contains("This service support All version of Example Devices Products.",
                    string.Concat(Directory.GetFiles(sLogDir, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", sOldType);
                if (Directory.Exists(sLogDir))
                    Directory.Delete(sLogDir, true);
            }
        }
    }
}
