/*
 * Gives callers one front object over three transports, a serial RS232/RS422 channel, a modem and
 * a local network, each held in its own field. Calls such as OpenConnection, SendData and
 * CloseConnection read the ConnectionType of a CSendReceivedData and route to the matching
 * transport, passing the port number and, for LAN only, the IP address. Going the other way, the
 * constructor subscribes to each transport's data, state and exception events. Each one is
 * repackaged into a new CSendReceivedData tagged with its connection type and raised through one
 * of this class's three events. Connection types other than LAN, COM and MODEM fall through every
 * switch and are ignored.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;

namespace SoltaBex
{
    /// <summary>
    /// The one signature shared by all three public events of CDeviceConnection, so subscribers
    /// tell data, state changes and errors apart only by which event fired and which fields of the
    /// object are set.
    /// </summary>
    public delegate void DataReceivedEventDelegate(CSendReceivedData cReceivedDataObject);
    public enum DeviceType : ushort
    {
        Unspecified = 0,
        CalviTroDevices_PxSeries = 1,
        InOutControl = 100,
        Jeton = 200,
        Parking = 300,
        DisplayBoard1to3Color = 400,
        FullColorDisplayBoard = 500,
        ExchangeRateDisplayBoard = 600,
        QueueSystem = 700,
        ElectronicPurse = 800,
        FuelAndGasoline = 900,
        Tiara = 1000,
        VirtualDevice = 2000
    };
    /// <summary>
    /// Members are distinct single bits, yet every switch below compares against one member, so a
    /// combined value such as LAN | COM matches no case and the call does nothing.
    /// </summary>
    public enum ConnectionType : byte
    {
        None = 0x0,
        LAN = 0x1,
        COM = 0x2,
        MODEM = 0x4,
        LPT = 0x8,
        USB = 0x10,
        LINK = 0x20,
        DialUpModem = 0x40,
        PCMCIA = 0x80
    };
    /// <summary>
    /// The RS232_ members name baud rates in their text, but their numeric values are ordinals 6 to
    /// 9, not the rates themselves.
    /// </summary>
    public enum CommunicationProtocol : byte
    {
        CustomizedLAP_D = 0,
        TransparentTypeA = 1,
        TransparentTypeB = 2,
        TransparentTypeC = 3,
        TransparentTypeD = 4,
        None = 5,
        RS232_9600 = 6,
        RS232_19200 = 7,
        RS232_38400 = 8,
        RS232_57600 = 9
    };
    /// <summary>
    /// Reported to subscribers as enCurrentState through ChannelStateChanged and returned by
    /// GetPortState, which yields Unspecified when the connection type is not routed.
    /// </summary>
    public enum CommunicationCurrentState : byte
    {
        Unspecified = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
        Disconnected = 4,
        Timeout = 5,
        Failed = 6,
        Dialing = 7,
        RetryingDialUp = 8,
        OutOfCoverage = 9,
        NegotiatingProtocol = 10,
        ProtocolNegotiated = 11
    };
    public enum ModemDialMode : byte
    {
        Tone = 84,      //ASCII value for T
        Pulse = 80      //ASCII value for P
    };
    public enum ModemVolume : byte
    {
        Off = 48,       //ASCII value for 0
        Low = 49,       //ASCII value for 1
        Medium = 50,    //ASCII value for 2
        High = 51       //ASCII value for 3
    };
    public enum ExceptionType : byte
    {
        None = 0,
        StartingConnectThreadFailed = 1,
        StartingDisconnectThreadFailed = 2,
        StartingSendThreadFailed = 3,
        SerialPortDataReceivedFailed = 4
    };
    /// <summary>
    /// Signature that the Connect and Disconnect methods of all three transports must match, since
    /// OpenConnection and CloseConnection wrap each of them in it; serial and modem calls pass an
    /// empty IP and false.
    /// </summary>
    public delegate void OpenCloseDelegate(ushort usPortNumber, string sIP, bool bConnectAsClient);
    public delegate void SendDataDelegate(ushort usPortNumber, string sIP, byte[] byData);
    /// <summary>
    /// Local network callbacks carry the IP alongside the port, since a LAN channel is identified
    /// by the pair; the serial versions below omit it.
    /// </summary>
    public delegate void LocalNetworkBusyStateChangedDelegate(ushort usPortNumber, string sIP, bool bBusy);
    public delegate void LocalNetworkChannelStateChangedEventDelegate(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState);
    public delegate void LocalNetworkDataReceivedEventDelegate(ushort usPortNumber, string sIP, byte[] byData);
    public delegate void LocalNetworkExceptionEventDelegate(ushort usPortNumber, string sIP, ExceptionType enException, string sMessage);
    public delegate void SerialPortBusyStateChangedDelegate(ushort usPortNumber, bool bBusy);
    public delegate void SerialPortChannelStateChangedEventDelegate(ushort usPortNumber, CommunicationCurrentState enNewState);
    public delegate void SerialPortDataReceivedEventDelegate(ushort usPortNumber, byte[] byData);
    public delegate void SerialPortExceptionEventDelegate(ushort usPortNumber, ExceptionType enException, string sMessage);
    /// <summary>
    /// Owns one instance of each transport, created in the constructor and kept for the object's
    /// lifetime.
    /// </summary>
    public class CDeviceConnection
    {
        /// <summary>
        /// Set once in InitialConnectionTypes; every public method dereferences these without a
        /// null check, so they must exist before any other member runs.
        /// </summary>
        CRS232_RS422 cRS232;
        CModem cModem;
        CLocalNetwork cLocalNetwork;
        /// <summary>
        /// Raised for incoming bytes; the two events below reuse the same delegate type, and each
        /// handler fills only the fields relevant to its kind.
        /// </summary>
        public event DataReceivedEventDelegate DataReceivedEvent;
        public event DataReceivedEventDelegate ChannelStateChanged;
        public event DataReceivedEventDelegate ExceptionOccurred;
        public CDeviceConnection()
        {
            //Initial Connection Types (COM & Modem & Local Network):
            InitialConnectionTypes();
        }
        /// <summary>
        /// Subscribes to every transport event right after creating the transports, inside the
        /// constructor, so no callback can fire before its handler is attached and no caller can
        /// open a port first.
        /// </summary>
        void InitialConnectionTypes()
        {
            cRS232 = new CRS232_RS422();
            cModem = new CModem();
            cLocalNetwork = new CLocalNetwork();

            cRS232.DataReceivedEvent += cRS232_DataReceivedEvent;
            cModem.DataReceivedEvent += cModem_DataReceivedEvent;
            cLocalNetwork.DataReceivedEvent += cLocalNetwork_DataReceivedEvent;

            cRS232.ChannelStateChanged += cRS232_ChannelStateChanged;
            cModem.ChannelStateChanged += cModem_ChannelStateChanged;
            cLocalNetwork.ChannelStateChanged += cLocalNetwork_ChannelStateChanged;

            cRS232.ExceptionOccurred += cRS232_ExceptionOccurred;
            cModem.ExceptionOccurred += cModem_ExceptionOccurred;
            cLocalNetwork.ExceptionOccurred += cLocalNetwork_ExceptionOccurred;
        }
        #region Exception
        /// <summary>
        /// Builds a fresh object per exception, so subscribers may keep it; only LAN errors carry
        /// sIP, and byData and enCurrentState are left unassigned.
        /// </summary>
        void cLocalNetwork_ExceptionOccurred(ushort usPortNumber, string sIP, ExceptionType enException, string sMessage)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.LAN;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.sIP = sIP;
            cSendReceivedData_New.enExceptionType = enException;
            cSendReceivedData_New.sExceptionMessage = sMessage;
            // With no handler attached to ExceptionOccurred the error is dropped.
            if (ExceptionOccurred != null)
                ExceptionOccurred(cSendReceivedData_New);
        }
        /// <summary>
        /// Same as the LAN handler but tagged MODEM and without sIP, because the modem callback
        /// supplies only a port number.
        /// </summary>
        void cModem_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.MODEM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.enExceptionType = enException;
            cSendReceivedData_New.sExceptionMessage = sMessage;
            if (ExceptionOccurred != null)
                ExceptionOccurred(cSendReceivedData_New);
        }
        /// <summary>
        /// Serial counterpart, tagged COM, also without sIP.
        /// </summary>
        void cRS232_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.COM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.enExceptionType = enException;
            cSendReceivedData_New.sExceptionMessage = sMessage;
            if (ExceptionOccurred != null)
                ExceptionOccurred(cSendReceivedData_New);
        }
        #endregion
        #region Changes
        /// <summary>
        /// The state object carries enCurrentState only; no data or exception fields are assigned.
        /// </summary>
        void cLocalNetwork_ChannelStateChanged(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.LAN;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.sIP = sIP;
            cSendReceivedData_New.enCurrentState = enNewState;
            // With no subscriber to ChannelStateChanged the state change is dropped.
            if (ChannelStateChanged != null)
                ChannelStateChanged(cSendReceivedData_New);
        }
        void cRS232_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.COM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.enCurrentState = enNewState;
            if (ChannelStateChanged != null)
                ChannelStateChanged(cSendReceivedData_New);
        }
        void cModem_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.MODEM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.enCurrentState = enNewState;
            if (ChannelStateChanged != null)
                ChannelStateChanged(cSendReceivedData_New);
        }
        #endregion
        #region Data Receive
        /// <summary>
        /// Tags COM and forwards the transport's port number as a ushort, even though opening and
        /// sending cast it back to byte.
        /// </summary>
        void cRS232_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.COM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.byData = byData;
            // With no subscriber to DataReceivedEvent the data is dropped; the byData array is
            // passed on as received, not copied.
            if (DataReceivedEvent != null)
                DataReceivedEvent(cSendReceivedData_New);
        }
        void cModem_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.MODEM;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.byData = byData;
            if (DataReceivedEvent != null)
                DataReceivedEvent(cSendReceivedData_New);
        }
        /// <summary>
        /// The only data path that sets sIP, letting a subscriber reply through SendData with the
        /// same port and IP.
        /// </summary>
        void cLocalNetwork_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
        {
            CSendReceivedData cSendReceivedData_New = new CSendReceivedData();
            cSendReceivedData_New.enConnectionType = ConnectionType.LAN;
            cSendReceivedData_New.usPortNumber = usPortNumber;
            cSendReceivedData_New.sIP = sIP;
            cSendReceivedData_New.byData = byData;
            if (DataReceivedEvent != null)
                DataReceivedEvent(cSendReceivedData_New);
        }
        #endregion

        /// <summary>
        /// Sums the counts the three transports report at the moment of the call; with 2 serial, 0
        /// modem and 3 LAN connections it returns 5.
        /// </summary>
        public int TotalConnection()
        {
            int nTotalConnection = 0;
            nTotalConnection += cRS232.ConnectionCount;
            nTotalConnection += cModem.ConnectionCount;
            nTotalConnection += cLocalNetwork.ConnectionCount;
            return nTotalConnection;
        }
        /// <summary>
        /// Returns 0 for any type other than LAN, COM or MODEM, including None and combined flag
        /// values, since nTotalConnection keeps its initial value.
        /// </summary>
        public int TotalConnection(ConnectionType enConnectionType)
        {
            int nTotalConnection = 0;
            switch (enConnectionType)
            {
                case ConnectionType.LAN:
                    nTotalConnection = cLocalNetwork.ConnectionCount;
                    break;
                case ConnectionType.COM:
                    nTotalConnection = cRS232.ConnectionCount;
                    break;
                case ConnectionType.MODEM:
                    nTotalConnection = cModem.ConnectionCount;
                    break;
            }
            return nTotalConnection;
        }

        /// <summary>
        /// Baud rate applies only to serial and modem ports; LAN and other types are ignored. The
        /// port number here is already a byte, unlike the ushort taken by the other setters.
        /// </summary>
        public void SetPortBaudrate(ConnectionType enConnectionType, byte byPortNumber, int nBaudRateValue)
        {
            switch (enConnectionType)
            {
                case ConnectionType.COM:
                    cRS232.SetPortBaudrate(byPortNumber, nBaudRateValue);
                    break;
                case ConnectionType.MODEM:
                    cModem.SetPortBaudrate(byPortNumber, nBaudRateValue);
                    break;
            }
        }
        /// <summary>
        /// COM and MODEM ports are cast from ushort to byte, keeping only the low 8 bits, so port
        /// 300 reaches the transport as 44; sIP is used only by the LAN case.
        /// </summary>
        public void SetPortDelay(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue)
        {
            switch (enConnectionType)
            {
                case ConnectionType.COM:
                    cRS232.SetPortDelay((byte)usPortNumber, nDelayValue);
                    break;
                case ConnectionType.MODEM:
                    cModem.SetPortDelay((byte)usPortNumber, nDelayValue);
                    break;
                case ConnectionType.LAN:
                    cLocalNetwork.SetPortDelay(usPortNumber, sIP, nDelayValue);
                    break;
            }
        }
        /// <summary>
        /// For MODEM the timeout goes in as the second wait argument of SetModemOperationsWaiting,
        /// with 2000 fixed as the first, the same pair the public SetModemOperationsWaiting below
        /// takes as communication and dialing waits.
        /// </summary>
        public void SetConnectionTimeout(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nConnectionTimeoutValue)
        {
            switch (enConnectionType)
            {
                case ConnectionType.COM:
                    cRS232.SetConnectionTimeout((byte)usPortNumber, nConnectionTimeoutValue);
                    break;
                case ConnectionType.MODEM:
                    cModem.SetModemOperationsWaiting((byte)usPortNumber, 2000, nConnectionTimeoutValue);
                    break;
                case ConnectionType.LAN:
                    cLocalNetwork.SetConnectionTimeout(usPortNumber, sIP, nConnectionTimeoutValue);
                    break;
            }
        }

        /// <summary>
        /// Modem-only setting, so no connection type is taken and the call goes straight to the
        /// modem transport.
        /// </summary>
        public void SetModemProperty(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume)
        {
            cModem.SetModemProperty(byPortNumber, sPhoneNumber, enDialMode, enSpeakerVolume);
        }
        public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue, int nWaitForModemDialingValue)
        {
            cModem.SetModemOperationsWaiting(byPortNumber, nWaitForModemCommunicationValue, nWaitForModemDialingValue);
        }

        /// <summary>
        /// Applies to the local network transport as a whole rather than to one port or IP.
        /// </summary>
        public void SetServerProperty(bool bAutomaticIPAddressDetection, string sServerIPAddress)
        {
            cLocalNetwork.SetServerProperty(bAutomaticIPAddressDetection, sServerIPAddress);
        }

        /// <summary>
        /// Returns Unspecified when the type is not routed, which a caller cannot tell apart from a
        /// transport that itself reports Unspecified.
        /// </summary>
        public CommunicationCurrentState GetPortState(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            CommunicationCurrentState enCommunicationCurrentState = CommunicationCurrentState.Unspecified;
            switch (enConnectionType)
            {
                case ConnectionType.COM:
                    enCommunicationCurrentState = cRS232.GetPortState((byte)usPortNumber);
                    break;
                case ConnectionType.MODEM:
                    enCommunicationCurrentState = cModem.GetPortState((byte)usPortNumber);
                    break;
                case ConnectionType.LAN:
                    enCommunicationCurrentState = cLocalNetwork.GetPortState(usPortNumber, sIP);
                    break;
            }
            return enCommunicationCurrentState;
        }
        /// <summary>
        /// Wrapping Connect in an OpenCloseDelegate and invoking it at once runs it synchronously
        /// on the caller's thread, just like a direct call. Only LAN passes sIP and
        /// bConnectAsClient; serial and modem get an empty IP and false, with the port cast to
        /// byte.
        /// </summary>
        public void OpenConnection(CSendReceivedData cReceivedDataObject)
        {
            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:
                    OpenCloseDelegate OpenDataPipeChannelLAN = new OpenCloseDelegate(cLocalNetwork.Connect);
                    OpenDataPipeChannelLAN(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.bConnectAsClient);
                    break;
                case ConnectionType.COM:
                    OpenCloseDelegate OpenDataPipeChannelCOM = new OpenCloseDelegate(cRS232.Connect);
                    OpenDataPipeChannelCOM((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;
                case ConnectionType.MODEM:
                    OpenCloseDelegate OpenDataPipeChannelMODEM = new OpenCloseDelegate(cModem.Connect);
                    OpenDataPipeChannelMODEM((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;
            }
        }
        /// <summary>
        /// Mirrors OpenConnection, passing the same fields to each transport's Disconnect, so the
        /// object used to open a channel can be reused to close it.
        /// </summary>
        public void CloseConnection(CSendReceivedData cReceivedDataObject)
        {
            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:
                    OpenCloseDelegate CloseDataPipeChannelLAN = new OpenCloseDelegate(cLocalNetwork.Disconnect);
                    CloseDataPipeChannelLAN(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.bConnectAsClient);
                    break;
                case ConnectionType.COM:
                    OpenCloseDelegate CloseDataPipeChannelCOM = new OpenCloseDelegate(cRS232.Disconnect);
                    CloseDataPipeChannelCOM((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;
                case ConnectionType.MODEM:
                    OpenCloseDelegate CloseDataPipeChannelMODEM = new OpenCloseDelegate(cModem.Disconnect);
                    CloseDataPipeChannelMODEM((byte)cReceivedDataObject.usPortNumber, "", false);
                    break;
            }
        }
        /// <summary>
        /// Hands byData to the transport as given; for COM and MODEM the IP is an empty string and
        /// the port is cast to byte, and unrouted types send nothing and raise no error.
        /// </summary>
        public void SendData(CSendReceivedData cReceivedDataObject)
        {
            switch (cReceivedDataObject.enConnectionType)
            {
                case ConnectionType.LAN:
                    cLocalNetwork.SendData(cReceivedDataObject.usPortNumber, cReceivedDataObject.sIP, cReceivedDataObject.byData);
                    break;
                case ConnectionType.COM:
                    cRS232.SendData((byte)cReceivedDataObject.usPortNumber, "", cReceivedDataObject.byData);
                    break;
                case ConnectionType.MODEM:
                    cModem.SendData((byte)cReceivedDataObject.usPortNumber, "", cReceivedDataObject.byData);
                    break;
            }
        }
    };
}
