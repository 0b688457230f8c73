/*
 * Wraps a single CDeviceConnection in a Windows Forms user control: the constructor creates it,
 * subscribes to its three events and re-raises each one through the control's own public event of
 * the same name. The public methods either pass settings straight through to that connection
 * object or pack connection type, port, IP, client flag and payload into a new CSendReceivedData
 * and hand it over. Overloads taking a byte port number widen it to ushort and supply an empty IP
 * string. ConnectionTest sends a fixed three-byte frame and reports only whether sending threw.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net.Sockets;
namespace SoltaBex
{
    public partial class SoltaBex : UserControl
    {
        #region Delegates

        /// <summary>
        /// Created once in InitializeCustomComponent and never reassigned; every public method
        /// below calls into it, so it must exist before any of them runs.
        /// </summary>
        private CDeviceConnection cdc;
        /// <summary>
        /// Private backing delegates for the public events further down; each stays null until a
        /// caller subscribes.
        /// </summary>
        event DataReceivedEventDelegate evDataReceivedEvent;
        event DataReceivedEventDelegate evChannelStateChanged;
        event DataReceivedEventDelegate evExceptionOccurred;
        
        #endregion
        #region Constructor
        
        /// <summary>
        /// InitializeComponent runs first, so the designer-set properties are in place before the
        /// connection object is created and wired.
        /// </summary>
        public SoltaBex()
        {
            InitializeComponent();

            //Initialize device connections
            InitializeCustomComponent();
        }

        private void InitializeCustomComponent()
        {
            //Initialize device connections instance
            cdc = new CDeviceConnection();
            // Subscribing here is what routes every notification from the connection object to
            // this control's subscribers through the three cdc_ handlers.
            cdc.DataReceivedEvent += new DataReceivedEventDelegate(cdc_DataReceivedEvent);
            cdc.ChannelStateChanged += new DataReceivedEventDelegate(cdc_ChannelStateChanged);
            cdc.ExceptionOccurred += new DataReceivedEventDelegate(cdc_ExceptionOccurred);
        }

        private void cdc_ExceptionOccurred(CSendReceivedData cReceivedDataObject)
        {
            // Copying the delegate to a local before the null check means an unsubscribe on
            // another thread between the check and the call cannot cause a NullReferenceException;
            // with no subscribers the event is silently dropped.
            DataReceivedEventDelegate handler = evExceptionOccurred;
            if (handler != null)
                handler(cReceivedDataObject);
        }

        private void cdc_ChannelStateChanged(CSendReceivedData cReceivedDataObject)
        {
            DataReceivedEventDelegate handler = evChannelStateChanged;
            if (handler != null)
                handler(cReceivedDataObject);
        }

        private void cdc_DataReceivedEvent(CSendReceivedData cReceivedDataObject)
        {
            // Received data is forwarded as the same CSendReceivedData object the connection
            // object raised, unchanged.
            DataReceivedEventDelegate handler = evDataReceivedEvent;
            if (handler != null)
                handler(cReceivedDataObject);
        }
        #endregion
        #region Delegates

        /// <summary>
        /// The accessors only add to or remove from the private delegate, so callers subscribe to
        /// this control rather than to the connection object, which stays hidden.
        /// </summary>
        public event DataReceivedEventDelegate DataReceivedEvent
        {
            add
            {
                evDataReceivedEvent += value;
            }
            remove
            {
                evDataReceivedEvent -= value;
            }
        }

        public event DataReceivedEventDelegate ChannelStateChanged
        {
            add
            {
                evChannelStateChanged += value;
            }
            remove
            {
                evChannelStateChanged -= value;
            }
        }

        public event DataReceivedEventDelegate ExceptionOccurred
        {
            add
            {
                evExceptionOccurred += value;
            }
            remove
            {
                evExceptionOccurred -= value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Helps to retrive the version of this (SoltaBex) project 
        /// </summary>
        /// <returns> Returns a version string </returns>
        public string GetVersion()
        {
            // ProductVersion is inherited from Control and is read from the version information of
            // the assembly that contains this control.
            return (this.ProductVersion);
        }

        /// <summary>
        /// Helps to retrive the total no of connection (i.e via ethernet, easy link & RS232)
        /// </summary>
        /// <returns>Returns the total no of connection happened </returns>
        public int TotalConnection()
        {
            return cdc.TotalConnection();
        }

        /// <summary>
        /// Helps to retrive the total no of connection (i.e via ethernet, easy link & RS232)
        /// </summary>
        /// <param name="enConnectionType">Enum, which  contains the type of the connection i.e ethernet, easy link or RS232</param>
        /// <returns>Returns the total no of connection happened </returns>
        public int TotalConnection(ConnectionType enConnectionType)
        {
            // Counts only connections of the given type, whereas the parameterless overload takes
            // no type filter.
            return cdc.TotalConnection(enConnectionType);
        }

        //Channel handling methods
        public void SetPortBaudrate(ConnectionType enConnectionType, Byte byPortNumber, int nBaudRateValue)
        {
            cdc.SetPortBaudrate(enConnectionType, byPortNumber, nBaudRateValue);
        }

        /// <summary>
        /// Unlike SetPortBaudrate, this takes a ushort port and an IP, so it can address network
        /// channels as well as numbered ports.
        /// </summary>
        public void SetPortDelay(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nDelayValue)
        {
            cdc.SetPortDelay(enConnectionType, usPortNumber, sIP, nDelayValue);
        }

        public void SetConnectionTimeout(ConnectionType enConnectionType, ushort usPortNumber, string sIP, int nConnectionTimeoutValue)
        {
            cdc.SetConnectionTimeout(enConnectionType, usPortNumber, sIP, nConnectionTimeoutValue);
        }

        public void SetModemProperty(byte byPortNumber, string sPhoneNumber, ModemDialMode enDialMode,
                                     ModemVolume enSpeakerVolume)
        {
            cdc.SetModemProperty(byPortNumber, sPhoneNumber, enDialMode, enSpeakerVolume);
        }

        public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue,
                                              int nWaitForModemDialingValue)
        {
            cdc.SetModemOperationsWaiting(byPortNumber, nWaitForModemCommunicationValue, nWaitForModemDialingValue);
        }

        public void SetServerProperty(bool bAutomaticIPAddressDetection, string sServerIPAddress)
        {
            cdc.SetServerProperty(bAutomaticIPAddressDetection, sServerIPAddress);
        }

        /// <summary>
        /// Reports the state for the channel named by type, port and IP, as returned by the
        /// connection object.
        /// </summary>
        public CommunicationCurrentState GetPortState(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            return cdc.GetPortState(enConnectionType, usPortNumber, sIP);
        }

        public void OpenConnection(ConnectionType enConnectionType, Byte byPortNumber)
        {
            // The byte port widens to ushort, so port 3 becomes usPortNumber 3 with sIP "" and
            // bConnectAsClient false.
            OpenConnection(enConnectionType, byPortNumber, "",false);
        }
        public void OpenConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            OpenConnection(enConnectionType, usPortNumber, sIP, false);
        }
        /// <summary>
        /// Only the addressing fields are set; byData is left unassigned because opening carries no
        /// payload.
        /// </summary>
        public void OpenConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            CSendReceivedData dsCommObj = new CSendReceivedData();
            dsCommObj.enConnectionType = enConnectionType;
            dsCommObj.usPortNumber = usPortNumber;
            dsCommObj.sIP = sIP;
            dsCommObj.bConnectAsClient = bConnectAsClient;
            cdc.OpenConnection(dsCommObj);
        }

        public void CloseConnection(ConnectionType enConnectionType, Byte byPortNumber)
        {
            CloseConnection(enConnectionType, byPortNumber, "", false);
        }
        public void CloseConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP)
        {
            CloseConnection(enConnectionType, usPortNumber, sIP, false);
        }
        /// <summary>
        /// The request is built exactly as in OpenConnection, so passing the same four arguments
        /// describes the same channel to the connection object.
        /// </summary>
        public void CloseConnection(ConnectionType enConnectionType, ushort usPortNumber, string sIP, bool bConnectAsClient)
        {
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();
            cReceivedDataObject.enConnectionType = enConnectionType;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.bConnectAsClient = bConnectAsClient;
            cdc.CloseConnection(cReceivedDataObject);
        }

        //Send and receive data handler
        public void SendData(ConnectionType enConnectionType, Byte byPortNumber, Byte[] byData)
        {
            // Same widening as the byte OpenConnection overload: the port becomes a ushort and the
            // IP is empty.
            SendData(enConnectionType, byPortNumber, "", byData);
        }
        /// <summary>
        /// bConnectAsClient is not set here, so the request carries whatever default
        /// CSendReceivedData gives that field.
        /// </summary>
        public void SendData(ConnectionType enConnectionType, ushort usPortNumber, string sIP, Byte[] byData)
        {
            CSendReceivedData cReceivedDataObject = new CSendReceivedData();
            cReceivedDataObject.enConnectionType = enConnectionType;
            cReceivedDataObject.usPortNumber = usPortNumber;
            cReceivedDataObject.sIP = sIP;
            cReceivedDataObject.byData = byData;
            cdc.SendData(cReceivedDataObject);
        }
        public bool ConnectionTest(ConnectionType enConnectionType, Byte byPortNumber, ref object oMessage)
        {
            return ConnectionTest(enConnectionType, byPortNumber, "", ref oMessage);
        }

        /// <summary>
        /// Returns true whenever SendData returns without throwing; no reply is awaited, so true
        /// does not show that the device answered.
        /// </summary>
        public bool ConnectionTest(ConnectionType enConnectionType, ushort usPortNumber, string sIP, ref object oMessage)
        {
            bool bReturnValue = true;
            // Cleared first so that on success the caller never sees a stale value from an earlier
            // call.
            oMessage = null;
            try
            {
                //PC to PA message flow
                Byte[] byData = { 0x01, 0x02, 0x12 };
                CSendReceivedData cReceivedDataObject = new CSendReceivedData();
                cReceivedDataObject.enConnectionType = enConnectionType;
                cReceivedDataObject.usPortNumber = usPortNumber;
                cReceivedDataObject.sIP = sIP;
                cReceivedDataObject.byData = byData;
                cdc.SendData(cReceivedDataObject);
                // Processes pending window messages on the calling thread, such as painting and
                // input, before the method returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                bReturnValue = false;
                // The exception object itself is stored in oMessage, so a caller must cast it to
                // Exception to read the message.
                oMessage = ex;
            }
            return bReturnValue;
        }
        #endregion
    }
}
