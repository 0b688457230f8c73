using System;
using System.Collections.Generic;
using PADeviceServiceCommon;
using System.Threading;

namespace PALAPDProtocol
{
    /// <summary>
    /// the DataLinkLayer is the Central Synchronization entity, therefore all operation need to be synchronized from within the
    /// DataLinkLayer !!!
    /// Two threads per DataLinkLayer instance are processing the DataLinkLayer, Incoming and Outgoing. The Incoming means events as well
    /// as data are incoming from L3 or from the connection over L1 - these events or data are passed to the processing thread from the
    /// L3 and L1 Thread(s) instances, also if events are passed by timer thread(s) these are also passed the same way to the processing
    /// thread
    /// A processing thread is like a tunnel, because we clean up the chaos on very end when the request is generated and when the data is send
    /// Thread synchronization is done by PtPObject containing at least the following Events:
    /// The SERVER has the Wait Events:
    /// ExitThreadEvent: whenever the Processing Thread is requested to exit
    /// DataAvailableEvent : whenever Data is available to process
    /// The CLIENT has the Wait Events:
    /// ExitThreadEvent: whenever the Processing Thread is requested to exit
    /// DataAvailableEvent: whenever Data is available to process
    /// 
    /// This Layer is the central instance of the DataLinkLayer and every related Event or Data has to pass thru this
    /// centralized Layer. Data which comes from L3 is encapsulated with header information which form the Layer L2
    /// Events which manage the connection are also passed thru this layer in one or the other direction
    /// this L2 Layer decodes whether new process is necessary to given events of L1, L3 or timer events or cyclic events
    /// that perform housekeeping (keep alive, flooding)
    /// a part of the state machine of the formal DataLinkLayer protocol is part of the L1 layer, so that frame sequencing is
    /// already done
    /// a part of the state machine which refers the F and CR bit are in this layer, because the relationship between those is part
    /// of the L2 protocol
    /// Important to notice with this is, that the state machine and its events are done here on the L2 Layer and it is their pendant
    /// </summary>
    public class CDataLinkLayer
    {
        #region structures
        //----------------------------------------------------------------------------------------------------//
        //                         publics                                                                    //
        //----------------------------------------------------------------------------------------------------//
        public class CSyncEvents
        {
            /// <summary>
            /// Each worker thread gets its own pair of auto-reset events. The pair is also kept in
            /// EventArray with Exit at index 0 ahead of DataAvailable, so WaitAny on that array
            /// would report an exit first.
            /// </summary>
            private EventWaitHandle _dataAvailableEvent;
            private EventWaitHandle _exitThreadEvent;
            private WaitHandle[] _eventArray;

            public CSyncEvents()
            {
                _dataAvailableEvent = new AutoResetEvent(false);
                _exitThreadEvent = new AutoResetEvent(false);
                _eventArray = new WaitHandle[2];
                _eventArray[0] = _exitThreadEvent;
                _eventArray[1] = _dataAvailableEvent;
            }
            public EventWaitHandle ExitThreadEvent
            {
                get { return _exitThreadEvent; }
            }
            public EventWaitHandle DataAvailableEvent
            {
                get { return _dataAvailableEvent; }
            }
            public WaitHandle[] EventArray
            {
                get { return _eventArray; }
            }
        } // CSyncEvents

        #endregion structures

        #region variables
        //----------------------------------------------------------------------------------------------------//
        //                         privates                                                                   //
        //----------------------------------------------------------------------------------------------------//
        // see general L2 state description from ISDN-LAPD Protocol
        // all those variables are outside the L2 state description
        int nV_S;
        int nV_A;
        int nV_R;
        int nK; // K = max number of I Frames waiting for ACK
        // combination of nK and nV_S creates wait situation for if(nV_S == nV_A + nK) within (nV_S state: 10)
        //
        int nRC; // Retry Counter
        int N200; // max N200
        int T200; // max T200
        int T203; // max T203

        byte[] byIData; // current Information Data to be sent

        /// <summary>
        // if (nV_S != nV_A)
        // it's needed eventually to repeat with same frame number to 
        // ensure that we repeat the right one do decrement and increment nV_S sometimes
        // i.) this is the very frame from nV_S minus 1
        // this is special situation where nV_R == nN_R after timeout occurred and nV_R was the last transmitted one
        /// </summary>
        byte[] byIDataLast; // need to save last send Data to be able to repeat it based on current nV_A and nV_S

        EntityState enCurrentEntityState; // current state of the DataLinkLayer state machine

        // L2 state description from ISDN-LAPD Protocol
        byte byAddressField1;
        byte bySAPI; // our SAPI is Zero for ever, no SAPI Service over our Media channel
        byte byControlField1;
        byte byControlField2;

        // L1 has events - L2 are also events
        public event L3L2MessageTransceiverEventDelegate L2ToL3MessageTransceiverEvent;

        // Queue for the Asynchronous Data Exchange transition events from L1 and L3 between DataLinkLayer - every new invocation or event form these layers are pushed into this queue for processing
        volatile CQUEUE qDataLinkLayerEvent; // all events and data for this layer must be pushed thru this queue 
        volatile CQUEUE qDataLinkLayerFrameToSend; // all events and data for this layer must be pushed thru this queue 
        // Queue for the Asynchronous Data Exchange transition events from L1 and L3 between DataLinkLayer - every new invocation or event form these layers are pushed into this queue for processing

        // Queue for the Asynchronous Data Exchange of I Frames directly generated and to be send on demand according to nV_S, nV_A, nV_R and nK related to Receiver Status --> methode: Signal_IFrameQueuedUp()
        CQUEUE qIQueue; // every data from L3 and L2 internally which needs to be send to L1 for remote site need to be handled thru this queue

        // synchronisation of the processing thread
        CSyncEvents syncEventsReceive; // used to sync the processing of events and data from L3 and L1
        CSyncEvents syncEventsSend; // used to sync the processing of events and data from L3 and L1

        // if(DataLinkLayer receives no event for .... then exit send thread and receive thread
        int nReceiverTimeout;
        int nSendTimeout;

        private EventWaitHandle _eventAck;
        private EventWaitHandle _eventNack;
        private WaitHandle[] _eventArrayReceive;
        private WaitHandle[] _eventArraySend;

        struct DataLinkLayerEventStructure
        {
            // L1 <--> L2 <--> L3
            public PrimitiveName enPrimitiveName;
            public PrimitiveType enPrimitiveType;
            public byte[] byData;

            // For Internal Events of L2 to trigger L2 itself
            public bool bIFrameQueuedUp;
            public bool bTimer200Timeout;
            public bool bTimer203Timeout;

