/*
 * Drives serial-attached modems, one slot per COM port number, and keeps each port's settings,
 * connection state and busy flag in parallel arrays indexed by that number. Each Connect, SendData
 * or Disconnect call builds a fresh SerialPortJobClass from the port's current SerialPort and
 * settings, then runs it synchronously on the caller's thread. The job reports back through
 * private events that store the opened port, clear the slot, update the state array or clear the
 * busy flag. Connect opens the port, sends a fixed series of AT setup commands, dials, and waits
 * for each reply through wait handles set from the port's receive handler. Once connected,
 * incoming bytes go through modem_DataReceived to the public DataReceivedEvent. Settings changed
 * through the setters take effect at the next Connect or SendData.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SoltaBex
{
    /// <summary>
    /// Every array below has 256 slots, so any byte port number indexes it directly, and slot i
    /// belongs to the port named COMi.
    /// </summary>
    public class CModem
    {
        /// <summary>
        /// The open port of each slot. It is non-null from AcceptNewConnectionEvent until
        /// CloseExistConnectionEvent, and ConnectionCount counts these.
        /// </summary>
        private SerialPort[] cSerialPort;
        /// <summary>
        /// Baud rate applied when Connect opens the port; the default is 600.
        /// </summary>
        private int[] nBaudRate;
        /// <summary>
        /// Pause in milliseconds after each byte written by SendData. The default is 50, so a
        /// 20-byte payload takes at least one second.
        /// </summary>
        private int[] nDelay;
        /// <summary>
        /// Parity applied when Connect opens the port; every slot starts at None.
        /// </summary>
        private Parity[] enParity;

        /// <summary>
        /// Last state a job reported for each port. modem_DataReceived reads it to decide whether
        /// incoming bytes are modem replies or data.
        /// </summary>
        private CommunicationCurrentState[] enCurrentState;

        /// <summary>
        /// Milliseconds each AT setup command waits for its reply (default 2000).
        /// </summary>
        private int[] nWaitForModemCommunication;
        /// <summary>
        /// Milliseconds the dial command waits for its reply (default 90000).
        /// </summary>
        private int[] nWaitForModemDialing;

        /// <summary>
        /// True while a send is in progress on that port; SendData waits on it before starting
        /// another.
        /// </summary>
        private bool[] bBusyState;
        /// <summary>
        /// Phone number, dial mode, volume and DTR/RTS settings that are copied into each Connect
        /// job.
        /// </summary>
        private ModemProperty[] stModemProperty;

        /// <summary>
        /// 接口初始化，建立通訊，並在使用者指令之下執行通訊
        /// </summary>
        public CModem()
        {
            cSerialPort = new SerialPort[256];
            nBaudRate = new int[256];
            nDelay = new int[256];
            enParity = new Parity[256];

            enCurrentState = new CommunicationCurrentState[256];

            nWaitForModemCommunication = new int[256];
            nWaitForModemDialing = new int[256];

            bBusyState = new bool[256];

            // Subscribing these private no-op handlers keeps all three events non-null. That lets
            // the code below raise them directly even when no outside handler is attached.
            ChannelStateChanged += new SerialPortChannelStateChangedEventDelegate(CModem_ChannelStateChanged);
            DataReceivedEvent += new SerialPortDataReceivedEventDelegate(CModem_DataReceivedEvent);
            ExceptionOccurred += new SerialPortExceptionEventDelegate(CModem_ExceptionOccurred);

            stModemProperty = new ModemProperty[256];

            // The loop starts at 1, so slot 0 keeps the type defaults, such as a zero baud rate
            // and a null phone number.
            for (int i = 1; i < 256; ++i)
            {
                cSerialPort[i] = null;
                nBaudRate[i] = 600;
                nDelay[i] = 50;
                enParity[i] = Parity.None;
                enCurrentState[i] = CommunicationCurrentState.Unspecified;
                nWaitForModemCommunication[i] = 2000;
                nWaitForModemDialing[i] = 90000;
                bBusyState[i] = false;
                // Array elements of a struct type are variables, so these assignments change the
                // stored element in place rather than a copy.
                stModemProperty[i].sPhoneNumber = "";
                stModemProperty[i].enSpeakerVolume = ModemVolume.Low;
                stModemProperty[i].enDialMode = ModemDialMode.Tone;
                stModemProperty[i].bDtrEnable = true;
                stModemProperty[i].bRtsEnable = true;
            }
        }

        //以下三個副程式是用來解決透過ocx元件時, 私有宣告事件無法接收到事件的方法, 所以, 特別在此再增加 三個事件, 於各副程式GUI之間傳遞, 才能成功接收事件
        private void CModem_ExceptionOccurred(ushort usPortNumber, ExceptionType enException, string sMessage)
        {
        }

        private void CModem_DataReceivedEvent(ushort usPortNumber, byte[] byData)
        {
        }

        private void CModem_ChannelStateChanged(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
        }

        /// <summary>
        /// 設定 Port Baudrate Value
        /// </summary>
        /// <param name="byPortNumber">Port Number</param>
        /// <param name="nBaudRateValue">Baudrate Value</param>
        public void SetPortBaudrate(byte byPortNumber, int nBaudRateValue)
        {
            // Nothing is checked here. The value reaches the SerialPort only at the next Connect,
            // where a rate the port rejects throws inside the job and is reported as Failed.
            nBaudRate[byPortNumber] = nBaudRateValue;
        }

        /// <summary>
        /// Set the delay value between the Bytes send.
        /// </summary>
        /// <param name="byPortNumber">Port number</param>
        /// <param name="nDelayValue">Delay Value (Unit: Millisecond)</param>
        public void SetPortDelay(byte byPortNumber, int nDelayValue)
        {
            // Read when SendData builds its job, so a send already running keeps the delay it
            // started with.
            nDelay[byPortNumber] = nDelayValue;
        }

        /// <summary>
        /// 取得指定Port連線通道目前狀態
        /// </summary>
        /// <param name="byPortNumber">Port Number</param>
        /// <returns>
        /// 連線通道目前狀態
        /// </returns>
        public CommunicationCurrentState GetPortState(byte byPortNumber)
        {
            // Returns the state a job last reported for this port; it stays at the constructor's
            // Unspecified until the first report.
            return enCurrentState[byPortNumber];
        }

        /// <summary>
        /// 取得所有Port連線通道目前狀態
        /// </summary>
        /// <returns>
        /// 所有連線通道目前狀態
        /// </returns>
        public CommunicationCurrentState[] GetAllPortState()
        {
            // Returns the internal array itself. The caller therefore sees later state changes,
            // and any write to it changes what GetPortState and modem_DataReceived read.
            return enCurrentState;
        }

        /// <summary>
        /// Modem's waiting time (Unit: ms)
        /// </summary>
        /// <param name="byPortNumber">Port number</param>
        /// <param name="nWaitForModemCommunicationValue">nWaitForModemCommunicationValue (default : 2000ms)</param>
        /// <param name="nWaitForModemDialingValue">nWaitForModemDialingValue (default : 90000ms)</param>
        public void SetModemOperationsWaiting(byte byPortNumber, int nWaitForModemCommunicationValue, int nWaitForModemDialingValue)
        {
            // Both values become WaitAny timeouts in milliseconds at the next Connect. For
            // example, 2000 and 90000 allow up to 6 × 2000 + 90000 = 102000 ms for setup plus
            // dialing.
            nWaitForModemCommunication[byPortNumber] = nWaitForModemCommunicationValue;
            nWaitForModemDialing[byPortNumber] = nWaitForModemDialingValue;
        }

        /// <summary>
        /// Set the Phone number for a Modem.
        /// </summary>
        /// <param name="byPortNumber">Port number</param>
        /// <param name="sPhoneNumber">Phone number</param>
        /// <param name="enDialMode">MF or MT</param>
        /// <param name="enSpeakerVolume">Modem speaker volume</param>
        public void SetModemProperty(byte byPortNumber, String sPhoneNumber, ModemDialMode enDialMode, ModemVolume enSpeakerVolume)
        {
            // Stored only. The next Connect copies these values into its job, which writes the
            // number byte by byte after ATD.
            stModemProperty[byPortNumber].sPhoneNumber = sPhoneNumber;
            stModemProperty[byPortNumber].enSpeakerVolume = enSpeakerVolume;
            stModemProperty[byPortNumber].enDialMode = enDialMode;
            // DTR and RTS are forced to true on every call, so the port raises both lines when
            // Connect opens it.
            stModemProperty[byPortNumber].bDtrEnable = true;
            stModemProperty[byPortNumber].bRtsEnable = true;
        }

        /// <summary>
        /// 取得目前有幾個channel經由此物件創建連線
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                int nCount = 0;

                // Slot 0 is skipped, so only COM1 to COM255 are counted; with ports 3 and 5 open
                // the count is 2.
                for (int i = 1; i < 256; ++i)
                {
                    if (cSerialPort[i] != null)
                    {
                        ++nCount;
                    }
                }

                return nCount;
            }
        }

        /// <summary>
        /// 當通訊界面收到傳來的資料時會產生此項事件
        /// </summary>
        public event SerialPortDataReceivedEventDelegate DataReceivedEvent;

        /// <summary>
        /// 當通訊界面產生連線變化會產生此項事件
        /// </summary>
        public event SerialPortChannelStateChangedEventDelegate ChannelStateChanged;

        /// <summary>
        /// 在驅動程式執行時將會回覆出錯誤訊息
        /// </summary>
        public event SerialPortExceptionEventDelegate ExceptionOccurred;

        /// <summary>
        /// Send data to Port
        /// </summary>
        /// <param name="usPortNumber">Port Number</param>
        /// <param name="sDummy">字元</param>
        /// <param name="byData">Byte Array</param>
        public void SendData(ushort usPortNumber, String sDummy, byte[] byData)
        {
            // Only the low 8 bits of the number survive the cast in the default unchecked context,
            // so 259 addresses port 3. The string argument is not used.
            SendData((byte)usPortNumber, byData);
        }

        /// <summary>
        /// Send data to Port
        /// </summary>
        /// <param name="byPortNumber">Port Number</param>
        /// <param name="byData">Byte Array</param>
        public void SendData(byte byPortNumber, byte[] byData)
        {
            try
            {
                // The job gets the slot's SerialPort as it is now. When the slot is null, the job
                // writes nothing but still clears the busy flag.
                SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);

                // Replies from the job carry this number, so CModem's handlers update this port's
                // slots.
                cSerialPortJob.byPortNumber = byPortNumber;
                cSerialPortJob.byData = byData;
                // Captured here, so a later SetPortDelay does not change this send.
                cSerialPortJob.nDelayBetweenBytes = nDelay[byPortNumber];
                // Send raises BusyStateChangedEvent, and after a failed write its Disconnect
                // raises the other three. The events are raised without null checks, so all four
                // must be subscribed before Send.
                cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
                cSerialPortJob.BusyStateChangedEvent += new SerialPortBusyStateChangedDelegate(BusyStateChangedEvent);

                // Waits, while still pumping UI messages and sleeping 1 ms between checks, until the
                // previous send on this port clears the busy flag. Sends on one port are thereby
                // serialized, while other ports stay independent.
                do
                {
                    Application.DoEvents();
                    if (bBusyState[byPortNumber])
                    {
                        Thread.Sleep(1);
                    }
                } while (bBusyState[byPortNumber]);

                // The flag is set before Send and cleared in Send's finally (after a failed write,
                // already in its catch) through BusyStateChangedEvent. Send always reaches that
                // finally, so the flag cannot stay set after a send.
                bBusyState[byPortNumber] = true;

                // Runs on the caller's thread and returns only after every byte has been written
                // and followed by its delay; 10 bytes at 50 ms take at least 500 ms.
                cSerialPortJob.Send();
            }
            catch (Exception exp)
            {
                // Reports failures in building or running the job itself. Send handles its own
                // write errors, so those do not arrive here.
                ExceptionOccurred(byPortNumber, ExceptionType.StartingSendThreadFailed, exp.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 建立連線(Port)
        /// </summary>
        /// <param name="usPortNumber">Port Number</param>
        /// <param name="sDummy">文字(未使用)</param>
        /// <param name="bDummy">是否追加建立連線</param>
        public void Connect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            // As in SendData, the cast keeps the low 8 bits; the text and flag arguments are not
            // used.
            Connect((byte)usPortNumber);
        }

        /// <summary>
        /// 建立連線(Port)
        /// </summary>
        /// <param name="byPortNumber">Port Number</param>
        public void Connect(byte byPortNumber)
        {
            try
            {
                // A fresh job is made per call. Its state field is a copy, so it sees this port's
                // last reported state, and its own changes reach enCurrentState only through
                // CurrentStateChangedEvent.
                SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);

                cSerialPortJob.byPortNumber = byPortNumber;
                // Every setting is copied from the port's slots here, so setter calls made after
                // this point do not affect this attempt.
                cSerialPortJob.nBaudRate = nBaudRate[byPortNumber];
                cSerialPortJob.enParity = enParity[byPortNumber];
                cSerialPortJob.bDtrEnable = stModemProperty[byPortNumber].bDtrEnable;
                cSerialPortJob.bRtsEnable = stModemProperty[byPortNumber].bRtsEnable;
                cSerialPortJob.sPhoneNumber = stModemProperty[byPortNumber].sPhoneNumber;
                cSerialPortJob.enDialMode = stModemProperty[byPortNumber].enDialMode;
                cSerialPortJob.enSpeakerVolume = stModemProperty[byPortNumber].enSpeakerVolume;
                cSerialPortJob.nWaitForModemCommunication = nWaitForModemCommunication[byPortNumber];
                cSerialPortJob.nWaitForModemDialing = nWaitForModemDialing[byPortNumber];
                cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);

                // Blocks until setup and dialing finish or fail, which with the defaults can take
                // up to about 102 seconds. If the slot already holds a port or the state is
                // Connecting or Dialing, the job instead closes any existing port and reports
                // Failed.
                cSerialPortJob.Connect();
            }
            catch (Exception exp)
            {
                ExceptionOccurred(byPortNumber, ExceptionType.StartingConnectThreadFailed, exp.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 關閉Modem功能
        /// </summary>
        /// <param name="usPortNumber">連線通道(Port)號碼</param>
        /// <param name="sDummy">文字(未使用)</param>
        /// <param name="bDummy">是否追加建立連線</param>
        public void Disconnect(ushort usPortNumber, string sDummy, bool bDummy)
        {
            // The cast keeps the low 8 bits, and the text and flag arguments are not used.
            Disconnect((byte)usPortNumber);
        }

        /// <summary>
        /// 關閉Modem功能
        /// </summary>
        /// <param name="byPortNumber">連線通道(Port)號碼</param>
        public void Disconnect(byte byPortNumber)
        {
            try
            {
                // Only the port and its state are needed; the job's Disconnect reads none of the
                // dial or line settings.
                SerialPortJobClass cSerialPortJob = new SerialPortJobClass(cSerialPort[byPortNumber], enCurrentState[byPortNumber]);

                cSerialPortJob.byPortNumber = byPortNumber;
                cSerialPortJob.CurrentStateChangedEvent += new SerialPortChannelStateChangedEventDelegate(CurrentStateChangedEvent);
                cSerialPortJob.AcceptNewConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
                cSerialPortJob.CloseExistConnectionEvent += new SerialPortAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);

                // Does nothing when the slot is empty or the last state is Disconnecting.
                // Otherwise it reports Disconnecting, closes the port, frees the slot and reports
                // Disconnected.
                cSerialPortJob.Disconnect();
            }
            catch (Exception exp)
            {
                ExceptionOccurred(byPortNumber, ExceptionType.StartingDisconnectThreadFailed, exp.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 關閉連線
        /// </summary>
        /// <param name="usPortNumber">連線通道(Port)號碼</param>
        /// <param name="cSerialPortValue">COM Port類別實體</param>
        private void CloseExistConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            // Clearing the slot is what ConnectionCount and the next Connect treat as no
            // connection, since a job's Connect opens a port only when the slot is null.
            cSerialPortValue.Close();
            cSerialPort[usPortNumber] = null;
            Application.DoEvents();
        }

        /// <summary>
        /// 指派連線通道類別實體
        /// </summary>
        /// <param name="usPortNumber">連線通道(Port)號碼</param>
        /// <param name="cSerialPortValue">COM Port類別實體</param>
        private void AcceptNewConnectionEvent(ushort usPortNumber, SerialPort cSerialPortValue)
        {
            // These handlers stay attached for the port's whole life, while the job's own handlers
            // are removed once it is Connected.
            cSerialPortValue.DataReceived += new SerialDataReceivedEventHandler(modem_DataReceived);
            cSerialPortValue.PinChanged += new SerialPinChangedEventHandler(modem_PinChanged);
            cSerialPortValue.ErrorReceived += new SerialErrorReceivedEventHandler(modem_ErrorReceived);

            // Stored right after Open, before any AT command, so ConnectionCount already includes
            // a port that is still being set up.
            cSerialPort[usPortNumber] = cSerialPortValue;
            Application.DoEvents();
        }

        /// <summary>
        /// 事件連線狀態改變事件
        /// </summary>
        /// <param name="usPortNumber">連線通道(Port)號碼</param>
        /// <param name="enNewState">目前狀態</param>
        private void CurrentStateChangedEvent(ushort usPortNumber, CommunicationCurrentState enNewState)
        {
            // The state is stored before the event is raised, so a ChannelStateChanged handler
            // that calls GetPortState sees the new value.
            enCurrentState[usPortNumber] = enNewState;
            ChannelStateChanged(usPortNumber, enNewState);
            Application.DoEvents();
        }

        /// <summary>
        /// 通訊是否忙碌事件
        /// </summary>
        /// <param name="usPortNumber">連線通道(Port)號碼</param>
        /// <param name="bBusy">目前忙碌?</param>
        private void BusyStateChangedEvent(ushort usPortNumber, bool bBusy)
        {
            // Clearing the flag lets a SendData that is waiting in its loop for this port go
            // ahead.
            bBusyState[usPortNumber] = bBusy;
            Application.DoEvents();
        }

        private void modem_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Stays 0 if the exception happens before the port name is parsed, so such failures
            // are reported for port 0.
            byte byPortNumber = 0;

            try
            {
                SerialPort spCOM = (SerialPort)sender;

                switch (e.EventType)
                {
                    case SerialData.Chars:
                        {
                            // Reads all bytes buffered when the event is handled, so one event may
                            // carry several bytes or only part of a message.
                            byte[] byReceived = new byte[spCOM.BytesToRead];
                            spCOM.Read(byReceived, 0, byReceived.GetLength(0));
                            // The number is taken from the port name after the first three
                            // characters, so "COM12" gives 12. A number above 255 or a non-digit
                            // makes Byte.Parse throw, and the bytes have already been read by
                            // then.
                            byPortNumber = Byte.Parse(spCOM.PortName.Substring(3).Trim());

                            // Bytes arriving while Connecting or Dialing are modem replies meant
                            // for the job, so they are dropped here. In every other state,
                            // Connected included, they are passed on.
                            switch (enCurrentState[byPortNumber])
                            {
                                case CommunicationCurrentState.Connecting:
                                case CommunicationCurrentState.Dialing:
                                    break;

                                default:
                                    {
                                        // Raised on the serial port's event thread with the bytes
                                        // exactly as read.
                                        DataReceivedEvent(byPortNumber, byReceived);
                                    }
                                    break;
                            }
                        }
                        break;

                    // End-of-file notifications carry no data to forward.
                    case SerialData.Eof:
                        break;

                    default:
                        break;
                }
            }
            catch (Exception exp)
            {
                // Like DataReceivedEvent, this is raised from the serial port's event thread
                // rather than the UI thread.
                ExceptionOccurred(byPortNumber, ExceptionType.SerialPortDataReceivedFailed, exp.ToString());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Every case is empty, so a receive error is taken from the port and changes neither the
        /// state nor the slot.
        /// </summary>
        private void modem_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialError.RXOver:
                        {
                        }
                        break;

                    case SerialError.Overrun:
                        {
                        }
                        break;

                    case SerialError.RXParity:
                        {
                        }
                        break;

                    case SerialError.Frame:
                        {
                        }
                        break;

                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every case is empty, so a pin change, carrier detect included, does not change the
        /// channel state.
        /// </summary>
        private void modem_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            try
            {
                switch (e.EventType)
                {
                    case SerialPinChange.CDChanged:
                        {
                        }
                        break;

                    case SerialPinChange.CtsChanged:
                        {
                        }
                        break;

                    case SerialPinChange.DsrChanged:
                        {
                        }
                        break;

                    case SerialPinChange.Break:
                        {
                        }
                        break;

                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 資料存放區
        /// </summary>
        private class SerialPortJobClass
        {
            /// <summary>
            /// Which AT command is waiting for its reply. CheckModemReceivedData picks its parsing
            /// rule from this value, and Unspecified means incoming bytes are not parsed.
            /// </summary>
            private enum ConnectingState : byte
            {
                Unspecified = 0,

                SetCommandEchoOff,
                SetModemResultCodesOn,
                SetModemResultCodesToNumeric,
                SetModemControlUntilConnect,
                SetModemVolume,
                SetModemReportsTypeAll,

                Dialing
            }

            /// <summary>
            /// Outcome of the latest wait. Each step of Connect runs only while the value is Ack,
            /// and the final value picks the state that is reported.
            /// </summary>
            private enum ModemResponse : byte
            {
                /// <summary>
                /// 未指定
                /// </summary>
                Unspecified = 0,

                /// <summary>
                /// 等待回應
                /// </summary>
                Wait,

                /// <summary>
                /// 回應正確    
                /// </summary>
                Ack,

                /// <summary>
                /// 回應不正確
                /// </summary>
                Nack,

                /// <summary>
                /// 等待逾時
                /// </summary>
                Timeout,

                /// <summary>
                /// 回應等待取消
                /// </summary>
                Canceled
            }

            /// <summary>
            /// Set before each command is written, so the reply is parsed under the rule for that
            /// command.
            /// </summary>
            private ConnectingState _ConnectingState;

            /// <summary>
            /// Progress flags for the reply being parsed. They are kept across received chunks and
            /// across commands, and are reset only when all three are true.
            /// </summary>
            private bool[] bComplete = new bool[3];

            /// <summary>
            /// These events are raised without null checks. Each CModem method therefore subscribes
            /// the events its job method uses before calling it, and only SendData subscribes
            /// BusyStateChangedEvent, which Send needs.
            /// </summary>
            public event SerialPortChannelStateChangedEventDelegate CurrentStateChangedEvent;

            public event SerialPortAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;

            public event SerialPortAcceptNewConnectionEventDelegate CloseExistConnectionEvent;

            public event SerialPortBusyStateChangedDelegate BusyStateChangedEvent;

            /// <summary>
            /// The port this job works on: the slot's port for Send and Disconnect, or the one that
            /// Connect creates.
            /// </summary>
            private SerialPort cSerialPort;
            /// <summary>
            /// The job's own copy of the port state. Connect and Disconnect test and change it, and
            /// CurrentStateChanged passes each change out.
            /// </summary>
            private CommunicationCurrentState enCurrentState;

            public byte byPortNumber;

            public byte[] byData;

            public int nDelayBetweenBytes;

            public int nBaudRate;
            public Parity enParity;
            public bool bDtrEnable;
            public bool bRtsEnable;

            public string sPhoneNumber;
            public ModemDialMode enDialMode;
            public ModemVolume enSpeakerVolume;

            public int nWaitForModemCommunication;
            public int nWaitForModemDialing;

            /// <summary>
            /// Auto-reset events: a Set releases one wait and clears itself. A Set made while no
            /// wait is running stays signalled and ends the next wait at once.
            /// </summary>
            private EventWaitHandle _eventAck;
            private EventWaitHandle _eventNack;

            /// <summary>
            /// The order matters: WaitAny returns 0 for _eventAck and 1 for _eventNack, which
            /// Connect maps to Ack and Nack.
            /// </summary>
            private WaitHandle[] _eventArray;

            /// <summary>
            /// 儲存資料
            /// </summary>
            /// <param name="cSerialPortValue">COM Port類別實體</param>
            /// <param name="enCurrentStateValue">目前狀態</param>
            public SerialPortJobClass(SerialPort cSerialPortValue, CommunicationCurrentState enCurrentStateValue)
            {
                // Stores the slot's current port and state. The public fields start at the
                // defaults below until the caller overwrites them.
                cSerialPort = cSerialPortValue;
                enCurrentState = enCurrentStateValue;

                _ConnectingState = ConnectingState.Unspecified;

                byPortNumber = 0;

                byData = null;

                nDelayBetweenBytes = 0;

                // These defaults match CModem's own. CModem's Connect overwrites them, while Send
                // and Disconnect read none of the dial or line settings.
                nBaudRate = 600;
                enParity = Parity.None;

                bDtrEnable = true;
                bRtsEnable = true;

                sPhoneNumber = "";
                enDialMode = ModemDialMode.Tone;
                enSpeakerVolume = ModemVolume.Low;

                nWaitForModemCommunication = 2000; //default: 2000 ms
                nWaitForModemDialing = 90000; //default: 90000 ms

                // Both events start unsignalled, so the first WaitAny really waits for a reply.
                _eventAck = new AutoResetEvent(false);
                _eventNack = new AutoResetEvent(false);

                _eventArray = new WaitHandle[2];

                _eventArray[0] = _eventAck;
                _eventArray[1] = _eventNack;
            }

            /// <summary>
            /// 傳送資料
            /// </summary>
            public void Send()
            {
                try
                {
                    if (cSerialPort != null)
                    {
                        // Writes one byte at a time from the lower bound to the upper bound,
                        // pausing after each, and an empty array writes nothing. A null array
                        // throws here and takes the catch path, which disconnects the port.
                        for (int nI = byData.GetLowerBound(0); nI <= byData.GetUpperBound(0); ++nI)
                        {
                            cSerialPort.Write(byData, nI, 1);
                            Thread.Sleep(nDelayBetweenBytes);
                        }
                    }
                }
                catch
                {
                    // Any write failure tears the link down, which reports Disconnecting and
                    // Disconnected and frees the port slot. The port is no longer busy by then, so
                    // a send started from those reports does not wait for this one.
                    BusyStateChangedEvent(byPortNumber, false);
                    Disconnect();
                }
                finally
                {
                    // Runs after success and failure alike, so after the catch has already cleared
                    // the flag it is cleared once more.
                    BusyStateChangedEvent(byPortNumber, false);
                }
            }

            /// <summary>
            /// 建立連線(Modem Communication)
            /// </summary>
            public void Connect()
            {
                try
                {
                    // Setup starts only when the slot has no port and no other setup is under way
                    // for this port.
                    if (cSerialPort == null
                        && enCurrentState != CommunicationCurrentState.Connecting
                        && enCurrentState != CommunicationCurrentState.Dialing)
                    {
                        _ConnectingState = ConnectingState.Unspecified;

                        // Reported before the port opens, so GetPortState and modem_DataReceived
                        // treat the port as being set up from the start.
                        enCurrentState = CommunicationCurrentState.Connecting;
                        CurrentStateChanged();

                        cSerialPort = new SerialPort();
                        // Port number 7, for example, opens the port named COM7.
                        cSerialPort.PortName = "COM" + byPortNumber.ToString().Trim();

                        // A SerialPort that was just created is not open, so this branch always
                        // runs.
                        if (!cSerialPort.IsOpen)
                        {
                            cSerialPort.BaudRate = nBaudRate;
                            cSerialPort.DataBits = 8;
                            cSerialPort.DiscardNull = false;
                            cSerialPort.DtrEnable = bDtrEnable;
                            cSerialPort.RtsEnable = bRtsEnable;
                            cSerialPort.StopBits = StopBits.One;
                            // A threshold of 1 raises DataReceived as soon as one byte arrives, so
                            // short replies such as "0" followed by CR are seen promptly.
                            cSerialPort.ReceivedBytesThreshold = 1;
                            cSerialPort.Encoding = Encoding.ASCII;
                            cSerialPort.Handshake = Handshake.None;
                            cSerialPort.Parity = enParity;

                            cSerialPort.Open();
                            // The job's handlers are attached after Open and pass each reply to
                            // CheckModemReceivedData.
                            cSerialPort.DataReceived += new SerialDataReceivedEventHandler(spCOM_DataReceived);
                            cSerialPort.PinChanged += new SerialPinChangedEventHandler(spCOM_PinChanged);
                            cSerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(spCOM_ErrorReceived);

                            // Stores the port in CModem's slot and attaches CModem's own handlers.
                            // Every failure path below frees the slot again through
                            // CloseExistConnectionEvent.
                            AcceptNewConnectionEvent(byPortNumber, cSerialPort);

                            #region Connecting : Set ATE0, Set ATQ0, Set ATV0, Set ATM1, Set ATL, Set ATX4, Set ATD...

                            ArrayList aryList = new ArrayList();
                            // Starting at Ack lets the first step run. Each later step runs only
                            // if the previous wait ended in Ack, so a timeout on ATV0, for
                            // example, skips ATM1 through ATD and ends as Timeout.
                            ModemResponse enModemResponse = ModemResponse.Ack;

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATE0
                                _ConnectingState = ConnectingState.SetCommandEchoOff;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'E');
                                aryList.Add((byte)('0'));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                // The command is the letters, the digit, then CR and LF. The next
                                // WaitAny waits up to nWaitForModemCommunication ms for
                                // CheckModemReceivedData to set one of the events.
                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                // WaitAny returns the index of the signalled handle, or
                                // WaitHandle.WaitTimeout when the time runs out; that falls to
                                // default and becomes Timeout.
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATQ0
                                _ConnectingState = ConnectingState.SetModemResultCodesOn;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'Q');
                                aryList.Add((byte)('0'));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATV0
                                _ConnectingState = ConnectingState.SetModemResultCodesToNumeric;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'V');
                                aryList.Add((byte)('0'));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            #region Dialing Control
                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATM1
                                _ConnectingState = ConnectingState.SetModemControlUntilConnect;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'M');
                                aryList.Add((byte)('1'));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATL
                                _ConnectingState = ConnectingState.SetModemVolume;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'L');
                                // The ModemVolume value itself is written as the byte after "L",
                                // so its numeric value must be the character code the modem
                                // expects for that level.
                                aryList.Add((byte)(enSpeakerVolume));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Set ATX4
                                _ConnectingState = ConnectingState.SetModemReportsTypeAll;

                                aryList.Clear();
                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'X');
                                aryList.Add((byte)('4'));
                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemCommunication, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            #endregion //Dialing Control

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                //Send dialing commond
                                _ConnectingState = ConnectingState.Dialing;
                                aryList.Clear();

                                // Reported before the dial command is sent. From here
                                // modem_DataReceived drops incoming bytes, and the job parses them
                                // under the Dialing rule.
                                enCurrentState = CommunicationCurrentState.Dialing;
                                CurrentStateChanged();

                                byte[] byPhoneNumber = new byte[sPhoneNumber.Length];
                                for (int nJ = 0; nJ < sPhoneNumber.Length; ++nJ)
                                {
                                    // Each character is cast to a byte, keeping only its low 8
                                    // bits, so ASCII digits pass through unchanged. An empty
                                    // number sends only "ATD", the mode byte, CR and LF.
                                    byPhoneNumber[nJ] = (byte)sPhoneNumber[nJ];
                                    Application.DoEvents();
                                }

                                aryList.Add((byte)'A');
                                aryList.Add((byte)'T');
                                aryList.Add((byte)'D');
                                // The ModemDialMode value is written as a raw byte, so its numeric
                                // value must be the character code of the dial-mode character.
                                aryList.Add((byte)enDialMode);

                                foreach (byte byPhoneChar in byPhoneNumber)
                                {
                                    aryList.Add(byPhoneChar);
                                    Application.DoEvents();
                                }

                                aryList.Add((byte)(13));
                                aryList.Add((byte)(10));

                                cSerialPort.Write((byte[])aryList.ToArray(typeof(byte)), 0, aryList.Count);

                                Application.DoEvents();
                                // The dial wait uses the longer nWaitForModemDialing. A dial reply
                                // whose CR arrives without completing the Dialing pattern sets
                                // Nack here, and the attempt ends as Failed.
                                switch (WaitHandle.WaitAny(_eventArray, nWaitForModemDialing, true))
                                {
                                    case 0:
                                        enModemResponse = ModemResponse.Ack;
                                        break;

                                    case 1:
                                        enModemResponse = ModemResponse.Nack;
                                        break;

                                    case 2:
                                        enModemResponse = ModemResponse.Canceled;
                                        break;

                                    default:
                                        enModemResponse = ModemResponse.Timeout;
                                        break;
                                }
                            }

                            // Returning to Unspecified means any later byte that reaches
                            // CheckModemReceivedData is no longer parsed.
                            _ConnectingState = ConnectingState.Unspecified;

                            if (enModemResponse == ModemResponse.Ack)
                            {
                                // The new state is set first, then the job's handlers are removed,
                                // then the change is reported. From that report on, incoming bytes
                                // reach DataReceivedEvent only through modem_DataReceived.
                                enCurrentState = CommunicationCurrentState.Connected;

                                // Removing with new delegate instances works because delegate
                                // equality compares the target object and the method.
                                cSerialPort.DataReceived -= new SerialDataReceivedEventHandler(spCOM_DataReceived);
                                cSerialPort.PinChanged -= new SerialPinChangedEventHandler(spCOM_PinChanged);
                                cSerialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(spCOM_ErrorReceived);

                                CurrentStateChanged();
                            }
                            else
                            {
                                // Failure path: close the port, free the slot, then report Failed
                                // for Nack or Timeout. For Canceled no further state is reported.
                                if (cSerialPort.IsOpen)
                                {
                                    cSerialPort.Close();
                                }

                                CloseExistConnectionEvent(byPortNumber, cSerialPort);

                                if (enModemResponse == ModemResponse.Nack)
                                {
                                    enCurrentState = CommunicationCurrentState.Failed;
                                    CurrentStateChanged();
                                }
                                else if (enModemResponse == ModemResponse.Timeout)
                                {
                                    enCurrentState = CommunicationCurrentState.Timeout;
                                    CurrentStateChanged();
                                }
                            }

                            #endregion //Connecting : Set ATE0, Set ATQ0, Set ATV0, Set ATM1, Set ATL, Set ATX4, Set ATD...
                        }
                        else
                        {
                            // Reached when the slot already holds a port or the state is
                            // Connecting or Dialing. Any existing port is closed, then Failed is
                            // reported.
                            if (cSerialPort != null)
                            {
                                cSerialPort.Close();
                                System.Windows.Forms.Application.DoEvents();
                            }

                            enCurrentState = CommunicationCurrentState.Failed;
                            CurrentStateChanged();
                        }
                    }
                }
                catch
                {
                    // Any exception during setup closes the port if one was created, releases its
                    // slot (a port registered before a write failed) and reports Failed.
                    if (cSerialPort != null)
                    {
                        cSerialPort.Close();
                        CloseExistConnectionEvent(byPortNumber, cSerialPort);
                        System.Windows.Forms.Application.DoEvents();
                    }

                    enCurrentState = CommunicationCurrentState.Failed;
                    CurrentStateChanged();
                }
            }

            /// <summary>
            /// 終止連線
            /// </summary>
            public void Disconnect()
            {
                try
                {
                    // Skips an empty slot and a port whose last reported state is Disconnecting.
                    if (cSerialPort != null
                        && enCurrentState != CommunicationCurrentState.Disconnecting)
                    {
                        enCurrentState = CommunicationCurrentState.Disconnecting;
                        CurrentStateChanged();

                        if (cSerialPort.IsOpen)
                        {
                            cSerialPort.Close();
                        }

                        // The slot is freed between the two reports, so a handler for Disconnected
                        // already sees ConnectionCount without this port.
                        CloseExistConnectionEvent(byPortNumber, cSerialPort);

                        enCurrentState = CommunicationCurrentState.Disconnected;
                        CurrentStateChanged();
                    }
                }
                catch
                {
                    // Whatever step failed, CModem's slot is still released.
                    CloseExistConnectionEvent(byPortNumber, cSerialPort);
                }
            }

            /// <summary>
            /// 事件連線狀態改變事件
            /// </summary>
            private void CurrentStateChanged()
            {
                // Raised without a null check on the thread that changed the state, which is the
                // thread that called the CModem method.
                CurrentStateChangedEvent(byPortNumber, enCurrentState);
            }

            /// <summary>
            /// Modem資料功能
            /// </summary>
            /// <param name="byData">Byte陣列</param>
            private void CheckModemReceivedData(byte[] byData)
            {
                // During the setup commands a reply is complete at the carriage return (13) after
                // its text, so "0" CR or CR LF "OK" CR LF counts once however it is split. While
                // dialing, a reply needs at least three bytes, the third or a later one being a
                // carriage return (13); for example, "1" followed by CR and LF completes on the
                // third byte.
                foreach (byte byChar in byData)
                {
                    switch (_ConnectingState)
                    {
                        // In every setup state, any reply text followed by CR counts, whatever the
                        // text is: "4" then CR completes the same as "0" then CR. A lone CR LF
                        // does not complete, because CR counts only after text. These states never
                        // set Nack, so an unmatched reply waits until the timeout.
                        case ConnectingState.SetCommandEchoOff:
                            {
                                // Flag 0 means some byte other than CR or LF has been seen, flag 1
                                // is set by any byte, and flag 2 means a CR came after that text.
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        case ConnectingState.SetModemResultCodesOn:
                            {
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        case ConnectingState.SetModemResultCodesToNumeric:
                            {
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        case ConnectingState.SetModemControlUntilConnect:
                            {
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        case ConnectingState.SetModemVolume:
                            {
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        case ConnectingState.SetModemReportsTypeAll:
                            {
                                bComplete[0] = bComplete[0] || (byChar != (byte)13 && byChar != (byte)10);
                                bComplete[1] = true;
                                bComplete[2] = bComplete[2] || (bComplete[0] && byChar == (byte)13);
                            }
                            break;

                        // Counts bytes: the first sets flag 0, the second sets flag 1, and only a
                        // CR from the third byte on sets flag 2. So "3" then CR leaves the reply
                        // incomplete, and because the chunk contains a CR the wait ends as Nack.
                        case ConnectingState.Dialing:
                            {
                                if (bComplete[0] == false)
                                {
                                    bComplete[0] = true;
                                }
                                else
                                {
                                    if (bComplete[1] == false)
                                    {
                                        bComplete[1] = true;
                                    }
                                    else
                                    {
                                        if (bComplete[2] == false && byChar == (byte)13)
                                        {
                                            bComplete[2] = true;
                                        }
                                    }
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }

                // When all three flags are set, they are cleared for the next reply and the
                // waiting Connect is released with Ack.
                if (bComplete[0] && bComplete[1] && bComplete[2])
                {
                    bComplete[0] = false;
                    bComplete[1] = false;
                    bComplete[2] = false;

                    _eventAck.Set();
                }
                else if (_ConnectingState == ConnectingState.Dialing && Array.IndexOf(byData, (byte)13) >= 0)
                {
                    // A dial reply whose carriage return came without completing the pattern
                    // signals Nack, which ends the wait as Nack; a part of a reply waits for the rest.
                    _eventNack.Set();
                }
            }

            /// <summary>
            /// Runs on the serial port's event thread while Connect blocks in WaitAny. It reads the
            /// job's state copy, which Connect changes between steps.
            /// </summary>
            private void spCOM_DataReceived(object sender, SerialDataReceivedEventArgs e)
            {
                try
                {
                    SerialPort spCOM = (SerialPort)sender;

                    switch (e.EventType)
                    {
                        case SerialData.Chars:
                            {
                                byte[] byReceived = new byte[spCOM.BytesToRead];
                                spCOM.Read(byReceived, 0, byReceived.GetLength(0));

                                // Replies are parsed only while the job is Connecting or Dialing;
                                // once the job is Connected these handlers have already been
                                // removed.
                                switch (enCurrentState)
                                {
                                    case CommunicationCurrentState.Connecting:
                                        {
                                            CheckModemReceivedData(byReceived);
                                        }
                                        break;

                                    case CommunicationCurrentState.Dialing:
                                        {
                                            CheckModemReceivedData(byReceived);
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                            break;

                        case SerialData.Eof:
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Every case is empty, so a receive error during setup has no effect of its own; only
            /// replies and timeouts decide the outcome.
            /// </summary>
            private void spCOM_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialError.RXOver:
                            {
                            }
                            break;

                        case SerialError.Overrun:
                            {
                            }
                            break;

                        case SerialError.RXParity:
                            {
                            }
                            break;

                        case SerialError.Frame:
                            {
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Every case is empty, so no pin change, carrier detect included, affects setup.
            /// </summary>
            private void spCOM_PinChanged(object sender, SerialPinChangedEventArgs e)
            {
                try
                {
                    switch (e.EventType)
                    {
                        case SerialPinChange.CDChanged:
                            {
                            }
                            break;

                        case SerialPinChange.CtsChanged:
                            {
                            }
                            break;

                        case SerialPinChange.DsrChanged:
                            {
                            }
                            break;

                        case SerialPinChange.Break:
                            {
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Used both for attaching a newly opened port and for releasing one. The port number
        /// selects CModem's slot, and the SerialPort is the instance to store or to close.
        /// </summary>
        private delegate void SerialPortAcceptNewConnectionEventDelegate(
                     ushort usPortNumber, SerialPort cSerialPort);

        /// <summary>
        /// Kept per slot in stModemProperty and copied field by field into each Connect job.
        /// </summary>
        private struct ModemProperty
        {
            public string sPhoneNumber;
            public ModemDialMode enDialMode;
            public ModemVolume enSpeakerVolume;
            public bool bDtrEnable;
            public bool bRtsEnable;
        }
    }
}
