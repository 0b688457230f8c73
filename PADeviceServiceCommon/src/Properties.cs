using System.Threading;
using SoltaBex;

namespace PADeviceServiceCommon
{
    /// <summary>
    /// Log switches and the local address on which LAN devices in server mode are awaited.
    /// </summary>
    public class CServiceOptions
    {
        public bool bLogErrors = true;
        public bool bLogWarnings = false;
        public bool bLogInformations = false;
        public bool bAutomaticIPAddressDetection = true;
        public string sServerIP = "127.000.000.001";
    }

    /// <summary>
    /// The service's two listening sockets, for clients and for virtual devices; these defaults
    /// apply while no file has been written.
    /// </summary>
    public class CNetworkConnectionProperties
    {
        public ushort usServerPortForClient = 7001;
        public ushort usServerPortForVirtualDevice = 7002;
        public bool bAutomaticIPAddressDetectionForClient = true;
        public bool bAutomaticIPAddressDetectionForVirtualDevice = true;
        public string sServerIPForClient = "127.000.000.001";
        public string sServerIPForVirtualDevice = "127.000.000.001";
    }

    public enum DetectionType
    {
        AUTO_DETECT,
        MANUAL,
        DISABLE,
        CALL_DOT_NET_REMOTING_COMPONENT,
        CALL_WEB_SERVICE
    };

    /// <summary>
    /// One device link as the manager stores it; nTimeBetweenAttempts is in milliseconds.
    /// </summary>
    public class CDeviceConnectionProperties
    {
        public string sDeviceName = "";
        public string sTag = "";
        public ConnectionType enConnectionType;
        public ushort usPortNumber;
        public string sIP = "";
        public bool bConnectAsClient;
        public string sPhoneNumber = "";
        public ModemVolume enSpeakerVolume = ModemVolume.Low;
        public ModemDialMode enDialMode = ModemDialMode.Tone;
        public DetectionType enDetectionType;
        public int nRedetectAttempts;
        public int nTimeBetweenAttempts;
        public DeviceType enDeviceType;
        public CommunicationProtocol enCommunicationProtocol;
    }

    /// <summary>
    /// One IP camera; sURL is a template whose placeholders CIPBasedCameraSupport fills in.
    /// </summary>
    public class CCamerasProperties
    {
        public string sCameraName = "";
        public bool bUseIPAddress;
        public string sServerName = "";
        public string sIP = "";
        public ushort usPortNumber;
        public string sDomain = "";
        public string sUserName = "";
        public string sPassword = "";
        public string sChannel = "";
        public string sResolution = "";
        public string sQuality = "";
        public string sURL = "";
        public bool bUseProxy;
        public string sProxyAddress = "";
        public bool bBypassOnLocal;
        public string sBypassList = "";
    }

    /// <summary>
    /// A fixed ID given to the device or client whose tag matches.
    /// </summary>
    public class CStaticIDProperties
    {
        public ushort usID;
        public string sTag = "";
    }

    /// <summary>
    /// Custom commands of the devices service; the service control manager passes user codes
    /// from 128 to 255.
    /// </summary>
    public enum CustomServiceCommand : byte
    {
        StartServiceStatusMonitoring = 128,
        StopServiceStatusMonitoring = 129,
        RestartManualDetectionDevice = 130,
        About = 131
    };

    /// <summary>
    /// Custom commands of the agent service (codes 128 to 255).
    /// </summary>
    public enum CustomAgentServiceCommand : byte
    {
        RefreshPropertiesCommand = 128,
        TimeIntervalChanged = 129,
        MessageLevelChanged = 130
    };

    /// <summary>
    /// The events that steer a service's worker thread; each resets when a wait takes it.
    /// </summary>
    public class CSyncEvents
    {
        public EventWaitHandle ExitThreadEvent = new AutoResetEvent(false);
        public EventWaitHandle ServicePausedEvent = new AutoResetEvent(false);
        public EventWaitHandle ServiceResumedEvent = new AutoResetEvent(false);
    }

    /// <summary>
    /// The agent service's settings: nTimeInterval is the time in milliseconds between two checks
    /// of the watched service; only messages at or above enMessageLevel (Error above Warning above
    /// Information) go to the event log.
    /// </summary>
    public class CAgentServiceProperties
    {
        public int nTimeInterval = 60000;
        public System.Diagnostics.EventLogEntryType enMessageLevel = System.Diagnostics.EventLogEntryType.Error;
    }
}