            // U Frame Event Info based on Control Bits
            public bool bUA;
            public bool bDM;

            // P/F --> Poll Final
            public bool bP;
            public bool bF;

            // C/R --> Command Repsonse
            public bool bCR;

            // Supervisory Cmd and Response Event Info based on Control Bits
            public bool bRR;
            public bool bREJ;

            // I Cmd and Response Event Info based on Control Bits
            public bool bICommand;

            // N(R) sequence
            public int nN_S;

            // N(S) sequence
            public int nN_R;
        }; // logical word of DataLinkLayer and IEC61850 mapping to the LAPD Protocol - tunnel it to L1 in various PDUs

        #endregion variables

        #region initialization
        //----------------------------------------------------------------------------------------------------//
        //                         Initializations                                                            //
        //----------------------------------------------------------------------------------------------------//

        /// <summary>
        /// member Constructor
        /// </summary>
        public CDataLinkLayer()
        {
            InitialDataLinkLayer();

            // An empty handler is subscribed so the event always has at least one target. The send
            // thread can then invoke it without a null check, as long as this subscription stays.
            this.L2ToL3MessageTransceiverEvent += new L3L2MessageTransceiverEventDelegate(CDataLinkLayer_L2ToL3MessageTransceiverEvent);

            nV_S = 0;
            nV_A = 0;
            nV_R = 0;
            nK = 1;
            nRC = 0;
            N200 = 3;
            T200 = 1000;
            T203 = 3000;
            byIData = null;
            byIDataLast = null;

            enCurrentEntityState = EntityState.TEIAssigned; // initial state of DataLink Layer object

            byAddressField1 = 0x00; // LAPD for AddressField 1 -->detailed in L2 LAPD Protocol
            bySAPI = 0x00; // always SAPI == 0 --> for all IEC61850 application
            byControlField1 = 0x00;
            byControlField2 = 0x00;

            T200Initialization();
            T203Initialization();

            qIQueue = new CQUEUE();
        }

        void CDataLinkLayer_L2ToL3MessageTransceiverEvent(PrimitiveName Name, PrimitiveType Type, byte[] byData)
        {
        }

        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// start DataLinkLayer for Data Transceive over MMS <BR>
        /// creates the receive and send processing threads<BR>
        /// -------------------------------------------------------------------------------------<BR>
        /// </summary>
        public void StartDataLinkLayer()
        {
            // One thread drains state-machine events, and the other delivers outgoing frames and
            // upper-layer primitives.
            Thread t_Receive = new Thread(new ThreadStart(Receive));
            t_Receive.Start();

            Thread t_Send = new Thread(new ThreadStart(Send));
            t_Send.Start();
        }
        /// <summary>
        /// stop DataLinkLayer for Data Transceive over MMS
        /// </summary>
        public void StopDataLinkLayer()
        {
            // The threads finish only after their queues are empty, because the exit event is only
            // waited on when no entry is pending.
            syncEventsReceive.ExitThreadEvent.Set();
            syncEventsSend.ExitThreadEvent.Set();
        }

        //----------------------------------------------------------------------------------------------------//
        //                         private protocoll functions                                                //
        //----------------------------------------------------------------------------------------------------//
        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// inits DataLinkLayer for Data Transceive over MMS <BR>
        /// -------------------------------------------------------------------------------------<BR>
        /// </summary>

        private void InitialDataLinkLayer()
        {
            //============ create event queue ============ 
            qDataLinkLayerEvent = new CQUEUE();

            qDataLinkLayerFrameToSend = new CQUEUE();

            //============ create event objects for mediachannel handling ============ 
            syncEventsReceive = new CSyncEvents();
            syncEventsSend = new CSyncEvents();

            // TimeSpan ticks of 100 ns: 200,000,000 ticks = 20 s per wait on the receive side.
            nReceiverTimeout = 200000000;

            // 100,000 ticks = 10 ms per wait on the send side.
            nSendTimeout = 100000;

            _eventAck = new AutoResetEvent(false);
            _eventNack = new AutoResetEvent(false);
            // Slots 0 and 1 are shared by the receive and send arrays. Slots 2 and 3 are each
            // thread's own Exit and DataAvailable. The index order matters, because Receive and
            // Send branch on the index that WaitAny returns.
            _eventArrayReceive = new WaitHandle[4];
            _eventArrayReceive[0] = _eventAck;
            _eventArrayReceive[1] = _eventNack;

            _eventArraySend = new WaitHandle[4];
            _eventArraySend[0] = _eventAck;
            _eventArraySend[1] = _eventNack;

            syncEventsReceive.ExitThreadEvent.Reset();
            _eventArrayReceive[2] = syncEventsReceive.ExitThreadEvent;
            syncEventsReceive.DataAvailableEvent.Reset();
            _eventArrayReceive[3] = syncEventsReceive.DataAvailableEvent;

            syncEventsSend.ExitThreadEvent.Reset();
            _eventArraySend[2] = syncEventsSend.ExitThreadEvent;
            syncEventsSend.DataAvailableEvent.Reset();
            _eventArraySend[3] = syncEventsSend.DataAvailableEvent;
        }

