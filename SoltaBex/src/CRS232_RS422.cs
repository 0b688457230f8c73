/*
 * Manages serial ports indexed by COM number, keeping per-port settings, states and open
 * SerialPort objects in 256-slot arrays. Connect, Disconnect and SendData each build a short-lived
 * SerialPortJobClass from the slot's current port and state, wire its events back to private
 * handlers, and run the job on the calling thread. Those handlers store or null the slot's
 * SerialPort and mirror each state change before raising ChannelStateChanged. SendData also uses a
 * per-port busy flag so that sends on one port run one at a time. Received bytes arrive through
 * comm_DataReceived, which maps the port name back to its slot and raises DataReceivedEvent.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Text;

namespace SoltaBex
{
    /// <summary>
    /// Byte port numbers index the arrays directly, so any byte value from 0 to 255 is in range and
    /// no further check is made.
    /// </summary>
    public class CRS232_RS422
    {
        /// <summary>
        /// Holds the open SerialPort for each slot, or null when that slot is not connected;
        /// ConnectionCount and each job's null checks rely on this.
        /// </summary>
        private SerialPort[] cSerialPort;
        private int[] nBaudRate;
        /// <summary>
        /// Milliseconds slept after each single byte written by Send; the default is 50.
        /// </summary>
        private int[] nDelay;
        private Parity[] enParity;
        private CommunicationCurrentState[] enCurrentState;
        /// <summary>
        /// Milliseconds that a failed connect sleeps before it reports Failed; the default is
        /// 10000, that is 10 s.
        /// </summary>
        private int[] nConnectionTimeout;
        /// <summary>
        /// True while a send on that port is in progress; SendData sets it and
        /// BusyStateChangedEvent clears it.
        /// </summary>
        private bool[] bBusyState;

        public CRS232_RS422()
        {
            cSerialPort = new SerialPort[256];
            nBaudRate = new int[256];
            nDelay = new int[256];
            enParity = new Parity[256];
            enCurrentState = new CommunicationCurrentState[256];
            nConnectionTimeout = new int[256];
            bBusyState = new bool[256];
            // Each public event gets an empty handler here, so raising it later never hits a null
            // delegate, even when no outside code subscribes.
            ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(CRS232_RS422_ChannelStateChanged);
            DataReceivedEvent += new SerialPortDataReceivedEventDelegate(CRS232_RS422_DataReceivedEvent);
            ExceptionOccurred += new SerialPortExceptionEventDelegate(CRS232_RS422_ExceptionOccurred);
            // The loop starts at 1, so slot 0 keeps the array defaults: baud rate, delay and
            // timeout 0, busy false, and the enum's zero value as its state.
            for (int i = 1; i < 256; i++)
            {
                cSerialPort[i] = null;
                nBaudRate[i] = 600;
                nDelay[i] = 50;
                enParity[i] = Parity.None;
                enCurrentState[i] = CommunicationCurrentState.Unspecified;
                nConnectionTimeout[i] = 10000;
                bBusyState[i] = false;
            }
        }

        private void CRS232_RS422_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
        }

        private void CRS232_RS422_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
        }

        private void CRS232_RS422_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
        }

        /// <summary>
        /// The value reaches SerialPort.BaudRate only on the next Connect, so a port that is
        /// already open keeps its old rate.
        /// </summary>
        public void SetPortBaudrate(byte byPortNumber, int nBaudRateValue)
        {
            nBaudRate[byPortNumber] = nBaudRateValue;
        }

        /// <summary>
        /// Takes effect from the next SendData, which copies the delay into its job.
        /// </summary>
        public void SetPortDelay(byte byPortNumber, int nDelayValue)
        {
            nDelay[byPortNumber] = nDelayValue;
        }

        public CommunicationCurrentState GetPortState(byte byPortNumber)
        {
            return enCurrentState[byPortNumber];
        }

        /// <summary>
        /// Returns the internal array itself, not a copy, so changes made by the caller alter the
        /// stored states.
        /// </summary>
        public CommunicationCurrentState[] GetAllPortState()
        {
            return enCurrentState;
        }

        /// <summary>
        /// Used as the pause before a failed connect reports Failed; it takes effect on the next
        /// Connect.
        /// </summary>
        public void SetConnectionTimeout(byte byPortNumber, int nConnectionTimeoutValue)
        {
            nConnectionTimeout[byPortNumber] = nConnectionTimeoutValue;
        }

        /// <summary>
        /// Counts slots 1 to 255 that hold a SerialPort; slot 0 is never counted.
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                int nCount;
                nCount = 0;
                for (int i = 1; i < 256; i++)
                {
                    if (cSerialPort[i] != null)
                        nCount++;
                }
                return nCount;
            }
        }

        #region  Events

        public event SerialPortDataReceivedEventDelegate DataReceivedEvent;
        public event SerialPortChannelStateChangedEventDelegate ChannelStateChanged;
        public event SerialPortExceptionEventDelegate ExceptionOccurred;

        #endregion

        /// <summary>
        /// The string is ignored and the ushort is cast to byte, which in the default unchecked
        /// context keeps the low 8 bits: port 300 becomes slot 44.
        /// </summary>
        public void SendData(ushort usPortNumber, string sDummy, byte[] byData)
        {
            SendData((byte)usPortNumber, byData);
        }

        /// <summary>
        /// Runs the whole send on the calling thread: the job writes byte by byte and returns only
        /// after the last delay, then clears the busy flag itself. If the slot has no SerialPort,
        /// nothing is written and the flag is simply cleared.
        /// </summary>
        public void SendData(byte byPortNumber, byte[] byData)
        {
            try
            {
                // The job gets the slot's port and state as they are at this moment; it does not
                // see later changes to the slot.
                SerialPortJobClass cSerialPortJobClass = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
                cSerialPortJobClass.byPortNumber = byPortNumber;
                cSerialPortJobClass.byData = byData;
                cSerialPortJobClass.nDelayBetweenBytes = nDelay[byPortNumber];
                cSerialPortJobClass.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJobClass.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJobClass.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
                cSerialPortJobClass.BusyStateChangedEvent += new SerialPortBusyStateChangedDelegate(BusyStateChangedEvent);
                // Waits, pumping the message loop and sleeping 1 ms between checks, until any earlier
                // send on this port has cleared its busy flag; this keeps sends serialised per port
                // while the UI stays responsive.
                do
                {
                    Application.DoEvents();
                    if (bBusyState[byPortNumber])
                        System.Threading.Thread.Sleep(1);
                } while (bBusyState[byPortNumber]);
                // The flag is claimed before Send, and the job clears it through
                // BusyStateChangedEvent on both the success path and the failure path.
                bBusyState[byPortNumber] = true;
                cSerialPortJobClass.Send();
            }
            catch (Exception ex)
            {
                // Failures while building or running the job are reported through
                // ExceptionOccurred rather than thrown; the empty default handler lets this call
                // run even with no subscribers.
                ExceptionOccurred(byPortNumber, ExceptionType.StartingSendThreadFailed, ex.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Signature shared by the job's accept and close events: the port number and the
        /// SerialPort that is being stored or released.
        /// </summary>
        private delegate void SerialPortAcceptNewConnectionEventDelegate(ushort usPortNumber, SerialPort cSerialPort);

        /// <summary>
        /// Both extra parameters are ignored, and the port number is truncated to a byte as in the
        /// SendData overload.
        /// </summary>
        public void Connect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            Connect((byte)usPortNumber);
        }

        /// <summary>
        /// Leaves DTR and RTS off and passes on the slot's baud rate, parity and timeout. The job
        /// acts only when the slot has no port and is not already Connecting. On a failed open, the
        /// calling thread is held for the full timeout, 10 s by default, before Failed is reported.
        /// </summary>
        public void Connect(byte byPortNumber)
        {
            try
            {
                SerialPortJobClass cSerialPortJobClass = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
                cSerialPortJobClass.byPortNumber = byPortNumber;
                cSerialPortJobClass.nBaudRate = nBaudRate[byPortNumber];
                cSerialPortJobClass.enParity = enParity[byPortNumber];
                cSerialPortJobClass.bDtrEnable = false;
                cSerialPortJobClass.bRtsEnable = false;
                cSerialPortJobClass.nWaitForCOMConnecting = nConnectionTimeout[byPortNumber];
                cSerialPortJobClass.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJobClass.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJobClass.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
                cSerialPortJobClass.Connect();
            }
            catch (Exception ex)
            {
                ExceptionOccurred(byPortNumber, ExceptionType.StartingConnectThreadFailed, ex.ToString());
                Application.DoEvents();
            }
        }

        public void Disconnect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            Disconnect((byte)usPortNumber);
        }

        /// <summary>
        /// Does nothing unless the slot holds a port and is not already Disconnecting. Otherwise
        /// the job reports Disconnecting, closes the port, releases the slot and reports
        /// Disconnected.
        /// </summary>
        public void Disconnect(byte byPortNumber)
        {
            try
            {
                SerialPortJobClass cSerialPortJobClass = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);
                cSerialPortJobClass.byPortNumber = byPortNumber;
                cSerialPortJobClass.nWaitForCOMConnecting = nConnectionTimeout[byPortNumber];
                cSerialPortJobClass.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJobClass.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJobClass.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
                cSerialPortJobClass.Disconnect();
            }
            catch (Exception ex)
            {
                ExceptionOccurred(byPortNumber, ExceptionType.StartingDisconnectThreadFailed, ex.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The job calls this after it may already have closed the port; nulling the slot lowers
        /// ConnectionCount and lets a later Connect create a new port.
        /// </summary>
        private void CloseExistConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            cSerialPortValue.Close();
            cSerialPort[usPortNumber] = null;
            Application.DoEvents();
        }

        /// <summary>
        /// Attaches the long-lived data, pin and error handlers and stores the port. This runs
        /// before the job reports Connected, so data that arrives while the slot still shows
        /// Connecting is dropped by comm_DataReceived.
        /// </summary>
        private void AcceptNewConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            cSerialPortValue.DataReceived += comm_DataReceived;
            cSerialPortValue.PinChanged += comm_PinChanged;
            cSerialPortValue.ErrorReceived += comm_ErrorReceived;
            cSerialPort[usPortNumber] = cSerialPortValue;
            Application.DoEvents();
        }

        /// <summary>
        /// The array is updated before ChannelStateChanged runs, so subscribers that call
        /// GetPortState see the new value.
        /// </summary>
        private void CurrentStateChangedEvent(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            enCurrentState[usPortNumber] = enNewState;
            ChannelStateChanged(usPortNumber, enNewState);
            Application.DoEvents();
        }

        /// <summary>
        /// Setting the flag to false ends the wait loop in any SendData that is pending on this
        /// port.
        /// </summary>
        private void BusyStateChangedEvent(ushort usPortNumber, bool bBusy)
        {
            bBusyState[usPortNumber] = bBusy;
            Application.DoEvents();
        }

        /// <summary>
        /// SerialPort raises this event on a secondary thread, not the UI thread, so
        /// DataReceivedEvent subscribers run there too.
        /// </summary>
        private void comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte byPortNumber;
            byte[] byData;
            // Stays 0 if the failure happens before the port name is parsed, so such exceptions
            // are reported for slot 0.
            byPortNumber = 0;
            try
            {
                SerialPort cSerialPort;
                cSerialPort = (SerialPort)sender;
                switch (e.EventType)
                {
                    case SerialData.Chars:
                        // Reads exactly the bytes buffered at this moment; bytes that arrive later
                        // raise another event.
                        byData = new byte[cSerialPort.BytesToRead];
                        cSerialPort.Read(byData, 0, byData.GetLength(0));
                        // The port name after its first three characters gives the slot: "COM7"
                        // yields 7 and "COM12" yields 12.
                        byPortNumber = byte.Parse(cSerialPort.PortName.Substring(3).Trim());
                        // Bytes that arrive while the slot is Connecting or Dialing are read and
                        // dropped; in any other state they are passed on.
                        switch (enCurrentState[byPortNumber])
                        {
                            case CommunicationCurrentState.Connecting:
                            case CommunicationCurrentState.Dialing:
                                break;
                            default:
                                DataReceivedEvent(byPortNumber, byData);
                                break;
                        }
                        break;
                    case SerialData.Eof:
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionOccurred(byPortNumber, ExceptionType.SerialPortDataReceivedFailed, ex.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Every listed error type is matched and then ignored; nothing is reported to subscribers.
        /// </summary>
        private void comm_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialError.RXOver:
                        break;
                    case SerialError.Overrun:
                        break;
                    case SerialError.TXFull:
                        break;
                    case SerialError.RXParity:
                        break;
                    case SerialError.Frame:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every listed pin change is matched and then ignored; nothing is reported to subscribers.
        /// </summary>
        private void comm_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialPinChange.CDChanged:
                        break;
                    case SerialPinChange.CtsChanged:
                        break;
                    case SerialPinChange.DsrChanged:
                        break;
                    case SerialPinChange.Break:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Carries the settings for one operation and a snapshot of a slot's port and state. The
        /// owner sets its public fields and events and then calls one of Send, Connect or
        /// Disconnect. The job's events feed the results back to the owner, which updates the slot
        /// arrays.
        /// </summary>
        private class SerialPortJobClass
        {
            private SerialPort cSerialPort;
            /// <summary>
            /// Private copy of the state; a change here reaches the owner only through
            /// CurrentStateChanged.
            /// </summary>
            private CommunicationCurrentState enCurrentState;
            public byte byPortNumber;
            public byte[] byData;
            public int nDelayBetweenBytes;
            public int nWaitForCOMConnecting;
            public int nBaudRate;
            public Parity enParity;
            public bool bDtrEnable;
            public bool bRtsEnable;
            private EventWaitHandle _eventAck;
            private EventWaitHandle _eventNack;
            private WaitHandle[] _eventArray;

            public event SerialPortChannelStateChangedEventDelegate CurrentStateChangedEvent;
            public event SerialPortAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;
            public event SerialPortAcceptNewConnectionEventDelegate CloseExistConnectionEvent;
            public event SerialPortBusyStateChangedDelegate BusyStateChangedEvent;

            /// <summary>
            /// These defaults mirror the owner's constructor defaults, and any field the owner does
            /// not set keeps them.
            /// </summary>
            public SerialPortJobClass(SerialPort cSerialPortValue, CommunicationCurrentState enCurrentStateValue)
            {
                cSerialPort = cSerialPortValue;
                enCurrentState = enCurrentStateValue;
                byPortNumber = 0;
                byData = null;
                nDelayBetweenBytes = 0;
                nWaitForCOMConnecting = 10000;
                nBaudRate = 600;
                enParity = Parity.None;
                bDtrEnable = false;
                bRtsEnable = false;
                _eventAck = new AutoResetEvent(false);
                _eventNack = new AutoResetEvent(false);
                _eventArray = new WaitHandle[2];
                _eventArray[0] = _eventAck;
                _eventArray[1] = _eventNack;
            }

            /// <summary>
            /// Writes one byte per call and sleeps after each one: 10 bytes at the default 50 ms
            /// delay take at least 500 ms. If byData is null while a port is present, the exception
            /// lands in the catch and the port is disconnected.
            /// </summary>
            public void Send()
            {
                int nIndex;
                try
                {
                    if (cSerialPort != null)
                    {
                        for (nIndex = byData.GetLowerBound(0); nIndex <= byData.GetUpperBound(0); nIndex++)
                        {
                            cSerialPort.Write(byData, nIndex, 1);
                            System.Threading.Thread.Sleep(nDelayBetweenBytes);
                        }
                    }
                }
                catch
                {
                    // Any write failure closes the port and reports it, instead of passing the
                    // exception on to the caller. The port is no longer busy by then, so a send
                    // started from those reports does not wait for this one.
                    BusyStateChangedEvent(byPortNumber, false);
                    Disconnect();
                }
                finally
                {
                    BusyStateChangedEvent(byPortNumber, false);
                }
            }

            /// <summary>
            /// Sets up 8 data bits, one stop bit, no handshake and the given parity, opens the
            /// port, hands it to the owner and reports Connected. Any exception closes the port,
            /// waits nWaitForCOMConnecting ms and reports Failed.
            /// </summary>
            public void Connect()
            {
                try
                {
                    if (cSerialPort == null && enCurrentState != CommunicationCurrentState.Connecting)
                    {
                        enCurrentState = CommunicationCurrentState.Connecting;
                        CurrentStateChanged();
                        cSerialPort = new SerialPort();
                        // The name is built from the slot number, so port 3 opens "COM3".
                        cSerialPort.PortName = "COM" + byPortNumber.ToString().Trim();
                        if (!cSerialPort.IsOpen)
                        {
                            cSerialPort.BaudRate = nBaudRate;
                            cSerialPort.DataBits = 8;
                            cSerialPort.DiscardNull = false;
                            cSerialPort.DtrEnable = bDtrEnable;
                            cSerialPort.RtsEnable = bRtsEnable;
                            cSerialPort.StopBits = StopBits.One;
                            // With a threshold of 1, DataReceived is raised as soon as a single
                            // byte is buffered.
                            cSerialPort.ReceivedBytesThreshold = 1;
                            cSerialPort.Encoding = Encoding.ASCII;
                            cSerialPort.Handshake = Handshake.None;
                            cSerialPort.Parity = enParity;
                            cSerialPort.Open();
                            // These job-level handlers stay attached only between Open and the
                            // Connected report and are removed afterwards. From then on, only the
                            // owner's handlers, added by AcceptNewConnectionEvent, remain on the
                            // port.
                            cSerialPort.DataReceived += spCOM_DataReceived;
                            cSerialPort.PinChanged += spCOM_PinChanged;
                            cSerialPort.ErrorReceived += spCOM_ErrorReceived;
                            AcceptNewConnectionEvent(byPortNumber, cSerialPort);
                            enCurrentState = CommunicationCurrentState.Connected;
                            cSerialPort.DataReceived -= spCOM_DataReceived;
                            cSerialPort.PinChanged -= spCOM_PinChanged;
                            cSerialPort.ErrorReceived -= spCOM_ErrorReceived;
                            CurrentStateChanged();
                        }
                        else
                        {
                            if (cSerialPort != null)
                            {
                                cSerialPort.Close();
                                Application.DoEvents();
                            }
                            System.Threading.Thread.Sleep(nWaitForCOMConnecting);
                            enCurrentState = CommunicationCurrentState.Failed;
                            CurrentStateChanged();
                        }
                    }
                }
                catch
                {
                    if (cSerialPort != null)
                    {
                        cSerialPort.Close();
                        Application.DoEvents();
                    }
                    // Holds the calling thread for the whole timeout, 10000 ms by default, before
                    // it reports Failed.
                    System.Threading.Thread.Sleep(nWaitForCOMConnecting);
                    enCurrentState = CommunicationCurrentState.Failed;
                    CurrentStateChanged();
                }
            }

            public void Disconnect()
            {
                try
                {
                    if (cSerialPort != null && enCurrentState != CommunicationCurrentState.Disconnecting)
                    {
                        enCurrentState = CommunicationCurrentState.Disconnecting;
                        CurrentStateChanged();
                        if (cSerialPort.IsOpen)
                        {
                            cSerialPort.Close();
                        }
                        // The owner closes the port again and nulls the slot; this happens even
                        // when the port was already closed.
                        CloseExistConnectionEvent(byPortNumber, cSerialPort);
                        enCurrentState = CommunicationCurrentState.Disconnected;
                        CurrentStateChanged();
                    }
                }
                catch
                {
                    // On any exception the slot is still released, but no Disconnected state is
                    // reported.
                    CloseExistConnectionEvent(byPortNumber, cSerialPort);
                }
            }

            /// <summary>
            /// Sends the job's current state to the owner, which stores it and raises
            /// ChannelStateChanged.
            /// </summary>
            private void CurrentStateChanged()
            {
                CurrentStateChangedEvent(byPortNumber, enCurrentState);
            }

            /// <summary>
            /// Reads and discards the buffered bytes; the state switch has only a default case, so
            /// nothing is passed on.
            /// </summary>
            private void spCOM_DataReceived(object sender, SerialDataReceivedEventArgs e)
            {
                try
                {
                    SerialPort comm = (SerialPort)sender;
                    switch (e.EventType)
                    {
                        case SerialData.Chars:
                            byte[] abyData = new byte[comm.BytesToRead];
                            comm.Read(abyData, 0, abyData.GetLength(0));
                            switch (enCurrentState)
                            {
                                default:
                                    break;
                            }
                            break;
                        case SerialData.Eof:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            private void spCOM_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialError.RXOver:
                            break;
                        case SerialError.Overrun:
                            break;
                        case SerialError.TXFull:
                            break;
                        case SerialError.RXParity:
                            break;
                        case SerialError.Frame:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            private void spCOM_PinChanged(object sender, SerialPinChangedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialPinChange.CDChanged:
                            break;
                        case SerialPinChange.CtsChanged:
                            break;
                        case SerialPinChange.DsrChanged:
                            break;
                        case SerialPinChange.Break:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
