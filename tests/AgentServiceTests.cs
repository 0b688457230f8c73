/*
 * Drives the agent through its service host's start, stop and custom-command entry points, and
 * sees its effect through the devices service's lock file. Each test writes the agent's settings
 * file with an interval and a message level. It then writes a lock file naming a live or an ended
 * sleep process and starts the host. The lock-file ServiceController reports Running only while
 * the named process lives. A restart deletes and rewrites the lock file, and Dispose removes the
 * settings, any running devices service and the lock file, so each test begins from Stopped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using PADeviceServiceCommon;
using Xunit;
using ServiceController = AgentService.ServiceController;

namespace Tests
{
    /// <summary>
    /// The agent service driven through srvMain as the service host drives it; the devices service
    /// is seen through its mono-service lock file and started as the README starts it.
    /// </summary>
    public class AgentServiceTests : IDisposable
    {
        const string sDevicesService = "Minolin Talbetec Devices Service";
        /// <summary>
        /// The lock file's first line holds the process ID that Status checks.
        /// </summary>
        const string sLockFile = "/tmp/PADevicesService.lock";
        /// <summary>
        /// CAgent reads its settings from Application.StartupPath, so the file is written there.
        /// </summary>
        readonly string sSettingsFile = Path.Combine(Application.StartupPath, "AgentServiceProperties.xml");
        readonly Host host = new Host();

        /// <summary>
        /// Makes the host's OnStart, OnStop and OnCustomCommand callable as the service host would
        /// call them.
        /// </summary>
        class Host : ZallaNex.srvMain
        {
            public void StartService() { OnStart(new string[0]); }
            public void StopService() { OnStop(); }
            public void CustomCommand(int nCommand) { OnCustomCommand(nCommand); }
        }

        public AgentServiceTests()
        {
            // The program folder needs the mono-service link the README's start command runs.
            Process.Start("ln", "-sf /usr/lib/mono/4.5/mono-service.exe " + AppDomain.CurrentDomain.BaseDirectory).WaitForExit();
        }

        void WriteSettings(int nTimeInterval, EventLogEntryType enMessageLevel = EventLogEntryType.Error)
        {
            var cProperties = new CAgentServiceProperties { nTimeInterval = nTimeInterval, enMessageLevel = enMessageLevel };
            using (var stream = File.Create(sSettingsFile))
                new XmlSerializer(typeof(CAgentServiceProperties)).Serialize(stream, cProperties);
        }

        /// <summary>Writes the devices service's lock file naming a process started here, still running or ended.</summary>
        static void WriteLock(bool bLive)
        {
            // sleep 60 outlives any test, so its ID stays live; sleep 0 is waited for, so the ID
            // names an ended process and Status reads Stopped.
            using (var process = Process.Start(new ProcessStartInfo("sleep", bLive ? "60" : "0") { UseShellExecute = false }))
            {
                if (!bLive)
                    process.WaitForExit();
                File.WriteAllText(sLockFile, process.Id + "\n");
            }
        }

        static ServiceControllerStatus Status()
        {
            return new ServiceController(sDevicesService).Status;
        }

        /// <summary>Kills the process the lock file names, by its process ID.</summary>
        static void KillLocked()
        {
            using (var process = Process.GetProcessById(int.Parse(File.ReadAllLines(sLockFile)[0])))
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        public void Dispose()
        {
            host.StopService();
            host.Dispose();
            File.Delete(sSettingsFile);
            if (Status() == ServiceControllerStatus.Running)
                KillLocked();
            File.Delete(sLockFile);
        }

        [Fact]
        public void StoppedDevicesServiceIsStartedAgainWithinTheInterval()
        {
            // The first check comes one 500 ms interval after start, and 5000 ms leaves time for
            // the started service to reach Running.
            WriteSettings(500);
            WriteLock(false);
            host.StartService();
            Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 5000));
        }

        [Fact]
        public void RunningDevicesServiceIsLeftAlone()
        {
            WriteSettings(100);
            WriteLock(true);
            // A restart would delete and rewrite the lock file, so unchanged text after 600 ms
            // (about six 100 ms checks) shows that no restart happened.
            string sLock = File.ReadAllText(sLockFile);
            host.StartService();
            Thread.Sleep(600);
            Assert.Equal(sLock, File.ReadAllText(sLockFile));
        }

        [Fact]
        public void StopStopsTheChecks()
        {
            WriteSettings(100);
            WriteLock(false);
            host.StartService();
            // Stopping at once disposes the timer before its first check, which is due 100 ms
            // after start.
            host.StopService();
            Thread.Sleep(500);
            Assert.Equal(ServiceControllerStatus.Stopped, Status());
        }

        [Theory]
        [InlineData(128)] // RefreshPropertiesCommand
        [InlineData(129)] // TimeIntervalChanged
        public void ChangedIntervalTakesEffectOnCommand(int nCommand)
        {
            // No 60000 ms check falls within the 300 ms wait, so the restart only comes in time if
            // the command re-arms the timer with 500 ms.
            WriteSettings(60000);
            WriteLock(false);
            host.StartService();
            Thread.Sleep(300);
            Assert.Equal(ServiceControllerStatus.Stopped, Status());
            WriteSettings(500);
            host.CustomCommand(nCommand);
            Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 5000));
        }

        [Fact]
        public void MessageLevelChangedCommandSetsWhatIsLogged()
        {
            string sLogDir = Path.Combine(Path.GetTempPath(), "AgentServiceTests" + Guid.NewGuid().ToString("N"));
            string sOldType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            // With local:, Mono's EventLog writes its entries to files under this folder, where
            // readLog collects them.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + sLogDir);
            Func<string> readLog = () => !Directory.Exists(sLogDir) ? "" :
                string.Concat(Directory.GetFiles(sLogDir, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
            try
            {
                // At level Error, LogMessage drops the Warning logged before a restart and the
                // Information logged after it; the 200 ms lets the check finish its last log call.
                WriteSettings(500, EventLogEntryType.Error);
                WriteLock(false);
                host.StartService();
                Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 5000));
                Thread.Sleep(200);
                Assert.Equal("", readLog());

                WriteSettings(500, EventLogEntryType.Warning);
                // LogMessage drops types whose value exceeds the level (Error 1, Warning 2,
                // Information 4), so Warning passes and Information does not.
                host.CustomCommand(130); // MessageLevelChanged
                KillLocked();
                Assert.True(Wait.Until(() => readLog().Contains("is stopped; starting it."), 2000));
                Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 5000));
                // The 600 ms covers the check's wait for Running, after which the Information
                // entry would have been written.
                Thread.Sleep(600);
                Assert.DoesNotContain("is running again", readLog());
            }
            finally
            {
                host.StopService();
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", sOldType);
                if (Directory.Exists(sLogDir))
                    Directory.Delete(sLogDir, true);
            }
        }
    }
}