        /// <summary>
        /// this function creates a synchronous event from for some protocol internal call back
        /// as well as for external protocol event situation. This event is pushed into an event queue und from
        /// the mail loop of the DataLinkLayer the events ready for processing are retrived and passed to
        /// the protocol entity function
        /// it is ensure that for each call of this function, the Datathread is signaled in order to START to process
        /// the events (one after one) until no further event are queued up for processing
        /// </summary>
        private void DoDataLinkLayerEvent(DataLinkLayerEventStructure stData)
        {
            // Push L3 Data into the Async Queue for Processing Thread to work
            qDataLinkLayerEvent.Data = stData; // Push Socket Info also to the PtP
            // set eventQueued on Processing Queue to trigger data availability for worker thread
            syncEventsReceive.DataAvailableEvent.Set(); // PtP

        }
        private void DoDataLinkLayerSend(DataLinkLayerEventStructure stData)
        {
            // Push L3 Data into the Async Queue for Processing Thread to work
            qDataLinkLayerFrameToSend.Data = stData; // Push Socket Info also to the PtP
            // set eventQueued on Processing Queue to trigger data availability for worker thread
            syncEventsSend.DataAvailableEvent.Set(); // PtP

        }
        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// Worker thread for Data Transceive over media channel <BR>
        /// -------------------------------------------------------------------------------------<BR>
        /// </summary>
        private void Receive()
        {
            TimeSpan ts = new TimeSpan(nReceiverTimeout);

            DataLinkLayerEventStructure st;
            bool bFinished = false;
            do
            {
                // LOCK - critical counter needs to be treated safe
                if (qDataLinkLayerEvent.Count > 0)
                {
                    // All Worker calls happen on this single thread. This serialises the state
                    // machine across L1, L3 and timer inputs, which all arrive only through
                    // qDataLinkLayerEvent.
                    st = (DataLinkLayerEventStructure)(qDataLinkLayerEvent.Data);
                    Worker(st.enPrimitiveName, st.enPrimitiveType, st.byData, st.bIFrameQueuedUp, st.bTimer200Timeout, st.bTimer203Timeout, st.bUA, st.bDM, st.bP, st.bF, st.bCR, st.bRR, st.bREJ, st.bICommand, st.nN_S, st.nN_R);
                }
                else
                {
                    // The array order is Ack, Nack, Exit, DataAvailable, and WaitAny returns the
                    // lowest signalled index. Exit is therefore seen before pending data. The
                    // timeout is in 100 ns ticks: 200,000,000 ticks = 20 s. On timeout WaitAny
                    // returns WaitTimeout, which falls into default, so the loop simply waits
                    // again.
                    switch (WaitHandle.WaitAny(_eventArrayReceive, ts, true))
                    {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2:
                            bFinished = true;
                            break;
                        case 3:
                            break;
                        default:
                            break;
                    }
                }
                System.Windows.Forms.Application.DoEvents();
                // UNLOCK - critical counter needs to be treated safe
            }
            while (bFinished == false);
        }

