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
    /// The agent service driven through srvMain as the service host drives it; the stand-in
    /// ServiceController plays the service control manager's part for the devices service.
    /// </summary>
    public class AgentServiceTests : IDisposable
    {
        const string sDevicesService = "Minolin Talbetec Devices Service";
        readonly string sSettingsFile = Path.Combine(Application.StartupPath, "AgentServiceProperties.xml");
        readonly Host host = new Host();

        class Host : ZallaNex.srvMain
        {
            public void StartService() { OnStart(new string[0]); }
            public void StopService() { OnStop(); }
            public void CustomCommand(int nCommand) { OnCustomCommand(nCommand); }
        }

        void WriteSettings(int nTimeInterval, EventLogEntryType enMessageLevel = EventLogEntryType.Error)
        {
            var cProperties = new CAgentServiceProperties { nTimeInterval = nTimeInterval, enMessageLevel = enMessageLevel };
            using (var stream = File.Create(sSettingsFile))
                new XmlSerializer(typeof(CAgentServiceProperties)).Serialize(stream, cProperties);
        }

        static ServiceControllerStatus Status()
        {
            return new ServiceController(sDevicesService).Status;
        }

        public void Dispose()
        {
            host.StopService();
            host.Dispose();
            File.Delete(sSettingsFile);
        }

        [Fact]
        public void StoppedDevicesServiceIsStartedAgainWithinTheInterval()
        {
            WriteSettings(200);
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Running);
            host.StartService();
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
            Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 1000));
        }

        [Fact]
        public void RunningDevicesServiceIsLeftAlone()
        {
            WriteSettings(100);
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Running);
            int nStarts = ServiceController.GetStartCount(sDevicesService);
            host.StartService();
            Thread.Sleep(600);
            Assert.Equal(nStarts, ServiceController.GetStartCount(sDevicesService));
            // The checks did run all along: a stop is caught at the next one.
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
            Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 1000));
            Assert.Equal(nStarts + 1, ServiceController.GetStartCount(sDevicesService));
        }

        [Fact]
        public void StopStopsTheChecks()
        {
            WriteSettings(100);
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Running);
            host.StartService();
            host.StopService();
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
            Thread.Sleep(500);
            Assert.Equal(ServiceControllerStatus.Stopped, Status());
        }

        [Theory]
        [InlineData(128)] // RefreshPropertiesCommand
        [InlineData(129)] // TimeIntervalChanged
        public void ChangedIntervalTakesEffectOnCommand(int nCommand)
        {
            WriteSettings(60000);
            ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
            host.StartService();
            Thread.Sleep(300);
            Assert.Equal(ServiceControllerStatus.Stopped, Status());
            WriteSettings(100);
            host.CustomCommand(nCommand);
            Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 1000));
        }

        [Fact]
        public void MessageLevelChangedCommandSetsWhatIsLogged()
        {
            string sLogDir = Path.Combine(Path.GetTempPath(), "AgentServiceTests" + Guid.NewGuid().ToString("N"));
            string sOldType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + sLogDir);
            Func<string> readLog = () => !Directory.Exists(sLogDir) ? "" :
                string.Concat(Directory.GetFiles(sLogDir, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
            try
            {
                WriteSettings(100, EventLogEntryType.Error);
                ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
                host.StartService();
                Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 1000));
                Thread.Sleep(200);
                Assert.Equal("", readLog());

                WriteSettings(100, EventLogEntryType.Warning);
                host.CustomCommand(130); // MessageLevelChanged
                ServiceController.SetStatus(sDevicesService, ServiceControllerStatus.Stopped);
                Assert.True(Wait.Until(() => readLog().Contains("is stopped; starting it."), 2000));
                Assert.True(Wait.Until(() => Status() == ServiceControllerStatus.Running, 1000));
                Thread.Sleep(200);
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
