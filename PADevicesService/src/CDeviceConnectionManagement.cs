/*
 * Reads device and camera settings from files in the application start-up folder, announces each
 * entry to ResponseEvent subscribers, and runs one monitoring thread per auto- or
 * manually-detected device that keeps that device's SoltaBex port open. Devices are held in a
 * table keyed by port-number text or IP text, and running jobs in a second table keyed by device
 * name. The SoltaBex callbacks and the job callbacks both find a device through these keys. Each
 * job reaches SoltaBex only through delegates that Start wires to private handlers here. Jobs are
 * steered by the CSyncEvents wait handles that Stop, RestartManualDetectionDevice,
 * ForceToDisconnect and the exception callback set. Logging goes to the Application event log,
 * gated by service options reread from file on every write.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using SoltaBex;
using PADeviceServiceCommon;

namespace PADevicesService
{
    /// <summary>
    /// Manages the connections to the configured devices and cameras.
    /// </summary>
    public class CDeviceConnectionManagement
    {
        /// <summary>
        /// Configured devices, keyed by port-number text for non-LAN links and by trimmed IP text
        /// for LAN links, with cDeviceProperty values. AttemptCountEvent and the SoltaBex callbacks
        /// rebuild the same key to find a device, so the key format must stay the same across all
        /// of them.
        /// </summary>
        private CHASHTABLE htDeviceConnection;
        /// <summary>
        /// Configured cameras, keyed by trimmed camera name. Start only announces them; no job or
        /// connection is made for a camera.
        /// </summary>
        private CHASHTABLE htCameraConnection;
        /// <summary>
        /// Running monitor jobs, keyed by trimmed device name, each holding the CSyncEvents shared
        /// with that job's thread. Stop, RestartManualDetectionDevice, ForceToDisconnect and the
        /// exception callback reach a job only through this table.
        /// </summary>
        private CHASHTABLE htWorkingThreadProperty;
        /// <summary>
        /// The single SoltaBex instance created in UpdateWorkingJobs. Every job's open, close,
        /// property and state calls, and SendTransparency, go through it.
        /// </summary>
        private SoltaBex.SoltaBex soltaBex;

        /// <summary>
        /// Delay used by devices with the None protocol. It stays 0 until DELAY is set, unlike
        /// the fixed 50 given to the RS232 presets.
        /// </summary>
        private int nDELAY;
        /// <summary>
        /// Default COM speed handed to jobs whose protocol is None or unlisted; the RS232 presets
        /// in Start ignore it.
        /// </summary>
        private int nCOMBaudRate = 115200;
        /// <summary>
        /// Modem speed for devices whose protocol is None or unlisted; the RS232 presets use 4800
        /// instead.
        /// </summary>
        private int nMODEMBaudRate = 19200;

        /// <summary>
        /// Filled from the service options file. The three Log methods refresh it before each
        /// write, and UpdateWorkingJobs reads the server address settings from it once.
        /// </summary>
        private CServiceOptions _CServiceOptions;

        /// <summary>
        /// The three steps must run in this order, because UpdateWorkingJobs reads
        /// _CServiceOptions, which UpdateServiceOptions creates. No device file is read and no job
        /// is started here; that waits for Start.
        /// </summary>
        public CDeviceConnectionManagement()
        {
            UpdateServiceOptions();
            UpdateDataViewStructure();
            UpdateWorkingJobs();
        }

        public void Dispose()
        {
        }

        #region Local Methods

        /// <summary>
        /// Create device configuration structure from device configuration properties
        /// </summary>
        private void UpdateDataViewStructure()
        {
            // Only empty tables are made here; UpdateDataView fills them each time Start runs.
            htDeviceConnection = new CHASHTABLE();

            htCameraConnection = new CHASHTABLE();
        }

        /// <summary>
        /// Read device configuration from device configuration file and update the device 
        /// configuration structure
        /// </summary>
        private void UpdateDataView()
        {
            CServiceCommon cserviceCommon = new CServiceCommon();
            // Passed by reference so the CServiceCommon helpers can hand back a message. The
            // branches below log it only when it is not blank, and the device and camera sections
            // reuse the same variable.
            object objectError = null;

            #region read device connection properties file and update device configuration structure

            CARRAYLIST listDeviceConnectionProperties = new CARRAYLIST();
            // The device table is cleared only after the file is both found and read. If either
            // step fails, the table keeps whatever an earlier Start loaded, and Start then walks
            // that older set.
            if(cserviceCommon.CheckDeviceConnectionPropertiesFileExist(Application.StartupPath, ref objectError) == true)
            {
                if(cserviceCommon.ReadDeviceConnectionPropertiesFile(Application.StartupPath, listDeviceConnectionProperties, ref objectError) == true)
                {
                    htDeviceConnection.Clear();
                    for(int i=0 ; i<listDeviceConnectionProperties.Count ; i++)
                    {
                        CDeviceConnectionProperties cdeviceConnectionProperties = (CDeviceConnectionProperties)listDeviceConnectionProperties[i];

                        // Each entry is copied into a private cDeviceProperty with its text fields
                        // trimmed, so later lookups by name or IP compare against trimmed text.
                        cDeviceProperty cdeviceProperty = new cDeviceProperty();
                        cdeviceProperty.sDeviceName = cdeviceConnectionProperties.sDeviceName.Trim();
                        cdeviceProperty.sTag = cdeviceConnectionProperties.sTag.Trim();
                        cdeviceProperty.enConnectionType = cdeviceConnectionProperties.enConnectionType;
                        cdeviceProperty.usPortNumber = cdeviceConnectionProperties.usPortNumber;
                        cdeviceProperty.sIP = cdeviceConnectionProperties.sIP.Trim();
                        cdeviceProperty.bConnectAsClient = cdeviceConnectionProperties.bConnectAsClient;
                        cdeviceProperty.sPhoneNumber = cdeviceConnectionProperties.sPhoneNumber.Trim();
                        cdeviceProperty.enModemVolume = cdeviceConnectionProperties.enSpeakerVolume;
                        cdeviceProperty.enModemDialMode = cdeviceConnectionProperties.enDialMode;
                        cdeviceProperty.enDetectionType = cdeviceConnectionProperties.enDetectionType;
                        cdeviceProperty.nRedetectAttempts = cdeviceConnectionProperties.nRedetectAttempts;
                        cdeviceProperty.nTimeBetweenAttempts = cdeviceConnectionProperties.nTimeBetweenAttempts;
                        // Run-time fields start fresh on every reload: attempt count 0 and state
                        // Unspecified, whatever they held before.
                        cdeviceProperty.nAttemptCount = 0;
                        cdeviceProperty.enCurrentState = CommunicationCurrentState.Unspecified;
                        cdeviceProperty.enDeviceType = cdeviceConnectionProperties.enDeviceType;
                        cdeviceProperty.enCommunicationProtocol = cdeviceConnectionProperties.enCommunicationProtocol;

                        // For example, COM port 3 gives the key "3", and a LAN device gets its
                        // trimmed address as written. AttemptCountEvent and
                        // soltaBex_ExceptionOccurred rebuild the key the same way. The state and
                        // data callbacks pad each LAN octet to three digits first, so they find a
                        // LAN device only if its configured address uses three-digit octets.
                        object objectDeviceKey = cdeviceProperty.usPortNumber.ToString().Trim();
                        if(cdeviceProperty.enConnectionType == ConnectionType.LAN)
                        {
                            objectDeviceKey = cdeviceProperty.sIP.Trim();
                        }
                        htDeviceConnection.Add(objectDeviceKey, cdeviceProperty);
                    }

                    // A file that exists but holds no entries still clears the table, so no device
                    // job starts; this is logged as a warning, not an error.
                    if(htDeviceConnection.Count <= 0)
                    {
                        LogWarning("Device Connection Property file is empty.");
                    }
                }
                else if(objectError.ToString().Trim().Length > 0)
                {
                    // A read failure is logged with the helper's message; a blank message logs
                    // nothing.
                    LogError(objectError.ToString());
                }
            }
            else if(objectError.ToString().Trim().Length > 0)
            {
                LogError(objectError.ToString());
            }
            else
            {
                // Reached when the existence check fails without returning a message.
                LogError("Device Connection Property file not found.");
            }

            #endregion
            #region read camera properties file and update camera configuration structure

            // The camera file is handled on its own: a missing or unreadable camera file leaves
            // the device table filled above untouched, and the reverse also holds.
            CARRAYLIST listCameraProperties = new CARRAYLIST();

            if(cserviceCommon.CheckCamerasPropertiesFileExist(Application.StartupPath, ref objectError) == true)
            {
                if(cserviceCommon.ReadCamerasPropertiesFile(Application.StartupPath, listCameraProperties, ref objectError) == true)
                {
                    htCameraConnection.Clear();
                    for(int i=0 ; i<listCameraProperties.Count ; i++)
                    {
                        CCamerasProperties ccamerasProperties = (CCamerasProperties)listCameraProperties[i];
                        // Built from the raw camera properties and used here only to produce the
                        // camera URL.
                        CIPBasedCameraSupport cipBasedCameraSupport = new CIPBasedCameraSupport(ccamerasProperties);

                        cCameraProperty cCameraProperty = new cCameraProperty();

                        cCameraProperty.sCameraName = ccamerasProperties.sCameraName.Trim();
                        cCameraProperty.sDomain = ccamerasProperties.sDomain.Trim();
                        cCameraProperty.sUserName = ccamerasProperties.sUserName.Trim();
                        cCameraProperty.sPassword = ccamerasProperties.sPassword.Trim();
                        string sURI = "";
                        // If GetURL reports invalid parameters, the camera is still added with
                        // whatever text GetURL left in sURI (it starts empty), and only a warning
                        // is logged.
                        if(!cipBasedCameraSupport.GetURL(ref sURI))
                        {
                            LogWarning(ccamerasProperties.sCameraName.Trim() + ": " + "The given URL has some invalid parameters.");
                        }
                        cCameraProperty.sURI = sURI;
                        cCameraProperty.bUseProxy = ccamerasProperties.bUseProxy;
                        cCameraProperty.bBypassOnLocal = ccamerasProperties.bBypassOnLocal;
                        cCameraProperty.sProxyAddress = ccamerasProperties.sProxyAddress.Trim();
                        cCameraProperty.sBypassList = ccamerasProperties.sBypassList.Trim();

                        // Cameras are keyed by trimmed name, unlike devices, which are keyed by
                        // port or address.
                        object objectCameraKey = cCameraProperty.sCameraName.Trim();

                        htCameraConnection.Add(objectCameraKey, cCameraProperty);
                    }

                    if(htCameraConnection.Count <= 0)
                    {
                        LogWarning("Camera Property file is empty.");
                    }
                }
                else if(objectError.ToString().Trim().Length > 0)
                {
                    LogError(objectError.ToString());
                }
            }
            else if(objectError.ToString().Trim().Length > 0)
            {
                LogError(objectError.ToString());
            }
            else
            {
                LogError("Camera Property file not found.");
            }

            #endregion
        }

        /// <summary>
        /// Define structure for holding device configuration
        /// </summary>
        private sealed class cDeviceProperty
        {
            public string sDeviceName;
            public string sTag;
            public ConnectionType enConnectionType;
            public ushort usPortNumber;
            public string sIP;
            public bool bConnectAsClient;
            public string sPhoneNumber;
            public ModemDialMode enModemDialMode;
            public ModemVolume enModemVolume;
            public DetectionType enDetectionType;
            public int nRedetectAttempts;
            public int nTimeBetweenAttempts;
            /// <summary>
            /// The last attempt number reported by this device's job through AttemptCountEvent,
            /// written on the job's thread.
            /// </summary>
            public int nAttemptCount;
            /// <summary>
            /// The last state delivered by soltaBex_ChannelStateChanged. The job does not read this
            /// field; it asks SoltaBex for the port state on each poll.
            /// </summary>
            public CommunicationCurrentState enCurrentState;
            public DeviceType enDeviceType;
            public CommunicationProtocol enCommunicationProtocol;
        }
        /// <summary>
        /// Define structure for holding camera configuration
        /// </summary>
        private sealed class cCameraProperty
        {
            public string sCameraName;
            public string sDomain;
            public string sUserName;
            public string sPassword;
            /// <summary>
            /// The URL produced by CIPBasedCameraSupport.GetURL. It may be empty if that call
            /// failed.
            /// </summary>
            public string sURI;
            public bool bUseProxy;
            public bool bBypassOnLocal;
            public string sProxyAddress;
            public string sBypassList;
        }

        /// <summary>
        /// Define structure for holding working thread configuration
        /// </summary>
        private struct WorkingThreadProperty
        {
            public string sDeviceName;
            /// <summary>
            /// The struct is copied when read from the table, but this field is a reference, so
            /// every copy still sets the same wait handles the job is waiting on.
            /// </summary>
            public CSyncEvents syncEvents;
        }

        /// <summary>
        /// Event delegates
        /// </summary>
        /// <param name="response"></param>
        public delegate void ResponseEventDelegate(CDeviceConnectionManagementResponse response);
        /// <summary>
        /// Raised by a job on each reconnect attempt with the new count; mscjc_AttemptCountEvent
        /// handles it.
        /// </summary>
        public delegate void ReattemptCountDelegate(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nAttemptCount);
        /// <summary>
        /// Shared by a job's open and close events. For non-LAN types the job passes an empty IP
        /// and false.
        /// </summary>
        public delegate void OpenCloseConnectionDelegate(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient);
        /// <summary>
        /// The port is a byte here, so the job casts its ushort port before raising the event.
        /// </summary>
        public delegate void SetPortBaudrateDelegate(ConnectionType enConnectionType, byte byPortNumber, int nBaudRateValue);
        public delegate void SetPortDelayDelegate(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue);
        public delegate void SetModemPropertyDelegate(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume);
        public delegate void SetConnectionTimeoutDelegate(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nConnectionTimeoutValue);
        /// <summary>
        /// The only delegate that returns a value; the job's poll loop branches on the state it
        /// returns.
        /// </summary>
        public delegate CommunicationCurrentState GetPortStateDelegate(ConnectionType enConnectionType, ushort usPortNumber, string sIP);
        /// <summary>
        /// Define a data structure containing data passed to the response event subscribers
        /// </summary>
        public class CDeviceConnectionManagementResponse
        {
            /// <summary>
            /// One instance is built per notification, and the b flags say which fields carry data.
            /// bAddNewDevice comes with name, tag, type, protocol and limit. bTryReconnecting comes
            /// with name and count, bCurrentStateChanged with name and state, bDataReceived with
            /// name and byData, and bExceptionOccurred with name, type and message. bAddNewCamera
            /// comes with the camera fields, and the two Completed flags carry nothing else.
            /// </summary>
            public volatile bool bDataReceived;
            public volatile bool bCurrentStateChanged;
            public volatile bool bTryReconnecting;
            public volatile bool bAddNewDevice;
            public volatile bool bAddNewCamera;
            public volatile bool bExceptionOccurred;
            public volatile bool bAddingDeviceCompleted;
            public volatile bool bAddingCameraCompleted;

            /// <summary>
            /// volatile applies to each field on its own. A reader on another thread can still see
            /// some fields of a notification set and others not yet set.
            /// </summary>
            public volatile string sDeviceName;
            public volatile string sTag;
            /// <summary>
            /// Null unless bDataReceived is set, in which case it holds a CARRAYLIST built from the
            /// received bytes.
            /// </summary>
            public volatile CARRAYLIST byData;
            public volatile CommunicationCurrentState enCommunicationState;
            /// <summary>
            /// In an add-device notification this holds the configured redetect limit; in a
            /// reconnect notification it holds the current attempt number.
            /// </summary>
            public volatile int nAttemptCount;
            public volatile ExceptionType enExceptionType;
            public volatile string sExceptionMessage;
            public volatile DeviceType enDeviceType;
            public volatile CommunicationProtocol enCommunicationProtocol;
            public volatile string sCameraName;
            public volatile string sDomain;
            public volatile string sUserName;
            public volatile string sPassword;
            public volatile string sURI;
            public volatile bool bUseProxy;
            public volatile bool bBypassOnLocal;
            public volatile string sProxyAddress;
            public volatile string sBypassList;

            public CDeviceConnectionManagementResponse()
            {
                this.Reset();
            }

            public void Reset()
            {
                bDataReceived = false;
                bCurrentStateChanged = false;
                bTryReconnecting = false;
                bAddNewDevice = false;
                bAddNewCamera = false;
                bExceptionOccurred = false;
                bAddingDeviceCompleted = false;
                bAddingCameraCompleted = false;

                sDeviceName = "";
                sTag = "";
                byData = null;
                enCommunicationState = CommunicationCurrentState.Unspecified;
                nAttemptCount = 0;
                enExceptionType = ExceptionType.None;
                sExceptionMessage = "";
                enDeviceType = DeviceType.Unspecified;
                enCommunicationProtocol = CommunicationProtocol.None;
                sCameraName = "";
                sDomain = "";
                sUserName = "";
                sPassword = "";
                sURI = "http://";
                bUseProxy = false;
                bBypassOnLocal = false;
                sProxyAddress = "http://";
                sBypassList = "";
            }
        }
        /// <summary>
        /// Create events for thread synchronization
        /// </summary>
        public class CSyncEvents
        {
            private EventWaitHandle _currentStateChangedEvent;
            private EventWaitHandle _exitThreadEvent;
            private EventWaitHandle _exceptionOccurredEvent;
            private EventWaitHandle _restartManualDetectionEvent;
            private EventWaitHandle _forceToDisconnectEvent;

            WaitHandle[] _eventArray;

            public CSyncEvents()
            {
                // All five are AutoResetEvents: one Set releases a single wait and the event then
                // clears itself, so each signal is consumed by the one job thread that waits on
                // it.
                _currentStateChangedEvent = new AutoResetEvent(false);
                _exitThreadEvent = new AutoResetEvent(false);
                _exceptionOccurredEvent = new AutoResetEvent(false);
                _restartManualDetectionEvent = new AutoResetEvent(false);
                _forceToDisconnectEvent = new AutoResetEvent(false);

                // The job does not wait on this array. CMonitorSingleConnectionJobClass builds its
                // own seven-slot array in a different order, and its WaitAny case numbers follow
                // that array.
                _eventArray = new WaitHandle[5];
                _eventArray[0] = _exitThreadEvent;
                _eventArray[1] = _currentStateChangedEvent;
                _eventArray[2] = _exceptionOccurredEvent;
                _eventArray[3] = _restartManualDetectionEvent;
                _eventArray[4] = _forceToDisconnectEvent;
            }

            public EventWaitHandle ForceToDisconnectEvent
            {
                get { return _forceToDisconnectEvent; }
            }

            public EventWaitHandle RestartManualDetectionEvent
            {
                get { return _restartManualDetectionEvent; }
            }

            public EventWaitHandle ExceptionOccurredEvent
            {
                get { return _exceptionOccurredEvent; }
            }

            public EventWaitHandle ExitThreadEvent
            {
                get { return _exitThreadEvent; }
            }

            public EventWaitHandle CurrentStateChangedEvent
            {
                get { return _currentStateChangedEvent; }
            }

            public WaitHandle[] EventArray
            {
                get { return _eventArray; }
            }
        }
        /// <summary>
        /// Monitor device connection
        /// </summary>
        public class CMonitorSingleConnectionJobClass
        {
            /// <summary>
            /// Events shared with the manager: the manager sets them and this job waits on them.
            /// </summary>
            CSyncEvents _syncEvents;
            public ConnectionType enConnectionType;
            public ushort usPortNumber;
            public string sIP;
            public bool bConnectAsClient;
            public string sPhoneNumber;
            public ModemVolume enModemVolume;
            public ModemDialMode enModemDialMode;
            public int nRedetectAttempts;
            public int nTimeBetweenAttempts;
            /// <summary>
            /// The job's private attempt counter, reset by a Connected poll or by the restart
            /// detection event. It is a separate field from cDeviceProperty.nAttemptCount, which
            /// changes only through AttemptCountEvent.
            /// </summary>
            int nAttemptCount;
            /// <summary>
            /// Start copies the speeds and delay in from the protocol presets or from the manager's
            /// properties. Later changes to the manager's properties do not reach a running job.
            /// </summary>
            public int nCOMBaudRate;
            public int nMODEMBaudRate;
            public int nDelay;

            private EventWaitHandle _eventAck;
            private EventWaitHandle _eventNack;

            WaitHandle[] _eventArray;

            /// <summary>
            /// All eight events are raised without a null check, so each one needs a handler before
            /// MonitorConnection runs. Start attaches all of them before starting the thread.
            /// </summary>
            public event ReattemptCountDelegate AttemptCountEvent;
            public event OpenCloseConnectionDelegate OpenConnectionEvent;
            public event OpenCloseConnectionDelegate CloseConnectionEvent;
            public event SetPortBaudrateDelegate SetPortBaudrateEvent;
            public event SetPortDelayDelegate SetPortDelayEvent;
            public event SetModemPropertyDelegate SetModemPropertyEvent;
            public event SetConnectionTimeoutDelegate SetConnectionTimeoutEvent;
            public event GetPortStateDelegate GetPortStateEvent;

            /// <summary>
            /// Every shared event is reset before it is used, so a signal left over from earlier
            /// does not wake the first wait.
            /// </summary>
            public CMonitorSingleConnectionJobClass(CSyncEvents cSyncEvents)
            {
                _syncEvents = cSyncEvents;

                enConnectionType = ConnectionType.None;
                usPortNumber = 0;
                sIP = "";
                bConnectAsClient = false;
                sPhoneNumber = "";
                enModemVolume = ModemVolume.Low;
                enModemDialMode = ModemDialMode.Tone;
                // Defaults of 10 attempts and 5000 ms between polls; Start overwrites both with
                // the configured values.
                nRedetectAttempts = 10;
                nTimeBetweenAttempts = 5000;
                nAttemptCount = 0;
                nCOMBaudRate = 115200;
                nMODEMBaudRate = 19200;
                nDelay = 0;

                _eventAck = new AutoResetEvent(false);
                _eventNack = new AutoResetEvent(false);

                // The slot order fixes the WaitAny results used in MonitorConnection: 0 ack, 1
                // nack, 2 exit, 3 state changed, 4 exception, 5 restart detection, 6 force
                // disconnect. Inserting or moving a handle changes which case runs.
                _eventArray = new WaitHandle[7];
                _eventArray[0] = _eventAck;
                _eventArray[1] = _eventNack;

                _syncEvents.ExitThreadEvent.Reset();
                _eventArray[2] = _syncEvents.ExitThreadEvent;

                _syncEvents.CurrentStateChangedEvent.Reset();
                _eventArray[3] = _syncEvents.CurrentStateChangedEvent;

                _syncEvents.ExceptionOccurredEvent.Reset();
                _eventArray[4] = _syncEvents.ExceptionOccurredEvent;

                _syncEvents.RestartManualDetectionEvent.Reset();
                _eventArray[5] = _syncEvents.RestartManualDetectionEvent;

                _syncEvents.ForceToDisconnectEvent.Reset();
                _eventArray[6] = _syncEvents.ForceToDisconnectEvent;
            }

            /// <summary>
            /// Loops until the exit event fires, then closes the connection once more on the way
            /// out. An exception from probing, opening or closing the port is logged and the loop goes
            /// on; one from the final close ends the thread silently through the empty catch.
            /// </summary>
            public void MonitorConnection()
            {
                try
                {
                    bool bExitThreadEvent = false;
                    bool bAttemptReconnecting = false;
                    bool bStateChanged = false;
                    
                    do
                    {
                        try
                        {
                            // Cleared on each poll, so only the state read in this poll decides
                            // whether to reconnect.
                            bStateChanged = false;

                            // Only Failed, Timeout, RetryingDialUp and Unspecified
                            // trigger a reconnect. A port in Disconnected or OutOfCoverage is left as it
                            // is, including after a forced disconnect.
                            switch(GetPortStateEvent(enConnectionType, usPortNumber, sIP))
                            {
                                // A successful connection clears the count, so a device that fails
                                // again later gets its full number of attempts back.
                                case CommunicationCurrentState.Connected:
                                    nAttemptCount = 0;
                                    break;
                                case CommunicationCurrentState.Failed:
                                    bStateChanged = true;
                                    break;
                                case CommunicationCurrentState.RetryingDialUp:
                                    bStateChanged = true;
                                    break;
                                case CommunicationCurrentState.Timeout:
                                    bStateChanged = true;
                                    break;
                                case CommunicationCurrentState.Disconnected:
                                    break;
                                case CommunicationCurrentState.Unspecified:
                                    bStateChanged = true;
                                    break;
                                case CommunicationCurrentState.OutOfCoverage:
                                    break;
                                default:
                                    break;
                            }

                            if(bStateChanged == true)
                            {
                                // With a limit of 10, attempts 1 to 10 are made. After that, polling
                                // continues without reopening until the count is reset, either by
                                // Connected or by the restart detection event.
                                if(nRedetectAttempts > 0)
                                {
                                    // With nRedetectAttempts 3 and 5000 ms between polls, a dead
                                    // port is reopened at roughly 0, 5 and 10 seconds and after
                                    // that only polled.
                                    if(nAttemptCount < nRedetectAttempts)
                                    {
                                        bAttemptReconnecting = true;
                                    }
                                    else
                                    {
                                        bAttemptReconnecting = false;
                                    }
                                }
                                else
                                {
                                    // A limit of 0 or less means no limit: every poll that sees a
                                    // reconnect state tries again.
                                    bAttemptReconnecting = true;
                                }

                                if(bAttemptReconnecting == true)
                                {
                                    // With no limit, the count rises on each failing poll and
                                    // stops at Int32.MaxValue instead of wrapping to a negative
                                    // number.
                                    if(nAttemptCount < Int32.MaxValue)
                                    {
                                        nAttemptCount++;
                                    }
                                    // Raised before the port is touched, so subscribers learn of
                                    // attempt n even if the open below throws.
                                    AttemptCountEvent(enConnectionType, usPortNumber, sIP, nAttemptCount);
                                    Application.DoEvents();

                                    // Each branch sets the delay and the connection timeout before
                                    // it opens the port. COM and MODEM also set their baud rate,
                                    // and MODEM also sets its dial properties. The connection
                                    // timeout reuses nTimeBetweenAttempts, the same interval the
                                    // loop waits between polls.
                                    switch (enConnectionType)
                                    {
                                        case ConnectionType.LAN:
                                            SetPortDelayEvent(ConnectionType.LAN, usPortNumber, sIP, nDelay);
                                            SetConnectionTimeoutEvent(ConnectionType.LAN, usPortNumber, sIP, nTimeBetweenAttempts);
                                            OpenConnectionEvent(ConnectionType.LAN, usPortNumber, sIP, bConnectAsClient);
                                            break;
                                        case ConnectionType.COM:
                                            SetPortDelayEvent(ConnectionType.COM, usPortNumber, "", nDelay);
                                            SetConnectionTimeoutEvent(ConnectionType.COM, usPortNumber, "", nTimeBetweenAttempts);
                                            // The port is cast to byte for the baud rate and modem
                                            // calls, so only its low eight bits are passed: port 3
                                            // stays 3, but port 300 becomes 44.
                                            SetPortBaudrateEvent(ConnectionType.COM, (byte)usPortNumber, nCOMBaudRate);
                                            OpenConnectionEvent(ConnectionType.COM, usPortNumber, "", false);
                                            break;
                                        case ConnectionType.MODEM:
                                            SetPortDelayEvent(ConnectionType.MODEM, usPortNumber, "", nDelay);
                                            SetConnectionTimeoutEvent(ConnectionType.MODEM, usPortNumber, "", nTimeBetweenAttempts);
                                            SetPortBaudrateEvent(ConnectionType.MODEM, (byte)usPortNumber, nMODEMBaudRate);
                                            SetModemPropertyEvent((byte)usPortNumber, sPhoneNumber, enModemDialMode, enModemVolume);
                                            OpenConnectionEvent(ConnectionType.MODEM, usPortNumber, "", false);
                                            break;
                                    
                                        // A None or unlisted type opens nothing, but the attempt
                                        // count above has already gone up and been reported.
                                        case ConnectionType.None:
                                            goto default;
                                        default:
                                            break;

                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // The thread goes on: the next poll probes and reopens the port again
                            LogError(exception.ToString());
                        }
                        
                        Application.DoEvents();

                        // Waits up to nTimeBetweenAttempts ms. A timeout returns
                        // WaitHandle.WaitTimeout, which matches no case, so the loop simply polls
                        // again. The state-changed (3) and exception (4) signals also match no
                        // case; they only cut the wait short.
                        switch (WaitHandle.WaitAny(_eventArray, nTimeBetweenAttempts, true))
                        {
                            // The exit signal is seen only here, so a job stops only after
                            // finishing its current poll and wait.
                            case 2: //exit thread event
                                bExitThreadEvent = true;
                                break;
                            // Lets a device that used up its attempts try again: the count returns
                            // to 0, so up to nRedetectAttempts new attempts follow. With no limit
                            // there is no count to clear.
                            case 5: //restart detection event
                                if(nRedetectAttempts > 0)
                                {
                                    nAttemptCount = 0;
                                }
                                break;
                            // Closes the port but keeps the job running; a failure while closing
                            // is logged and the loop goes on.
                            case 6://force to disconnect event
                                try
                                {
                                    switch (enConnectionType)
                                    {
                                        case ConnectionType.LAN:
                                            CloseConnectionEvent(enConnectionType, usPortNumber, sIP, bConnectAsClient);
                                            break;
                                        case ConnectionType.COM:
                                            goto default;
                                        case ConnectionType.DialUpModem:
                                            goto default;
                                        case ConnectionType.MODEM:
                                            goto default;
                                        default:
                                            CloseConnectionEvent(enConnectionType, usPortNumber, "", false);
                                            break;
                                    }
                                }
                                catch (Exception exception)
                                {
                                    LogError(exception.ToString());
                                }
                                break;
                            case 0://ack event
                                break;
                            case 1://nck event
                                break;
                        }
                        Application.DoEvents();
                    } while (bExitThreadEvent == false);

                    // After the exit signal, the port is closed using the same LAN-versus-other
                    // split as the forced disconnect.
                    switch (enConnectionType)
                    {
                       case ConnectionType.LAN:
                            CloseConnectionEvent(enConnectionType, usPortNumber, sIP, bConnectAsClient);
                            break;
                        case ConnectionType.COM:
                            goto default;
                        case ConnectionType.DialUpModem:
                            goto default;
                        case ConnectionType.MODEM:
                            goto default;
                        default:
                            CloseConnectionEvent(enConnectionType, usPortNumber, "", false);
                            break;
                    }
                    Application.DoEvents();
                }
                catch
                {
                    return;
                }
            }

            /// <summary>
            /// Written straight to the event log: the job has no reference to the manager's LogError.
            /// </summary>
            private void LogError(string sMessage)
            {
                try
                {
                    // Error entries are written here whatever the service's bLogErrors option
                    // says, since the job cannot see those options.
                    using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                    {
                        eventlog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
                    }
                }
                catch
                {
                }
            }
        }

        #endregion

        #region GetSet Methods

        /// <summary>
        /// Applies only to devices whose protocol is None or unlisted. It must be set before
        /// Start, because each job copies the value when it is created.
        /// </summary>
        public int COMBaudRate
        {
            get
            {
                return nCOMBaudRate;
            }
            set
            {
                nCOMBaudRate = value;
            }
        }

        /// <summary>
        /// Same rule as COMBaudRate: each None-protocol job reads it once at Start, so a later
        /// change does not reach running jobs.
        /// </summary>
        public int MODEMBaudRate
        {
            get
            {
                return nMODEMBaudRate;
            }
            set
            {
                nMODEMBaudRate = value;
            }
        }

        /// <summary>
        /// Copied into None-protocol jobs at Start and passed to SetPortDelay before every
        /// reconnect attempt those jobs make.
        /// </summary>
        public int DELAY
        {
            get
            {
                return nDELAY;
            }
            set
            {
                nDELAY = value;
            }
        }

        #endregion

        #region Global Methods

        /// <summary>
        /// Start SoltaBex Artifacts and updated device configuration structure
        /// </summary>
        public void Start(int nNumberOfDevice)
        {
            try
            {
                // Once this table is cleared, jobs started by an earlier Start can no longer be
                // reached through Stop, RestartManualDetectionDevice or ForceToDisconnect.
                htWorkingThreadProperty.Clear();

                UpdateDataView();//read device configuration from device configuration file and updated device configuration structure
                Application.DoEvents();

                int nCounter = 0;
                foreach (DictionaryEntry de in htDeviceConnection)
                {
                    // nNumberOfDevice caps how many jobs start, and -1 means no cap. Only started
                    // devices are counted, so disabled entries do not use up the cap. With 2 and
                    // three manual devices, the loop breaks on the third. With 0, or any negative
                    // value other than -1, it breaks on the first entry and starts none.
                    if (nCounter >= nNumberOfDevice)
                    {
                        if (nNumberOfDevice != -1)
                        {
                            break;
                        }
                    }

                    cDeviceProperty cDeviceProperty = (cDeviceProperty)de.Value;

                    switch (cDeviceProperty.enDetectionType)
                    {
                        // AUTO_DETECT and MANUAL devices are treated alike here: both are
                        // announced and both get a monitoring job.
                        case DetectionType.AUTO_DETECT:
                        //fall thru
                        case DetectionType.MANUAL:
                            CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();
                            response.sDeviceName = cDeviceProperty.sDeviceName;
                            response.sTag = cDeviceProperty.sTag;
                            response.bAddNewDevice = true;
                            // Here nAttemptCount carries the configured redetect limit, not an
                            // attempt count.
                            response.nAttemptCount = cDeviceProperty.nRedetectAttempts;
                            response.enDeviceType = cDeviceProperty.enDeviceType;
                            response.enCommunicationProtocol = cDeviceProperty.enCommunicationProtocol;

                            // Raised before the job's thread exists, so the add notification for a
                            // device comes before any reconnect notification for it. ResponseEvent
                            // has no null check: with no subscriber this throws, Start's catch
                            // logs it, and no further device is started.
                            ResponseEvent(response);
                            Application.DoEvents();

                            WorkingThreadProperty wtp = new WorkingThreadProperty();
                            wtp.sDeviceName = cDeviceProperty.sDeviceName;
                            // Each job gets its own CSyncEvents, so a signal sent to one device's
                            // job does not wake another.
                            wtp.syncEvents = new CSyncEvents();
                            CMonitorSingleConnectionJobClass mscjc = new CMonitorSingleConnectionJobClass(wtp.syncEvents);
                            // The RS232 presets set the COM speed to the named rate, the modem
                            // speed to 4800 and the delay to 50. Any other protocol takes
                            // COMBaudRate, MODEMBaudRate and DELAY as set on the manager.
                            switch (cDeviceProperty.enCommunicationProtocol)
                            {
                                case CommunicationProtocol.RS232_9600:
                                    mscjc.nCOMBaudRate = 9600;
                                    mscjc.nMODEMBaudRate = 4800;
                                    mscjc.nDelay = 50;
                                    break;
                                case CommunicationProtocol.RS232_19200:
                                    mscjc.nCOMBaudRate = 19200;
                                    mscjc.nMODEMBaudRate = 4800;
                                    mscjc.nDelay = 50;
                                    break;
                                case CommunicationProtocol.RS232_38400:
                                    mscjc.nCOMBaudRate = 38400;
                                    mscjc.nMODEMBaudRate = 4800;
                                    mscjc.nDelay = 50;
                                    break;
                                case CommunicationProtocol.RS232_57600:
                                    mscjc.nCOMBaudRate = 57600;
                                    mscjc.nMODEMBaudRate = 4800;
                                    mscjc.nDelay = 50;
                                    break;
                                case CommunicationProtocol.None://fall thru
                                    goto default;
                                default:
                                    mscjc.nCOMBaudRate = COMBaudRate;
                                    mscjc.nMODEMBaudRate = MODEMBaudRate;
                                    mscjc.nDelay = DELAY;
                                    break;
                            }
                            // All eight job events are wired before the thread starts, because the
                            // job raises them without null checks from its first poll.
                            mscjc.AttemptCountEvent +=new ReattemptCountDelegate(mscjc_AttemptCountEvent);
                            mscjc.OpenConnectionEvent +=new OpenCloseConnectionDelegate(mscjc_OpenConnectionEvent);
                            mscjc.CloseConnectionEvent +=new OpenCloseConnectionDelegate(mscjc_CloseConnectionEvent);
                            mscjc.SetPortBaudrateEvent +=new SetPortBaudrateDelegate(mscjc_SetPortBaudrateEvent);
                            mscjc.SetPortDelayEvent +=new SetPortDelayDelegate(mscjc_SetPortDelayEvent);
                            mscjc.SetModemPropertyEvent +=new SetModemPropertyDelegate(mscjc_SetModemPropertyEvent);
                            mscjc.SetConnectionTimeoutEvent +=new SetConnectionTimeoutDelegate(mscjc_SetConnectionTimeoutEvent);
                            mscjc.GetPortStateEvent +=new GetPortStateDelegate(mscjc_GetPortStateEvent);

                            // The job keeps its own copies of these configuration values; a later
                            // reload of the files does not change a running job.
                            mscjc.enConnectionType = cDeviceProperty.enConnectionType;
                            mscjc.usPortNumber = cDeviceProperty.usPortNumber;
                            mscjc.sIP = cDeviceProperty.sIP;
                            mscjc.bConnectAsClient = cDeviceProperty.bConnectAsClient;
                            mscjc.sPhoneNumber = cDeviceProperty.sPhoneNumber;
                            mscjc.enModemVolume = cDeviceProperty.enModemVolume;
                            mscjc.enModemDialMode = cDeviceProperty.enModemDialMode;
                            mscjc.nRedetectAttempts = cDeviceProperty.nRedetectAttempts;
                            mscjc.nTimeBetweenAttempts = cDeviceProperty.nTimeBetweenAttempts;

                            // One dedicated thread per device runs MonitorConnection until its
                            // exit event is set. A new Thread is a foreground thread unless
                            // IsBackground is set.
                            Thread t = new Thread(new ThreadStart(mscjc.MonitorConnection));
                            t.Start();
                            Application.DoEvents();

                            object objectWorkingThreadPropertyKey = wtp.sDeviceName.Trim();
                            // The job is registered under its trimmed device name only after its
                            // thread has started. ForceToDisconnect and the exception callback
                            // build the same key.
                            htWorkingThreadProperty.Add(objectWorkingThreadPropertyKey, wtp);

                            nCounter++;

                            break;
                        // DISABLE and the two remote-call types neither announce the device nor
                        // start a job, and they do not count toward nNumberOfDevice.
                        case DetectionType.DISABLE:
                            //do nothing
                            break;
                        case DetectionType.CALL_DOT_NET_REMOTING_COMPONENT:
                            break;
                        case DetectionType.CALL_WEB_SERVICE:
                            break;
                    }
                    Application.DoEvents();
                }

                // Sent once after the device loop, even when no device was started, so subscribers
                // can tell that the device list is complete.
                CDeviceConnectionManagementResponse response_AddingDeviceCompleted = new CDeviceConnectionManagementResponse();
                response_AddingDeviceCompleted.bAddingDeviceCompleted = true;

                ResponseEvent(response_AddingDeviceCompleted);
                Application.DoEvents();

                //
                //adding camera
                //
                foreach (DictionaryEntry de in htCameraConnection)
                {
                    cCameraProperty cCameraProperty = (cCameraProperty)de.Value;

                    CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();

                    response.sCameraName = cCameraProperty.sCameraName;
                    response.sDomain = cCameraProperty.sDomain.Trim();
                    response.sUserName = cCameraProperty.sUserName.Trim();
                    response.sPassword = cCameraProperty.sPassword.Trim();
                    response.sURI = cCameraProperty.sURI;
                    response.bUseProxy = cCameraProperty.bUseProxy;
                    response.bBypassOnLocal = cCameraProperty.bBypassOnLocal;
                    response.sProxyAddress = cCameraProperty.sProxyAddress.Trim();
                    response.sBypassList = cCameraProperty.sBypassList.Trim();

                    response.bAddNewCamera = true;

                    ResponseEvent(response);
                    Application.DoEvents();
                }

                // Sent after every camera has been announced. An exception earlier in Start skips
                // both completion notices.
                CDeviceConnectionManagementResponse response_AddingCameraCompleted = new CDeviceConnectionManagementResponse();
                response_AddingCameraCompleted.bAddingCameraCompleted = true;

                ResponseEvent(response_AddingCameraCompleted);
                Application.DoEvents();
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        /// <summary>
        /// The job handlers below run on the calling job's own thread and forward straight to the
        /// shared SoltaBex instance.
        /// </summary>
        private void mscjc_SetConnectionTimeoutEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nConnectionTimeoutValue)
        {
            soltaBex.SetConnectionTimeout(enConnectionType, usPortNumber, sIP, nConnectionTimeoutValue);
        }

        private CommunicationCurrentState mscjc_GetPortStateEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            return soltaBex.GetPortState(enConnectionType, usPortNumber, sIP);
        }

        private void mscjc_SetModemPropertyEvent(byte byPortNumber, string sPhoneNumber, ModemDialMode enModemDialMode, ModemVolume enModemVolume)
        {
            soltaBex.SetModemProperty(byPortNumber, sPhoneNumber, enModemDialMode, enModemVolume);
        }

        private void mscjc_SetPortDelayEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue)
        {
                soltaBex.SetPortDelay(enConnectionType, usPortNumber, sIP, nDelayValue);
        }

        private void mscjc_SetPortBaudrateEvent(ConnectionType enConnectionType, byte byPortNumber, int nBaudRateValue)
        {
            soltaBex.SetPortBaudrate(enConnectionType, byPortNumber, nBaudRateValue);
        }

        /// <summary>
        /// LAN closes by address and client role; every other type closes by port number cast to
        /// byte.
        /// </summary>
        private void mscjc_CloseConnectionEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            switch (enConnectionType)
            {
                case ConnectionType.LAN:
                    soltaBex.CloseConnection(enConnectionType, usPortNumber, sIP, bConnectAsClient);
                    break;
                case ConnectionType.COM://fall thru
                    goto case ConnectionType.MODEM;
                case ConnectionType.DialUpModem://fall thru
                    goto case ConnectionType.MODEM;
                case ConnectionType.PCMCIA://fall thru
                    goto case ConnectionType.MODEM;
                case ConnectionType.MODEM:
                default:
                    soltaBex.CloseConnection(enConnectionType, (byte)usPortNumber);
                    break;
            }
        }

        /// <summary>
        /// Only LAN, COM and MODEM types open anything. A dial-up modem and unlisted
        /// types are ignored.
        /// </summary>
        private void mscjc_OpenConnectionEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            switch (enConnectionType)
            {
                case ConnectionType.LAN:
                    {
                        soltaBex.OpenConnection(enConnectionType, usPortNumber, sIP, bConnectAsClient);
                    }
                    break;
                case ConnectionType.COM://fall thru
                    goto case ConnectionType.MODEM;
                case ConnectionType.DialUpModem:
                    break;
                case ConnectionType.MODEM:
                     soltaBex.OpenConnection(enConnectionType, (byte)usPortNumber);
                    break;
            }
        }

        /// <summary>
        /// Runs on the job's thread. The key is rebuilt from the trimmed, unpadded IP or from the
        /// port text, which matches the configured key as is, because the job got both values from
        /// the configuration.
        /// </summary>
        private void mscjc_AttemptCountEvent(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nAttemptCount)
        {
            try
            {
                object objectDeviceKey = usPortNumber.ToString().Trim();
                if (enConnectionType == ConnectionType.LAN)
                {
                    objectDeviceKey = sIP.Trim();
                }

                object objectCurrentDeviceValue = null;
                if (htDeviceConnection.Value(objectDeviceKey, ref objectCurrentDeviceValue))
                {
                    ((cDeviceProperty)objectCurrentDeviceValue).nAttemptCount = nAttemptCount;

                    // Reports the attempt as bTryReconnecting with the current count. A device not
                    // found in the table is skipped and nothing is logged.
                    CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();
                    response.sDeviceName = ((cDeviceProperty)objectCurrentDeviceValue).sDeviceName;
                    response.bTryReconnecting = true;
                    response.nAttemptCount = nAttemptCount;

                    ResponseEvent(response);
                    Application.DoEvents();
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        /// <summary>
        /// Stop SoltaBex Artifacts
        /// </summary>
        public void Stop()
        {
            try
            {
                // Sets each job's exit event and returns without waiting. Each thread ends once
                // its current wait returns, closing its port on the way out. The table is not
                // cleared here; Start clears it.
                foreach (DictionaryEntry de in htWorkingThreadProperty)
                {
                    WorkingThreadProperty wtp = (WorkingThreadProperty)de.Value;
                    wtp.syncEvents.ExitThreadEvent.Set();
                    Application.DoEvents();
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        /// <summary>
        /// Pause and Resume only pump pending window messages; running jobs keep polling and
        /// reconnecting.
        /// </summary>
        public void Pause()
        {
            try
            {
                Application.DoEvents();
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        public void Resume()
        {
            try
            {
                Application.DoEvents();
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        public void RestartManualDetectionDevice()
        {
            try
            {
                // Signals every job, auto-detect ones included, to clear its attempt count; a job
                // with no redetect limit ignores the signal.
                foreach (DictionaryEntry de in htWorkingThreadProperty)
                {
                    WorkingThreadProperty wtp = (WorkingThreadProperty)de.Value;
                    wtp.syncEvents.RestartManualDetectionEvent.Set();
                    Application.DoEvents();
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }
        /// <summary>
        /// Send Transparency Data (ie, any data supplied from custome App) out through port or IP address
        /// </summary>
        /// <param name="sDeviceName"></param>
        /// <param name="byData"></param>
        public void SendTransparency(string sDeviceName, byte[] byData)
        {
            try
            {
                // Matches the name exactly and case-sensitively, and the argument is not trimmed,
                // although stored names are. The first device with a matching name gets the data
                // and the loop stops. An unknown name sends nothing and logs nothing.
                foreach (DictionaryEntry de in htDeviceConnection)
                {
                    cDeviceProperty cDeviceProperty = (cDeviceProperty)de.Value;
                    if (cDeviceProperty.sDeviceName.Equals(sDeviceName))
                    {
                        switch(cDeviceProperty.enConnectionType)
                        {
                            // LAN sends by port and address; every other type sends by port cast
                            // to byte.
                            case ConnectionType.LAN:
                                soltaBex.SendData(cDeviceProperty.enConnectionType, cDeviceProperty.usPortNumber, cDeviceProperty.sIP, byData);
                                break;
                            case ConnectionType.COM://fall thru
                                goto case ConnectionType.MODEM;
                            case ConnectionType.DialUpModem://fall thru
                                goto case ConnectionType.MODEM;
                            case ConnectionType.PCMCIA://fall thru
                                goto case ConnectionType.MODEM;
                            case ConnectionType.MODEM:
                            default:
                                soltaBex.SendData(cDeviceProperty.enConnectionType, (byte)cDeviceProperty.usPortNumber, byData);
                                break;

                        }

                        Application.DoEvents();
                        break;
                    }
                    Application.DoEvents();
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        /// <summary>
        /// Raised synchronously from Start, from job threads through AttemptCountEvent, and from
        /// the SoltaBex callbacks, so subscribers may be called on several threads.
        /// </summary>
        public event ResponseEventDelegate ResponseEvent;
        /// <summary>
        /// Client (Monitor) Force Port or IP address to disconnect SoltaBex
        /// </summary>
        /// <param name="sDeviceName"></param>
        public void ForceToDisconnect(string sDeviceName)
        {
            try
            {
                // Looks up the job by trimmed name; an unknown name does nothing. The job closes
                // its port when it next wakes but keeps running.
                object objectWorkingThreadProperty = sDeviceName.Trim();
                object objectCurrentWorkingThreadPropertyValue = null;
                if (htWorkingThreadProperty.Value(objectWorkingThreadProperty, ref objectCurrentWorkingThreadPropertyValue) == true)
                {
                    ((WorkingThreadProperty)objectCurrentWorkingThreadPropertyValue).syncEvents.ForceToDisconnectEvent.Set();
                    Application.DoEvents();
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }
        /// <summary>
        /// Write Error Log
        /// </summary>
        /// <param name="sMessage"></param>
        public void LogError(string sMessage)
        {
            // The options are reread from file before each write, so a change to the log switches
            // in the file takes effect without a restart.
            RefreshServiceOptions();

            if (_CServiceOptions.bLogErrors == true)
            {
                try
                {
                    // Any failure writing to the event log is swallowed here rather than passed to
                    // the caller.
                    using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                    {
                        eventlog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Write Warning Log
        /// </summary>
        /// <param name="sMessage"></param>
        public void LogWarning(string sMessage)
        {
            RefreshServiceOptions();

            if (_CServiceOptions.bLogWarnings == true)
            {
                try
                {
                    using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                    {
                        eventlog.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning, 1);
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Write Information Log
        /// </summary>
        /// <param name="sMessage"></param>
        public void LogInformation(string sMessage)
        {
            RefreshServiceOptions();

            // Same pattern as LogError, using the information switch and entry type.
            if (_CServiceOptions.bLogInformations == true)
            {
                try
                {
                    using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                    {
                        eventlog.WriteEntry(sMessage.Trim(), EventLogEntryType.Information, 1);
                    }
                }
                catch
                {
                }
            }
        }

        private void UpdateServiceOptions()
        {
            // The options object is created once; later refreshes fill this same object rather
            // than replacing it.
            _CServiceOptions = new CServiceOptions();

            RefreshServiceOptions();
        }

        private void RefreshServiceOptions()
        {
            CServiceCommon cserviceCommon = new CServiceCommon();

            object objectError = null;
            if (cserviceCommon.CheckServiceOptionsFileExist(Application.StartupPath, ref objectError) == true)
            {
                if (cserviceCommon.ReadServiceOptionsFile(Application.StartupPath, _CServiceOptions, ref objectError) == false)
                {
                    // Problems are written straight to the event log instead of through LogError,
                    // because LogError calls this method and would recurse.
                    if (objectError.ToString().Trim().Length > 0)
                    {
                        try
                        {
                            using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                            {
                                eventlog.WriteEntry(objectError.ToString().Trim(), EventLogEntryType.Error, 1);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else
            {
                if (objectError.ToString().Trim().Length > 0)
                {
                    try
                    {
                        using (EventLog eventlog = new EventLog("Application", ".", "PADevicesService"))
                        {
                            eventlog.WriteEntry(objectError.ToString().Trim(), EventLogEntryType.Error, 1);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Initialize and create instance for the SoltaBex class
        /// </summary>
        private void UpdateWorkingJobs()
        {
            // Created once per manager and reused by every Start. The server address mode and IP
            // are applied only here, from the options read in the constructor, so later changes to
            // them in the file are not reapplied.
            soltaBex = new SoltaBex.SoltaBex();

            soltaBex.SetServerProperty(_CServiceOptions.bAutomaticIPAddressDetection, _CServiceOptions.sServerIP);
            // All three callbacks share one delegate type with a CSendReceivedData argument; which
            // fields matter depends on the callback.
            soltaBex.ChannelStateChanged += new SoltaBex.DataReceivedEventDelegate(soltaBex_ChannelStateChanged);
            soltaBex.DataReceivedEvent += new SoltaBex.DataReceivedEventDelegate(soltaBex_DataReceivedEvent);
            soltaBex.ExceptionOccurred += new SoltaBex.DataReceivedEventDelegate(soltaBex_ExceptionOccurred);

            // Start clears this table first thing, so it must exist before Start is called.
            htWorkingThreadProperty = new CHASHTABLE();
        }
        /// <summary>
        /// This function is used to check if the exceptions are thrown
        /// </summary>
        /// <param name="cReceivedDataObject"></param>
        /// <version>19-02-2011 : VERSION 1.0.0.0</version>
        private void soltaBex_ExceptionOccurred(CSendReceivedData cReceivedDataObject)
        {
            try
            {
                //General Error Log
                string sMessage = "Exception Source: ";
                // The source line names the link: type, address and port for LAN, and type and
                // port for other links.
                switch (cReceivedDataObject.enConnectionType)
                {
                    case ConnectionType.LAN:
                        sMessage += cReceivedDataObject.enConnectionType.ToString() + ", " + cReceivedDataObject.sIP + ", " + cReceivedDataObject.usPortNumber.ToString() + "\n";
                        break;
                    default:
                         sMessage += cReceivedDataObject.enConnectionType.ToString() + ", " + cReceivedDataObject.usPortNumber.ToString()  + "\n";
                        break;
                }
                sMessage += "Exception Type: " + cReceivedDataObject.enExceptionType.ToString() + "\n";
                sMessage += "Exception Message: " + cReceivedDataObject.sExceptionMessage + "\n";
                // Goes through LogError, so it is written only when bLogErrors is on, and before
                // the device lookup, so exceptions from unconfigured ports are logged too.
                LogError(sMessage);

                //Per device exception checking
                object objectDeviceKey = cReceivedDataObject.usPortNumber.ToString().Trim();
                // The LAN key here is the trimmed address without padding, unlike in the state and
                // data callbacks.
                if (cReceivedDataObject.enConnectionType == ConnectionType.LAN)
                {
                    objectDeviceKey = cReceivedDataObject.sIP.Trim();
                }

                object objectCurrentDeviceValue = null;
                if (htDeviceConnection.Value(objectDeviceKey, ref objectCurrentDeviceValue))
                {
                    CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();
                    response.sDeviceName = ((cDeviceProperty)objectCurrentDeviceValue).sDeviceName;
                    response.bExceptionOccurred = true;
                    response.enExceptionType = cReceivedDataObject.enExceptionType;
                    response.sExceptionMessage = cReceivedDataObject.sExceptionMessage;

                    ResponseEvent(response);
                    Application.DoEvents();

                    object objectWorkingThreadPropertyKey = ((cDeviceProperty)objectCurrentDeviceValue).sDeviceName.Trim();
                    object objectCurrentWorkingThreadPropertyValue = null;
                    // Setting ExceptionOccurredEvent only cuts the job's wait short so it checks
                    // the port state at once; the job takes no other action on it.
                    if (htWorkingThreadProperty.Value(objectWorkingThreadPropertyKey, ref objectCurrentWorkingThreadPropertyValue))
                    {
                        ((WorkingThreadProperty)objectCurrentWorkingThreadPropertyValue).syncEvents.ExceptionOccurredEvent.Set();
                        Application.DoEvents();
                    }
                }
            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }
        /// <summary>
        /// This function is used to check if the state has been changed
        /// </summary>
        /// <param name="cReceivedDataObject"></param>
        /// <version>19-02-2011 : VERSION 1.0.0.0</version>
        private void soltaBex_ChannelStateChanged(CSendReceivedData cReceivedDataObject)
        {
            try
            {
                // Records the new state on the matching device before notifying subscribers; a
                // port or address not in the table is ignored.
                object objectDeviceKey = cReceivedDataObject.usPortNumber.ToString().Trim();
                if (cReceivedDataObject.enConnectionType == ConnectionType.LAN)
                {
                    // A lost link is reported with the remote address as SoltaBex reads it, unpadded
                    string[] arrayIP = cReceivedDataObject.sIP.Trim().Split('.');
                    objectDeviceKey = arrayIP[0].PadLeft(3, '0') + "." + arrayIP[1].PadLeft(3, '0') + "." + arrayIP[2].PadLeft(3, '0') + "." + arrayIP[3].PadLeft(3, '0');
                }

                object objectCurrentDeviceValue = null;
                if (htDeviceConnection.Value(objectDeviceKey, ref objectCurrentDeviceValue))
                {
                    ((cDeviceProperty)objectCurrentDeviceValue).enCurrentState = cReceivedDataObject.enCurrentState;

                    CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();
                    response.sDeviceName = ((cDeviceProperty)objectCurrentDeviceValue).sDeviceName;
                    response.bCurrentStateChanged = true;
                    response.enCommunicationState = cReceivedDataObject.enCurrentState;

                    // The job's wait is not signalled here; the job sees the new state at its next
                    // poll.
                    ResponseEvent(response);
                    Application.DoEvents();
                }
            }
            catch (Exception exception)
            {
                LogError(exception.ToString());
            }

        }
        /// <summary>
        /// This function is used to retrieve data received
        /// </summary>
        /// <param name="cReceivedDataObject"></param>
        /// <version>19-02-2011 : VERSION 1.0.0.0</version>
        private void soltaBex_DataReceivedEvent(CSendReceivedData cReceivedDataObject)
        {
            try
            {
                object objectDeviceKey = cReceivedDataObject.usPortNumber.ToString().Trim();
                if (cReceivedDataObject.enConnectionType == ConnectionType.LAN)
                {
                    string[] arrayIP = cReceivedDataObject.sIP.Trim().Split('.');
                    // The same three-digit padding as the state callback, so both callbacks find
                    // the same device for a given sender.
                    objectDeviceKey = arrayIP[0].PadLeft(3, '0') + "." + arrayIP[1].PadLeft(3, '0') + "." + arrayIP[2].PadLeft(3, '0') + "." + arrayIP[3].PadLeft(3, '0');
                }

                object objectCurrentDeviceValue = null;
                if (htDeviceConnection.Value(objectDeviceKey, ref objectCurrentDeviceValue))
                {
                    CDeviceConnectionManagementResponse response = new CDeviceConnectionManagementResponse();
                    response.sDeviceName = ((cDeviceProperty)objectCurrentDeviceValue).sDeviceName;
                    response.bDataReceived = true;
                    // The received bytes are wrapped in a new CARRAYLIST on each delivery. Data
                    // from a port or address that is not in the table is dropped without logging.
                    response.byData = new CARRAYLIST(cReceivedDataObject.byData);

                    ResponseEvent(response);
                    Application.DoEvents();
                }

            }
            catch (System.Exception exception)
            {
                LogError(exception.ToString());
            }
        }

        #endregion
    }
}