        private void Send()
        {
            TimeSpan ts = new TimeSpan(nSendTimeout);
            DataLinkLayerEventStructure st;
            bool bFinished = false;
            do
            {
                // LOCK - critical counter needs to be treated safe
                if (qDataLinkLayerFrameToSend.Count > 0)
                {
                    st = (DataLinkLayerEventStructure)(qDataLinkLayerFrameToSend.Data);
                    // Every queued entry goes out through L2ToL3MessageTransceiverEvent. This
                    // includes the PH_DATA frames built by the Tx methods, as well as the DL_*
                    // indications and confirmations for the upper layer. Subscribers tell them
                    // apart by PrimitiveName.
                    L2ToL3MessageTransceiverEvent(st.enPrimitiveName, st.enPrimitiveType, st.byData);
                }
                else
                {
                    // Same index order as the receive side, so Exit (2) wins over DataAvailable
                    // (3). The timeout is 100,000 ticks = 10 ms.
                    switch (WaitHandle.WaitAny(_eventArraySend, ts, true))
                    {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2:
                            bFinished = true;
                            break;
                        case 3:
                            break;
                        default:
                            break;
                    }
                }
                System.Windows.Forms.Application.DoEvents();
                // UNLOCK - critical counter needs to be treated safe
            }
            while (bFinished == false);
        }
        public void L3ToL2MessageTransceiver(PrimitiveName Name, PrimitiveType Type, byte[] byData)
        {
            DataLinkLayerEventStructure stDataLinkLayerEvent;

            stDataLinkLayerEvent.enPrimitiveName = Name;
            stDataLinkLayerEvent.enPrimitiveType = Type;
            stDataLinkLayerEvent.byData = byData;

            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            DoDataLinkLayerEvent(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }
        public void L1ToL2FrameData(byte[] byData)
        {
            #region "Frame processing"
            // control
            bool bDataConsistent = true;
            // check for special separator character

            // <FLAG>
            int nByteAccess = -1;

            // P/F Bit
            bool bF = false;

            // C/R Bit
            bool bCR = false;

            // bUA / bDM
            bool bUA = false;
            bool bDM = false;
            bool bP = false;
            bool bRR = false;
            bool bREJ = false;
            bool bIFrameReceived = false;

            // as long as Modulo 128, above can be fixed length of one Byte - this is sufficient for Frame scheduling
            bool bICommand = false;
            byte[] byData_Buffer = null;
            int nN_S = 0;
            int nN_R = 0;
            if (bDataConsistent) // Address Field 1 and 2
            {
                // Address Field 1

                // <ADDRESS FIELD 1>
                nByteAccess++;
                // check lenth
                if (byData.Length >= 1)
                {
                    // check the C/R bit of the address field
                    if ((byData[nByteAccess] & 0x02) == 0x02)
                    {
                        bCR = true;
                    }
                    else
                    {
                        bCR = false;
                    }
                    if ((byData[nByteAccess] & 0x01) != 0x01)
                    {
                        bDataConsistent = false;
                    }
                }
                else
                {
                    bDataConsistent = false;
                }
            }
            if (bDataConsistent) // Address Field 2
            {
                // Address Field 2

                // <ADDRESS FIELD 2>
                nByteAccess++;
                // check lenth
                if (byData.Length >= 2)
                {
                    if ((byData[nByteAccess] & 0x01) != 0x01)
                    {
                        bICommand = true;
                        bIFrameReceived = true;
                        nN_S = byData[nByteAccess] >> 1;
                    }
                    else
                    {
                        // The mask 0xEF clears the P/F bit (0x10), so each frame type matches
                        // whether or not that bit is set. Byte values matched: RR 0x01, REJ 0x09,
                        // DM 0x0F (0x1F with F), UA 0x63 (0x73 with F). Any other value marks the
                        // frame as inconsistent.
                        switch (byData[nByteAccess] & 0xEF)
                        {
                            case 0x01:
                                bRR = true;
                                bIFrameReceived = true;
                                break;
                            case 0x09:
                                bREJ = true;
                                bIFrameReceived = true;
                                break;
                            case 0x0F:
                                bDM = true;
                                if ((byData[nByteAccess] & 0x10) == 0x10)
                                {
                                    bF = true;
                                }
                                else
                                {
                                    bF = false;
                                }
                                break;
                            case 0x63:
                                bUA = true;
                                if ((byData[nByteAccess] & 0x10) == 0x10)
                                {
                                    bF = true;
                                }
                                else
                                {
                                    bF = false;
                                }
                                break;
                            default:
                                bDataConsistent = false;
                                break;
                        }
                    }
                }
                else
                {
                    bDataConsistent = false;
                }
            }
            if (bDataConsistent)
            {
                if (bIFrameReceived)
                {
                    // N(R) sequence
                    nByteAccess++;
                    if (byData.Length >= 3)
                    {
                        // For I, RR and REJ frames, the third byte's low bit is P/F and is copied
                        // to both bP and bF. The upper bits give N(R); for example, 0x07 gives
                        // N(R) = 3 with P set.
                        if ((byData[nByteAccess] & 0x01) == 0x01)
                        {
                            bP = true;
                            bF = true;
                        }
                        else
                        {
                            bP = false;
                            bF = false;
                        }
                        nN_R = byData[nByteAccess] >> 1;
                    }
                    else
                    {
                        bDataConsistent = false;
                    }
                    // for the data field we index after header guranteed for 3 Bytes
                    // address field 1 = 1 Byte
                    // address field 2 = 1 Byte
                    // control field   = 1 Byte
                    // data part starts heree index: 3
                }
            }
            if (bDataConsistent)
            {
                // this is the length of leading Address Frame and header
                nByteAccess++;

                // see if the packet has data 
                // the definition was changed !
                // ReadMessage would have the following lenth:
                // addresslength (3 - K=2 !) + lenght of the request (24 Bytes)
                // this doesn't match => instead we do following:
                // ControlField to end of packet (except CRC which is interpret in the MediaChannel already)
                // 

                int nHeaderLength = 3;
                if (bIFrameReceived)
                {
                    nHeaderLength++;
                }

                // we check now for at last one to have data, if so this we were generated from our client !
                if (byData.Length >= nHeaderLength)
                {
                    nHeaderLength -= 1;

                    byData_Buffer = new byte[byData.Length - nHeaderLength];
                    Array.Copy(byData, nHeaderLength, byData_Buffer, 0, byData_Buffer.Length);
                }
                else
                {
                    // LinkLayer = Ethernet IEEE 802.3 supports only >= 64 Bytes with padding...
                    // therefore it will never be 3 we don't care, the condition is ok for us
                    // also for ISDN Link is might be okay.
                    // for DigitalIO package it would exceed therefore limit needs to be in MediaChannel
                }
            }
            #endregion "Frame processing"

            // A frame that failed a check (too short, EA bit missing, unknown control byte) is
            // dropped, so no half-parsed flags reach the state machine.
            if (bDataConsistent == false)
            {
                return;
            }
            DataLinkLayerEventStructure stDataLinkLayerEvent;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.VO_ID;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.VO_ID;
            stDataLinkLayerEvent.byData = byData_Buffer;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = bUA;
            stDataLinkLayerEvent.bDM = bDM;
            stDataLinkLayerEvent.bP = bP;
            stDataLinkLayerEvent.bF = bF;
            stDataLinkLayerEvent.bCR = bCR;
            stDataLinkLayerEvent.bRR = bRR;
            stDataLinkLayerEvent.bREJ = bREJ;
            stDataLinkLayerEvent.bICommand = bICommand;
            stDataLinkLayerEvent.nN_S = nN_S;
            stDataLinkLayerEvent.nN_R = nN_R;
            DoDataLinkLayerEvent(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// precedure for worker thread to operate over all queued events
        /// </summary>
        private void Worker(PrimitiveName Name, PrimitiveType Type, byte[] byData, bool bIFrameQueuedUp, bool bTimer200Timeout, bool bTimer203Timeout, bool bUA, bool bDM, bool bP, bool bF, bool bCR, bool bRR, bool bREJ, bool bICommand, int nN_S, int nN_R)
        {
            PrimitiveType PrimitiveTypeDLConnect = PrimitiveType.VO_ID;
            PrimitiveType PrimitiveTypeDLDisconnect = PrimitiveType.VO_ID;
            PrimitiveType PrimitiveTypeDLData = PrimitiveType.VO_ID;

            DataLinkLayerEventStructure stDataLinkLayerEvent;

            // the protocol description is already provided from ISDN driver
            // packets are send over the DigitalIO channel after LinkLayer Frame "stOverIPFrame.byFrameHeader[OLD_FRAME_OFFSET] = 0x16; //local packet to be identified"
            // the protocol description for RS232 is same as described for ISDN except is misses out the "V_S, V_R" handling
            // => DataLinkLayer can be adapted with simply setting NICCallback(local) (same as of RS232) which will not generate those V_ N_sequences

            // -------- L3/L2 Interface -----------
            
            // Distribute current incoming events
            switch (Name)
            {
                case PrimitiveName.DL_CONNECT:
                    PrimitiveTypeDLConnect = Type;
                    break;
                case PrimitiveName.DL_DISCONNECT:
                    PrimitiveTypeDLDisconnect = Type;
                    break;
                case PrimitiveName.DL_DATA:
                    PrimitiveTypeDLData = Type;
                    break;
            }

            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;

            
            // States reached in this switch: TEIAssigned, AwaitingEstablishment,
            // MultipleFrameEstablished and AwaitingRelease. Any other value of
            // enCurrentEntityState falls through with no action.
            switch (enCurrentEntityState)
            {   // <--- SWITCH BRACKET 3 --- STATE
                case EntityState.TEIAssigned:
                    // according to SILPA Spec !!!	4.2.4. MediaChannel5
                    //
                    if (PrimitiveTypeDLConnect == PrimitiveType.Request)
                    { /* Request Connect due to L2 Logic on Application y*/
                        nRC = 0;
                        bP = true;
                        TxSABME(bP);
                        StartT200();
                        // change state
                        enCurrentEntityState = EntityState.AwaitingEstablishment;
                    }
                    else if (bUA)
                    {
                        bUA = false;
                        // ignore
                        // stay on same state
                        enCurrentEntityState = EntityState.TEIAssigned;
                    }
                    else if (bDM)
                    { // release ongoing other happenings (of DataTransceiverRemote has decided to intitate a connection)
                        bDM = false;
                        // ignore
                        // stay on same state
                        enCurrentEntityState = EntityState.TEIAssigned;
                    }
                    break;
                case EntityState.AwaitingEstablishment:
                    // according to SILPA Spec !!!	4.2.4. MediaChannel5
                    if (bUA)
                    { // established
                        bUA = false;
                        // Only a UA with F set, answering the polled SABME, completes
                        // establishment. All three sequence variables restart at 0 on both sides
                        // of the new link.
                        if (bF == true)
                        {
                            nV_R = 0; // set receiver to base frame sequence
                            nV_S = 0;
                            nV_A = 0;
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_CONNECT;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Confirm;
                            stDataLinkLayerEvent.byData = null;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                            StartT203();
                            StopT200();
                            enCurrentEntityState = EntityState.MultipleFrameEstablished;
                        }
                        else
                        {
                            // stay on same state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }

                    }
                    else if (bDM)
                    {
                        bDM = false;
                        if (bF == true)
                        {
                            // immediatly if byF transceived stop Timer T200
                            Process_DiscardIQueue();
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_DISCONNECT;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Indication;
                            stDataLinkLayerEvent.byData = null;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                            StopT200();
                            enCurrentEntityState = EntityState.TEIAssigned;
                        }
                        else
                        {
                            // stay on same state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                    }
                    else if (bTimer200Timeout == true)
                    {
                        // already called only if not busy
                        if (this.nRC == this.N200)
                        {
                            Process_DiscardIQueue();
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_DISCONNECT;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Indication;
                            stDataLinkLayerEvent.byData = null;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                            // change state
                            enCurrentEntityState = EntityState.TEIAssigned;
                        }
                        else
                        {
                            nRC++;
                            bP = true;
                            TxSABME(bP);
                            StartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                    }
                    break;
                case EntityState.AwaitingRelease:
                    // according to SILPA Spec !!!	4.2.4. MediaChannel5
                    if (bUA || bDM)
                    {
                        bUA = false;
                        bDM = false;
                        // Either a UA or a DM with F set completes the release.
                        if (bF == true)
                        {
                            // immediatly if byF transceived stop Timer T200
                            Process_DiscardIQueue();
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_DISCONNECT;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Confirm;
                            stDataLinkLayerEvent.byData = null;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                            StopT200();
                            enCurrentEntityState = EntityState.TEIAssigned;
                        }
                        else
                        {
                            // stay on same state
                            enCurrentEntityState = EntityState.AwaitingRelease;
                        }
                    }
                    else if (bTimer200Timeout == true)
                    {
                        // Same retry limit as establishment. On reaching it, the release is
                        // reported to the upper layer as a Confirm even without a UA from the
                        // peer.
                        if (this.nRC == this.N200)
                        {
                            Process_DiscardIQueue();
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_DISCONNECT;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Confirm;
                            stDataLinkLayerEvent.byData = null;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                            // change state
                            enCurrentEntityState = EntityState.TEIAssigned;
                        }
                        else
                        {
                            Process_DiscardIQueue();
                            nRC++;
                            bP = true;
                            TxDISC(bP);
                            StartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingRelease;
                        }
                    }
                    break;
                case EntityState.MultipleFrameEstablished:
                    // according to SILPA Spec !!!	4.2.4. MediaChannel5
                    if (PrimitiveTypeDLDisconnect == PrimitiveType.Request)
                    { /* Request Disconnect due to L2 Logic on Application y*/
                        Process_DiscardIQueue();
                        nRC = 0;
                        bP = true;
                        TxDISC(bP);
                        StopT203();
                        RestartT200();
                        // change state
                        enCurrentEntityState = EntityState.AwaitingRelease;
                    }
                    else if (bUA)
                    {
                        bUA = false;
                        // stay on same state
                        enCurrentEntityState = EntityState.MultipleFrameEstablished;
                    }
                    else if (bDM)
                    {
                        bDM = false;
                        // stay on same state
                        enCurrentEntityState = EntityState.MultipleFrameEstablished;
                    }
                    else if (PrimitiveTypeDLData == PrimitiveType.Request)
                    { /* Data Request and "new data" due to L2 Logic on Application x*/
                        byIData = byData;
                        Process_PutInIQueue();
                        Signal_IFrameQueuedUp();
                        // change state
                        enCurrentEntityState = EntityState.MultipleFrameEstablished;
                    }
                    else if (bIFrameQueuedUp == true)
                    {
                        if (nV_S == nV_A + nK)
                        {
                            Signal_IFrameQueuedUp();
                        }
                        else
                        {
                            Process_GetNextIQueueEntry();

                            nRC = 0;
                            bCR = false;
                            bP = true;

                            // Sequence numbers stay within 0..127. The wrap happens here, before
                            // transmitting, rather than after the increment. After frame 127 is
                            // sent, nV_S briefly holds 128, and the next send resets it to 0
                            // before it is shifted into the control byte.
                            if (nV_S > 127)
                            {
                                nV_S = 0;
                            }

                            TxICommand(bP, nV_S, nV_R);
                            nV_S++;
                        }

                        // If T200 is not already counting, it is started to supervise the frame
                        // just sent, and the keep-alive T203 is stopped until the acknowledgement.
                        if (IsT200Running() == false)
                        {
                            StartT200();
                            StopT203();
                        }

                        // change state
                        enCurrentEntityState = EntityState.MultipleFrameEstablished;
                    }
                    else if (bTimer203Timeout == true)
                    {
                        // double heart bit
                        bP = true;
                        TxRR(bCR, bP, bF, nV_R);
                        nRC = 0;
                        StartT200();
                        // change state
                        enCurrentEntityState = EntityState.MultipleFrameEstablished;
                    }
                    else if (bTimer200Timeout == true)
                    {
                        if (this.nRC == this.N200)
                        {
                            Process_DiscardIQueue();
                            nRC = 0;
                            bP = true;
                            TxSABME(bP);
                            StopT203();
                            StartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                        else
                        {
                            if (nV_S == nV_A)
                            {
                                bP = true;
                                TxRR(bCR, bP, bF, nV_R);
                            }
                            else
                            {
                                Process_GetLastTransmittedIFrame();
                                // The frame is resent under its original number. nV_S is stepped
                                // back to the number of the last frame sent, TxICommand uses it,
                                // and nV_S is then restored. For example, with nV_S = 4 the repeat
                                // goes out as N(S) = 3 and nV_S is 4 again afterwards.
                                // Process_GetLastTransmittedIFrame has already put the last
                                // payload back into byIData.
                                nV_S--;
                                bP = true;
                                this.TxICommand(bP, nV_S, nV_R);
                                nV_S++;
                            }

                            StartT200();
                            nRC++;
                            // change state
                            enCurrentEntityState = EntityState.MultipleFrameEstablished;
                        }
                    }
                    else if (bRR == true)
                    {
                        bRR = false;
                        // valid case
                        if (IsN_RValid(nN_R))
                        {
                            // stop if done with all let the timer continue, treat it like an ACK if no
                            // heart beat is required
                            if (nN_R == nV_S % 128)
                            {
                                nV_A = nN_R;
                                nV_S = nN_R; // V(S) holds 128 right after N(S) 127 was sent

                                StopT200();
                                RestartT203();
                            }
                            // ignore if nothing new was acknowledged
                            else if (nN_R == nV_A)
                            {
                                // the wrap is counted in IsN_RValid: N(R) == V(A) acknowledges nothing
                            }
                            //restart the timer due to remote correspondent has acknowlegded transmitted packets
                            // - do not let the timer timeout as heartbeat once the remote side did not yet acknowlege
                            // all frames send up to this point
                            else
                            {
                                // Partial acknowledgement: nV_A advances, and T200 restarts so the
                                // remaining frames get a full timeout.
                                nV_A = nN_R;

                                RestartT200();
                            }
                            // stay on same state
                            enCurrentEntityState = EntityState.MultipleFrameEstablished;

                        }
                        // wrong number received - resynchronize
                        else
                        {
                            //not valid
                            // reestablish
                            this.Process_DiscardIQueue();
                            nRC = 0;
                            bP = true;
                            TxSABME(bP);
                            StopT203();
                            RestartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                    }
                    else if (bREJ == true)
                    {
                        bREJ = false;
                        // valid case
                        if (IsN_RValid(nN_R))
                        {
                            // resend if not done without changing the states
                            nV_A = nN_R;
                            StopT200();
                            RestartT203();
                            // stay on same state
                            enCurrentEntityState = EntityState.MultipleFrameEstablished;
                        }
                        // wrong number received - resynchronize
                        else
                        {
                            //not valid
                            // reestablish
                            this.Process_DiscardIQueue();
                            nRC = 0;
                            bP = true;
                            TxSABME(bP);
                            StopT203();
                            RestartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                    }
                    else if (bICommand == true)
                    {
                        bICommand = false;
                        bCR = true;
                        // right number received - ready to work
                        if (nN_S == nV_R)
                        {
                            nV_R++;
                            if (nV_R > 127)
                            {
                                nV_R = 0;
                            }
                            // Timer stays on any case - if heart beat is required
                            // send RR on Request - however in any case not before considering
                            // issue whether I Frame Reject is to be sent (only once)
                            if (bP == true)
                            {
                                bF = bP;
                                TxRR(bCR, bP, bF, nV_R);
                            }
                            // frame is valid - push it to the PaSystem
                            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.DL_DATA;
                            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Indication;
                            stDataLinkLayerEvent.byData = byData;
                            DoDataLinkLayerSend(stDataLinkLayerEvent); System.Windows.Forms.Application.DoEvents();
                        }
                        else
                        {
                            // frame is invalid --> send REJ
                            bF = bP;
                            TxREJ(bCR, bP, bF, nV_R);
                        }
                        // valid case
                        if (IsN_RValid(nN_R))
                        {
                            // stop if done with all let the timer continue, treat it like an ACK if no
                            // heart beat is required
                            if (nN_R == nV_S % 128)
                            {
                                nV_A = nN_R;
                                nV_S = nN_R; // V(S) holds 128 right after N(S) 127 was sent

                                StopT200();
                                RestartT203();
                            }
                            // ignore if nothing new was acknowledged
                            else if (nN_R == nV_A)
                            {
                                // the wrap is counted in IsN_RValid: N(R) == V(A) acknowledges nothing
                            }
                            //restart the timer due to remote correspondent has acknowlegded transmitted packets
                            // - do not let the timer timeout as heartbeat once the remote side did not yet acknowlege
                            // all frames send up to this point
                            else
                            {
                                nV_A = nN_R;

                                RestartT200();
                            }
                            // change state
                            enCurrentEntityState = EntityState.MultipleFrameEstablished;
                        }
                        // wrong number received - resynchronize
                        else
                        {
                            //not valid
                            // reestablish
                            this.Process_DiscardIQueue();
                            nRC = 0;
                            bP = true;
                            TxSABME(bP);
                            StopT203();
                            RestartT200();
                            // change state
                            enCurrentEntityState = EntityState.AwaitingEstablishment;
                        }
                    }
                    break;
            }
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// get Data Link Connection established
        /// </summary>
        private void Process_DiscardInformation()
        {
        }

        /// <summary>
        /// retransmit I Frame with Sequence Number nV_S - 1
        /// </summary>
        private void Process_GetLastTransmittedIFrame()
        { // like the name says ;)
            byIData = byIDataLast; // retransmit must be sent a secons time
        }
        #endregion initialization

        #region InformationQueue
        private void Process_PutInIQueue()
        { // push the Information Data into a special I Data Queue in order to be able to say "next in queue" at
            // Response happen
            qIQueue.Data = byIData;
        }
        private void Process_GetNextIQueueEntry()
        { // push the Information pop'up latest Data entry from the queue
            // If the queue is empty, byIData is left unchanged, and the next TxICommand sends
            // whatever it last held.
            if (qIQueue.Count > 0)
            {
                byIData = (byte[])qIQueue.Data;
            }
        }
        private void Process_DiscardIQueue()
        { // flash the I Queue 
            qIQueue.Clear();
        }

        #endregion InformationQueue

        #region Events
        private void Signal_IFrameQueuedUp()
        {
            DataLinkLayerEventStructure stDataLinkLayerEvent;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.VO_ID;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.VO_ID;
            stDataLinkLayerEvent.byData = null;
            stDataLinkLayerEvent.bIFrameQueuedUp = true;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            DoDataLinkLayerEvent(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }
        #endregion Events

        #region transmit

        /// <summary>
        /// transmit I Command = normal data transmission once synchronized
        /// according to ISDN_LAPD Spec
        /// </summary>
        private void TxICommand(bool bP, int nV_St, int nV_Rt)
        {
            // local data container
            CARRAYLIST lstByData = new CARRAYLIST();
            // only one byte address field - normal handling for primary Point
            byAddressField1 = bySAPI;
            // Address byte: the SAPI is shifted into the upper bits, C/R (0x02) is cleared and EA
            // (0x01) is set. With bySAPI 0 the byte is 0x01.
            byAddressField1 <<= 2;
            byAddressField1 &= 0xFD;
            byAddressField1 |= 0x01;
            lstByData.Add(byAddressField1);
            // control - false - from here the copied own structure is used instead of CARRAYLIST
            // --> this is however the same method
            byControlField1 = (byte)nV_St; // (byte)nV_St instead of nV_S
            byControlField1 <<= 1;
            byControlField1 &= 0xFE; // is I Frame
            lstByData.Add(byControlField1);
            // N(R) is shifted left by one, with P in the low bit. Example: nV_Rt = 3 with P gives
            // 0x07.
            byControlField2 = (byte)nV_Rt; // (byte)nV_Rt instead of nV_R
            byControlField2 <<= 1;
            if (bP)
            {
                byControlField2 |= 0x01;
            }
            else
            {
                byControlField2 &= 0xFE;
            }
            lstByData.Add(byControlField2);
            // for the data field we index after header guranteed for 3 Bytes
            // address field 1 = 1 Byte
            // address field 2 = 1 Byte
            // control field   = 1 Byte
            // data part starts heree index: 3
            foreach (byte byDataSort in byIData)
            {
                lstByData.Add(byDataSort);
                System.Windows.Forms.Application.DoEvents();
            }
            // The payload is kept so that a T200 retransmission can resend exactly this frame.
            byIDataLast = byIData; // remember which information was send
            byte[] byDataTotal = new byte[lstByData.Count];
            lstByData.ReadAll().CopyTo(byDataTotal, 0);

            // create physical request, which tunnelles the request over media channel to it's destination
            DataLinkLayerEventStructure stDataLinkLayerEvent;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.PH_DATA;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Request;
            stDataLinkLayerEvent.byData = byDataTotal;
            DoDataLinkLayerSend(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// transmit Receiver Ready = heart bit to see remote end is still alive
        /// according to ISDN_LAPD Spec
        /// </summary>
        private void TxRR(bool bCR, bool bP, bool bF, int nV_Rt)
        {
            // local data container
            CARRAYLIST lstByData = new CARRAYLIST();
            // only one byte address field - normal handling for primary Point
            byAddressField1 = bySAPI;
            byAddressField1 <<= 2;
            // C/R is set in the address byte when bCR is true, giving 0x03 with SAPI 0 instead of
            // 0x01.
            if (bCR)
            {
                byAddressField1 |= 0x02;
            }
            else
            {
                byAddressField1 &= 0xFD;
            }
            byAddressField1 |= 0x01;
            lstByData.Add(byAddressField1);
            // control - false - from here the copied own structure is used instead of CARRAYLIST
            // --> this is however the same method
            byControlField1 = 0x01;
            lstByData.Add(byControlField1);
            byControlField2 = (byte)nV_Rt; // (byte)nV_Rt instead of nV_R
            byControlField2 <<= 1;
            // The P/F bit comes from bF when bCR is set and from bP otherwise.
            if (bCR == true)
            {
                if (bF)
                {
                    byControlField2 |= 0x01;
                }
                else
                {
                    byControlField2 &= 0xFE;
                }
            }
            else
            {
                if (bP)
                {
                    byControlField2 |= 0x01;
                }
                else
                {
                    byControlField2 &= 0xFE;
                }
            }

            lstByData.Add(byControlField2);
            // for the data field we index after header guranteed for 3 Bytes
            // address field 1 = 1 Byte
            // address field 2 = 1 Byte
            // control field   = 1 Byte
            // data part starts heree index: 3
            byte[] byDataTotal = new byte[lstByData.Count];
            lstByData.ReadAll().CopyTo(byDataTotal, 0);

            // create physical request, which tunnelles the request over media channel to it's destination
            DataLinkLayerEventStructure stDataLinkLayerEvent;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.PH_DATA;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Request;
            stDataLinkLayerEvent.byData = byDataTotal;
            DoDataLinkLayerSend(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// transmit Frame Reject = receiver found framing problem
        /// according to ISDN_LAPD Spec
        /// </summary>
        private void TxREJ(bool bCR, bool bP, bool bF, int nV_Rt)
        {
            // local data container
            CARRAYLIST lstByData = new CARRAYLIST();
            // only one byte address field - normal handling for primary Point
            byAddressField1 = bySAPI;
            byAddressField1 <<= 2;
            if (bCR)
            {
                byAddressField1 |= 0x02;
            }
            else
            {
                byAddressField1 &= 0xFD;
            }
            byAddressField1 |= 0x01;
            lstByData.Add(byAddressField1);
            // control
            byControlField1 = 0x09;
            lstByData.Add(byControlField1);
            byControlField2 = (byte)nV_Rt; // (byte)nV_Rt instead of nV_R
            byControlField2 <<= 1;
            if (bCR == true)
            {
                if (bF)
                {
                    byControlField2 |= 0x01;
                }
                else
                {
                    byControlField2 &= 0xFE;
                }
            }
            else
            {
                if (bP)
                {
                    byControlField2 |= 0x01;
                }
                else
                {
                    byControlField2 &= 0xFE;
                }
            }
            lstByData.Add(byControlField2);
            byte[] byDataTotal = new byte[lstByData.Count];
            lstByData.ReadAll().CopyTo(byDataTotal, 0);

            // create physical request, which tunnelles the request over media channel to it's destination
            DataLinkLayerEventStructure stDataLinkLayerEvent;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.PH_DATA;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Request;
            stDataLinkLayerEvent.byData = byDataTotal;
            DoDataLinkLayerSend(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// transmit SABME = set asynchron-balanced Mode (8/128)
        /// according to ISDN_LAPD Spec
        /// </summary>
        private void TxSABME(bool bP)
        {
            // local data container
            CARRAYLIST lstByData = new CARRAYLIST();
            // only one byte address field - normal handling for primary Point
            byAddressField1 = bySAPI;
            byAddressField1 <<= 2;
            byAddressField1 &= 0xFD;
            byAddressField1 |= 0x01;
            lstByData.Add(byAddressField1);
            // control
            byControlField1 = (bP) ? ((byte)0x7F) : ((byte)0x6F);
            lstByData.Add(byControlField1);
            byte[] byDataTotal = new byte[lstByData.Count];
            lstByData.ReadAll().CopyTo(byDataTotal, 0);

            // create physical request, which tunnelles the request over media channel to it's destination
            DataLinkLayerEventStructure stDataLinkLayerEvent;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.PH_DATA;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Request;
            stDataLinkLayerEvent.byData = byDataTotal;
            DoDataLinkLayerSend(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// transmit DISC = disconnect asynchron-balanced Mode (8/128)
        /// according to ISDN_LAPD Spec
        /// </summary>
        private void TxDISC(bool bP)
        {
            // local data container
            CARRAYLIST lstByData = new CARRAYLIST();
            // only one byte address field - normal handling for primary Point
            byAddressField1 = bySAPI;
            byAddressField1 <<= 2;
            byAddressField1 &= 0xFD;
            byAddressField1 |= 0x01;
            lstByData.Add(byAddressField1);
            // control
            byControlField1 = (bP) ? ((byte)0x53) : ((byte)0x43);
            lstByData.Add(byControlField1);
            byte[] byDataTotal = new byte[lstByData.Count];
            lstByData.ReadAll().CopyTo(byDataTotal, 0);

            DataLinkLayerEventStructure stDataLinkLayerEvent;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.PH_DATA;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.Request;
            stDataLinkLayerEvent.byData = byDataTotal;
            DoDataLinkLayerSend(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        #endregion transmit

        #region private Timer

        private AutoResetEvent _T203;
        private RegisteredWaitHandle _T203Handle;
        private AutoResetEvent _T200;
        private RegisteredWaitHandle _T200Handle;

        /// <summary>
        /// T203 as of Spec
        /// </summary>
        private void T203Initialization()
        {
            _T203 = new AutoResetEvent(false);
            _T203Handle = null;
        }

        /// <summary>
        /// T203 processing callback
        /// </summary>
        private void _T203_Function(object oState, bool bTimedOut)
        {
            DataLinkLayerEventStructure stDataLinkLayerEvent;

            stDataLinkLayerEvent.enPrimitiveName = PrimitiveName.VO_ID;
            stDataLinkLayerEvent.enPrimitiveType = PrimitiveType.VO_ID;
            stDataLinkLayerEvent.byData = null;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = false;
            stDataLinkLayerEvent.bTimer203Timeout = true;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            DoDataLinkLayerEvent(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// T203 start request
        /// </summary>
        private void StartT203()
        {
            // Single-shot timer. It fires once after T203 (3000 ms) unless it is stopped or
            // restarted first. The callback runs on a thread-pool thread, which is why it only
            // queues an event.
            this._T203Handle = ThreadPool.RegisterWaitForSingleObject(_T203, _T203_Function, null, T203, true);
        }

        /// <summary>
        /// T203 stop request
        /// </summary>
        private void StopT203()
        {
            if (_T203Handle != null)
            {
                _T203Handle.Unregister(null);
            }
            // Unregister(null) does not signal _T203; Unregister(_T203) would, and where that
            // signal lands after the Reset (Mono) the next StartT203 fires at once.
            _T203.Reset();
        }

        /// <summary>
        /// T203 restart request
        /// </summary>
        private void RestartT203() { StopT203(); StartT203(); }

        bool bT200Timeout = false;

        /// <summary>
        /// T200 as of Spec
        /// </summary>
        private void T200Initialization()
        {
            _T200 = new AutoResetEvent(false);
            _T200Handle = null;
            bT200Timeout = false;
        }

        /// <summary>
        /// T200 processing callback
        /// </summary>
        private void _T200_Function(object oState, bool bTimedOut)
        {
            // This runs on a thread-pool thread. It raises a flag and queues an event instead of
            // touching the state machine, so every state change still happens on the receive
            // thread inside Worker.
            bT200Timeout = true;

            DataLinkLayerEventStructure stDataLinkLayerEvent;

            stDataLinkLayerEvent.enPrimitiveName=PrimitiveName.VO_ID;
            stDataLinkLayerEvent.enPrimitiveType=PrimitiveType.VO_ID;
            stDataLinkLayerEvent.byData=null;
            stDataLinkLayerEvent.bIFrameQueuedUp = false;
            stDataLinkLayerEvent.bTimer200Timeout = true;
            stDataLinkLayerEvent.bTimer203Timeout = false;
            stDataLinkLayerEvent.bUA = false;
            stDataLinkLayerEvent.bDM = false;
            stDataLinkLayerEvent.bP = false;
            stDataLinkLayerEvent.bF = false;
            stDataLinkLayerEvent.bCR = false;
            stDataLinkLayerEvent.bRR = false;
            stDataLinkLayerEvent.bREJ = false;
            stDataLinkLayerEvent.bICommand = false;
            stDataLinkLayerEvent.nN_S = 0;
            stDataLinkLayerEvent.nN_R = 0;
            DoDataLinkLayerEvent(stDataLinkLayerEvent);
            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// T200 start request
        /// </summary>
        private void StartT200()
        {
            StopT200();
            bT200Timeout = false;
            // executeOnlyOnce is true and _T200 is never set here. The callback therefore fires
            // once, after T200 milliseconds (1000 ms = 1 s), with bTimedOut true. The previous
            // registration is retired first, so _T200Handle holds the only running one.
            this._T200Handle = ThreadPool.RegisterWaitForSingleObject(_T200, _T200_Function, null, T200, true);
        }

        /// <summary>
        /// T200 stop request
        /// </summary>
        private void StopT200()
        {
            if (_T200Handle != null)
            {
                _T200Handle.Unregister(null);
            }
            bT200Timeout = true; // not running any more: IsT200Running reads this flag
            // Unregister(null) does not signal _T200; Unregister(_T200) would, and where that
            // signal lands after the Reset (Mono) the next registration fires at once, with
            // bTimedOut false, instead of waiting T200.
            _T200.Reset();
        }

        /// <summary>
        /// T200 restart request
        /// </summary>
        private void RestartT200() { StopT200(); StartT200(); }

        /// <summary>
        /// T200 status request
        /// </summary>
        private bool IsT200Running() { return !bT200Timeout; }

        /// <summary>
        /// N(R) is valid from V(A) up to V(S), counted modulo 128 from V(A), so the check holds
        /// across the wrap from 127 to 0 (V(S) may briefly hold 128).
        /// </summary>
        private bool IsN_RValid(int nN_Rt) { return (nN_Rt - nV_A + 128) % 128 <= (nV_S - nV_A + 128) % 128; }

        #endregion private Timer

        #region OS Logbook
        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// log into OS system
        /// </summary>
        /// <param name="sMessage">pass message for OS logbook</param>
        /// -------------------------------------------------------------------------------------<BR>
        public void LogError(string sMessage)
        {
            try
            {
                // The event source name is fixed. Any failure, including a missing source or
                // missing write rights, is swallowed so that logging never throws into protocol
                // code.
                using (System.Diagnostics.EventLog elMediaChannel = new System.Diagnostics.EventLog("Application", ".", "PAProtocol.CDataLinkLayer"))
                    elMediaChannel.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            { // may not be possible to write log file entrance, if write permission is prohibited
            }
        }
        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// log into OS system
        /// </summary>
        /// <param name="sMessage">pass message for OS logbook</param>
        /// -------------------------------------------------------------------------------------<BR>
        public void LogWarning(string sMessage)
        {
            try
            {
                using (System.Diagnostics.EventLog elMediaChannel = new System.Diagnostics.EventLog("Application", ".", "PAProtocol.CDataLinkLayer"))
                    elMediaChannel.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Warning);
            }
            catch
            { // may not be possible to write log file entrance, if write permission is prohibited
            }
        }

        /// <summary>
        /// -------------------------------------------------------------------------------------<BR>
        /// log into OS system
        /// </summary>
        /// <param name="sMessage">pass message for OS logbook</param>
        /// -------------------------------------------------------------------------------------<BR>
        public void LogInformation(string sMessage)
        {
            try
            {
                using (System.Diagnostics.EventLog elMediaChannel = new System.Diagnostics.EventLog("Application", ".", "PAProtocol.CDataLinkLayer"))
                    elMediaChannel.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Information);
            }
            catch
            {
                // may not be possible to write log file entrance, if write permission is prohibited
            }
        }

        #endregion OS Logbook
    }
}
