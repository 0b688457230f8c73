/*
 * Implements a layered link protocol over a byte stream. Outgoing packets go from CNetworkLayer
 * through the data link layer and FCS generation to CTransparency, which wraps each frame between
 * 0x7E and 0x81 and escapes special bytes before handing it to the send delegate. Raw incoming
 * bytes take the reverse path back to the packet delegate given to CPALAPDProtocol. The hand-offs
 * go through events that CPALAPDProtocol subscribes to in its constructor and routes to the next
 * layer. CTransparency runs one worker thread per direction, each fed through a CQUEUE and woken
 * by auto-reset events, so frames only move after StartTransparency. Link state changes, FCS
 * failures and reception timeouts are reported through DataLinkLayerCurrentStateEvent.
 */
using System;
using PADeviceServiceCommon;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace PALAPDProtocol
{
	public class CPALAPDProtocol
	{
		private CNetworkLayer cNetworkLayer;
		private CDataLinkLayer cDataLinkLayer;
		private CFCSGenerationDetection cFCSGenerationDetection;
		private CTransparency cTransparency;


		
		public event DataLinkLayerCurrentStateEventDelegate DataLinkLayerCurrentStateEvent;


		/// <summary>
		/// SendTransparencyDG receives each framed, escaped byte array ready for the wire;
		/// PacketTransceiverDG receives each decoded incoming packet. Layer events reach this
		/// class's routing methods once construction ends.
		/// </summary>
		public CPALAPDProtocol(TransceiverStreamDelegate SendTransparencyDG, PacketTransceiverEventDelegate PacketTransceiverDG)
		{
			cNetworkLayer = new CNetworkLayer(PacketTransceiverDG);
			cNetworkLayer.PacketTransceiverEvent += new PacketTransceiverEventDelegate(cNetworkLayer_PacketTransceiverEvent);

			cDataLinkLayer = new CDataLinkLayer();
			cDataLinkLayer.L2ToL3MessageTransceiverEvent += new L3L2MessageTransceiverEventDelegate(cDataLinkLayer_L2ToL3MessageTransceiverEvent);
			// A do-nothing handler is attached so raising DataLinkLayerCurrentStateEvent never
			// meets a null delegate, even when the owner has not subscribed.
			DataLinkLayerCurrentStateEvent +=new DataLinkLayerCurrentStateEventDelegate(CPAProtocol_DataLinkLayerCurrentStateEvent);

			cFCSGenerationDetection = new CFCSGenerationDetection();
			cFCSGenerationDetection.FCSOperationCompleteEvent += new TransceiverDataDelegate(cFCSGenerationDetection_FCSOperationCompleteEvent);

			cTransparency = new CTransparency(SendTransparencyDG);
			cTransparency.FrameTransceiverEvent += new FrameTransceiverEventDelegate(cTransparency_FrameTransceiverEvent);
		}

		/// <summary>
		/// Routes an outgoing request by its flags. Each flag is tested on its own, so a packet
		/// with several set triggers each action, in the order acknowledged data, stream, connect,
		/// disconnect.
		/// </summary>
		private void cNetworkLayer_PacketTransceiverEvent(CCalviTroPacket cPalizAfzarPacket)
		{
			if(cPalizAfzarPacket.bSendPacketWithAcknowledge)
			{
				// Acknowledged data goes to the data link layer as a DL_DATA request and comes
				// back down here as a PH_DATA request before its FCS is generated.
				cDataLinkLayer.L3ToL2MessageTransceiver(PrimitiveName.DL_DATA, PrimitiveType.Request,cPalizAfzarPacket.byPacket.ReadAllToByte());
			}
			if(cPalizAfzarPacket.bSendPacketWithoutAcknowledge)
			{
				// A stream packet passes the data link layer by, as its PH_DATA requests do: it
				// goes out with its FCS alone, with no link header, sequence or acknowledgement.
				cFCSGenerationDetection.GenerateFCS(cPalizAfzarPacket.byPacket.ReadAllToByte());
			}
			if(cPalizAfzarPacket.bEstablishDataLayer)
			{
				cDataLinkLayer.L3ToL2MessageTransceiver(PrimitiveName.DL_CONNECT, PrimitiveType.Request,null);
			}
			if(cPalizAfzarPacket.bReleaseDataLayer)
			{
				cDataLinkLayer.L3ToL2MessageTransceiver(PrimitiveName.DL_DISCONNECT, PrimitiveType.Request,null);
			}
		}

		/// <summary>
		/// The network layer sets bSendPacketWithAcknowledge on the caller's own packet object and
		/// nothing here clears it, so the same object later passed to SendPalizAfzarStreamPacket
		/// carries both flags and goes out both ways.
		/// </summary>
		public void SendPalizAfzarPacket(CCalviTroPacket cPalizAfzarPacket)
		{
			cNetworkLayer.SendPalizAfzarPacket(cPalizAfzarPacket);
		}
		public void SendPalizAfzarStreamPacket(CCalviTroPacket cPalizAfzarPacket)
		{
			cNetworkLayer.SendPalizAfzarStreamPacket(cPalizAfzarPacket);
		}
		
		public void EstablishConnection()
		{
			cNetworkLayer.EstablishConnection();
		}
		public void ReleaseConnection()
		{
			cNetworkLayer.ReleaseConnection();
		}

		/// <summary>
		/// Empty handler that keeps DataLinkLayerCurrentStateEvent non-null; see the constructor.
		/// </summary>
		private void CPAProtocol_DataLinkLayerCurrentStateEvent(PrimitiveName Name, PrimitiveType Type, bool bFrameReceptionTimeout, bool bFCSGenerationFailed, bool bFCSDetectionFailed)
		{
		}
		public void StartDataLinkLayer()
		{
			cDataLinkLayer.StartDataLinkLayer();
		}
		public void StopDataLinkLayer()
		{
			cDataLinkLayer.StopDataLinkLayer();
		}
		/// <summary>
		/// Incoming DL_DATA indications go up to the network layer and PH_DATA requests go down to
		/// FCS generation. Every other name or type, including DL_CONNECT and DL_DISCONNECT, is
		/// passed to DataLinkLayerCurrentStateEvent with all three error flags false.
		/// </summary>
		private void cDataLinkLayer_L2ToL3MessageTransceiverEvent(PrimitiveName Name, PrimitiveType Type, byte[] byData)
		{
			switch(Name)
			{
				case PrimitiveName.DL_CONNECT:
					DataLinkLayerCurrentStateEvent(Name, Type, false,false,false);
					break;
				case PrimitiveName.DL_DISCONNECT:
					DataLinkLayerCurrentStateEvent(Name, Type ,false,false,false);
					break;
				case PrimitiveName.DL_DATA:
					switch(Type)
					{
						case PrimitiveType.Indication:
							cNetworkLayer.L2ToL3FrameData(byData);
							break;
						default:
							DataLinkLayerCurrentStateEvent(Name, Type ,false,false,false);
							break;
					}
					break;
				case PrimitiveName.PH_DATA:
					switch(Type)
					{
						case PrimitiveType.Request:
							cFCSGenerationDetection.GenerateFCS(byData);
							break;
						default:
							DataLinkLayerCurrentStateEvent(Name, Type ,false,false,false);
							break;
					}
					break;
				default:
					DataLinkLayerCurrentStateEvent(Name, Type,false,false,false);
					break;
			}
		}
		/// <summary>
		/// A frame whose FCS checks out goes up to the data link layer; a frame with its FCS added
		/// goes down to CTransparency. Failures are reported with VO_ID as name and type and one
		/// flag set: the second for generation, the third for detection.
		/// </summary>
		private void cFCSGenerationDetection_FCSOperationCompleteEvent(FCSType Type,byte[] byData)
		{
			switch(Type)
			{
				case FCSType.FCSDetectSucceccful:
					cDataLinkLayer.L1ToL2FrameData(byData);
					break;
				case FCSType.FCSDetectFailed:
					DataLinkLayerCurrentStateEvent(PrimitiveName.VO_ID,PrimitiveType.VO_ID, false, false,true);
					break;
				case FCSType.FCSGenerateSucceccful:
					cTransparency.SendFrame(byData);
					break;
				case FCSType.FCSGenerateFailed:
					DataLinkLayerCurrentStateEvent(PrimitiveName.VO_ID,PrimitiveType.VO_ID, false,true,false);
					break;
			}
		}
		/// <summary>
		/// Raised on the receive worker thread, so DetectFCS and what it triggers start there too.
		/// Only bFrameReceived and bFrameReceptionTimeout are acted on; send-complete notices pass
		/// without effect.
		/// </summary>
		private void cTransparency_FrameTransceiverEvent(CSendReceivedData cSendReceivedData)
		{
			if(cSendReceivedData.bFrameReceived)
			{
				cFCSGenerationDetection.DetectFCS(cSendReceivedData.byFrame.ReadAllToByte());
			}
			if(cSendReceivedData.bFrameReceptionTimeout)
			{
				// A timeout is reported with the first flag set, apart from the FCS failure flags.
				DataLinkLayerCurrentStateEvent(PrimitiveName.VO_ID,PrimitiveType.VO_ID, true, false , false);
			}
		}
		/// <summary>
		/// Bytes may arrive in any chunking: the receive thread keeps its parse state between
		/// chunks, so a frame split over several calls is reassembled.
		/// </summary>
		public void ReceiveTransparency(byte[] byData)
		{
			cTransparency.ReceiveTransparency(byData);
		}
		/// <summary>
		/// Starts two new foreground threads, receive first; they keep the process alive until
		/// StopTransparency signals them.
		/// </summary>
		public void StartTransparency()
		{
			cTransparency.StartReceivingFrame();
			cTransparency.StartTransmitingFrame();

		}
		public void StopTransparency()
		{
			cTransparency.StopReceivingFrame();
			cTransparency.StopTransmitingFrame();
		}
		
		/// <summary>
		/// Writes to the Windows Application event log under the source PALAPDProtocol. Any
		/// failure, including a null message throwing on Trim, is swallowed, so logging never
		/// throws to the caller; the two methods below differ only in entry type.
		/// </summary>
		public void LogError(string sMessage) 
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PALAPDProtocol"))
                                
					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error);
			}
			catch
			{
			}
        }
		public void LogWarning(string sMessage)
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PALAPDProtocol"))
                                
					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning);
			}
			catch
			{
			}
		}
		public void LogInformation(string sMessage)
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PALAPDProtocol"))

					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Information);
			}
			catch
			{
			}
		}

	}


	/// <summary>
	/// Turns caller requests into flagged packets raised through PacketTransceiverEvent, which
	/// CPALAPDProtocol routes downward, and hands received data to the owner's delegate.
	/// </summary>
	public class CNetworkLayer
	{
		private PacketTransceiverEventDelegate PacketTransceiverDG;
		
		public event PacketTransceiverEventDelegate PacketTransceiverEvent;
		public CNetworkLayer(PacketTransceiverEventDelegate PacketTransceiverDGValue)
		{
			PacketTransceiverDG=PacketTransceiverDGValue;
			// An empty handler, as in CPALAPDProtocol, so the event can be raised before anyone
			// else subscribes.
			PacketTransceiverEvent+=new PacketTransceiverEventDelegate(CNetworkLayer_PacketTransceiverEvent);

		}
		/// <summary>
		/// Raises a new packet whose only flag set here is bEstablishDataLayer, which
		/// CPALAPDProtocol turns into a DL_CONNECT request; after the handlers return, DoEvents
		/// runs pending window messages on the calling thread.
		/// </summary>
		public void EstablishConnection()
		{
			CCalviTroPacket cPalizAfzarPacket =new CCalviTroPacket();
			cPalizAfzarPacket.bEstablishDataLayer = true;
			PacketTransceiverEvent(cPalizAfzarPacket);
			Application.DoEvents();
		}
		public void ReleaseConnection()
		{
			CCalviTroPacket cPalizAfzarPacket =new CCalviTroPacket();
			cPalizAfzarPacket.bReleaseDataLayer = true;
			PacketTransceiverEvent(cPalizAfzarPacket);
			Application.DoEvents();
		}
		private void CNetworkLayer_PacketTransceiverEvent(CCalviTroPacket cPalizAfzarPacket)
		{
		}
		public void SendPalizAfzarPacket(CCalviTroPacket cPalizAfzarPacket)
		{
			cPalizAfzarPacket.bSendPacketWithAcknowledge = true;
			PacketTransceiverEvent(cPalizAfzarPacket);
		}
		public void SendPalizAfzarStreamPacket(CCalviTroPacket cPalizAfzarPacket)
		{
			cPalizAfzarPacket.bSendPacketWithoutAcknowledge = true;
			PacketTransceiverEvent(cPalizAfzarPacket);
		}
		/// <summary>
		/// Received data goes to the delegate given at construction, not through
		/// PacketTransceiverEvent, so it cannot re-enter the outgoing routing in CPALAPDProtocol.
		/// </summary>
		public void L2ToL3FrameData(byte[] byData)
		{
			CCalviTroPacket cPalizAfzarPacket =new CCalviTroPacket();
			cPalizAfzarPacket.byPacket = new CARRAYLIST(byData);
			PacketTransceiverDG(cPalizAfzarPacket);
		}

		/// <summary>
		/// Builds and delivers the packet the same way as L2ToL3FrameData.
		/// </summary>
		public void L2ToL3StreamData(byte[] byData)
		{
			CCalviTroPacket cPalizAfzarPacket =new CCalviTroPacket();
			cPalizAfzarPacket.byPacket = new CARRAYLIST(byData);
			PacketTransceiverDG(cPalizAfzarPacket);
		}

	}
	/// <summary>
	/// Byte-stuffing layer with one worker thread per direction. Both threads use the queues
	/// created once in InitialTransparency; stopping and restarting replaces only the event sets.
	/// </summary>
	public class CTransparency
	{
		#region needvars
		TransceiverStreamDelegate SendTransparencyDG;

		volatile CQUEUE qReceivedData;
		volatile CQUEUE qTrasmittedData;
		CSyncEvents syncEventsSend;
		CSyncEvents syncEventsReceive;
		#endregion

		public CTransparency(TransceiverStreamDelegate SendTransparencyDGValue)
		{
			InitialTransparency();
			SendTransparencyDG = SendTransparencyDGValue;
			// Empty handler keeps FrameTransceiverEvent non-null when the worker threads raise it.
			FrameTransceiverEvent +=new FrameTransceiverEventDelegate(CTransparency_FrameTransceiverEvent);

		}
	
		private void CTransparency_FrameTransceiverEvent(CSendReceivedData cSendReceivedData)
		{
		}
	
		private void InitialTransparency()
		{
			qReceivedData=new CQUEUE();
			qTrasmittedData=new CQUEUE();
			syncEventsSend=new CSyncEvents();
			syncEventsReceive=new CSyncEvents();

		}



		public event FrameTransceiverEventDelegate FrameTransceiverEvent;

		#region FrameSend
		/// <summary>
		/// Only queues and signals; the send thread does the framing. The event auto-resets, so
		/// several calls before the thread wakes leave one signal, yet no frame waits, because the
		/// thread empties the queue before waiting again.
		/// </summary>
		public void SendFrame(byte[] byData)
		{
			qTrasmittedData.Data=byData;
			syncEventsSend.DataAvailableEvent.Set();
		}
		#region Thread
		public void StartTransmitingFrame()
		{
			CSendReceiveJobClass SendJobClass = new CSendReceiveJobClass(syncEventsSend, SendTransparencyDG, qTrasmittedData );
			SendJobClass.SendReceiveCompleteDG +=new SendReceiveCompleteDelegate(Sendjc_SendReceiveCompleteDG);
			Thread SendThread = new Thread(new ThreadStart(SendJobClass.Send));
			SendThread.Start();
		}
		/// <summary>
		/// Only signals the thread, which leaves after its current pass. It does not wait for the
		/// thread to finish. The thread keeps the signalled events; a later start gets new ones, so
		/// it can neither clear this signal nor take it.
		/// </summary>
		public void StopTransmitingFrame()
		{
			syncEventsSend.ExitThreadEvent.Set();
			syncEventsSend=new CSyncEvents();
		}
		#endregion		
		/// <summary>
		/// Runs on the send thread. bFrameSend means SendTransparencyDG returned, not that the far
		/// end received the frame.
		/// </summary>
		private void Sendjc_SendReceiveCompleteDG(CSendReceiveResponseClass cSendReceiveResponseClass)
		{
			CSendReceivedData cSendReceivedData = new CSendReceivedData();
			if(cSendReceiveResponseClass.bSendComplete)
			{
				cSendReceivedData.bFrameSend=true;
			}
			FrameTransceiverEvent(cSendReceivedData);
			Application.DoEvents();
		}
		#endregion

		#region FrameReceiver
		/// <summary>
		/// Same hand-off as SendFrame, for the receive thread.
		/// </summary>
		public void ReceiveTransparency(byte[] byData)
		{
			qReceivedData.Data=byData;
			syncEventsReceive.DataAvailableEvent.Set();

		}
		#region Thread
		public void StartReceivingFrame()
		{
			CSendReceiveJobClass ReceiveJobClass = new CSendReceiveJobClass(syncEventsReceive, null, qReceivedData);
			ReceiveJobClass.SendReceiveCompleteDG +=new SendReceiveCompleteDelegate(Receivejc_SendReceiveCompleteDG);
			Thread ReceiveThread = new Thread(new ThreadStart(ReceiveJobClass.Receive));
			ReceiveThread.Start();

		}
		public void StopReceivingFrame()
		{
			// As StopTransmitingFrame: the stopping thread keeps the signalled events.
			syncEventsReceive.ExitThreadEvent.Set();
			syncEventsReceive=new CSyncEvents();
		}
		#endregion

		/// <summary>
		/// Runs on the receive thread. A timeout notice carries a null frame; otherwise the
		/// finished payload is passed up with bFrameReceived set.
		/// </summary>
		private void Receivejc_SendReceiveCompleteDG(CSendReceiveResponseClass cSendReceiveResponseClass)
		{
			CSendReceivedData cSendReceivedData = new CSendReceivedData();
			if(cSendReceiveResponseClass.bReceptionTimeout)
			{
				cSendReceivedData.bFrameReceptionTimeout = true;
				cSendReceivedData.byFrame = null;
			}
			else
			{
				cSendReceivedData.bFrameReceived=true;
				cSendReceivedData.byFrame = new CARRAYLIST(cSendReceiveResponseClass.byBuffer.ReadAllToByte());
			}
			Application.DoEvents();
			FrameTransceiverEvent(cSendReceivedData);
			Application.DoEvents();

		}
		#endregion

		#region FrameReceiverClass

		#region SendReceive
		/// <summary>
		/// Result a worker hands to its completion delegate: Send sets bSendComplete, Receive sets
		/// either byBuffer or bReceptionTimeout.
		/// </summary>
		public class CSendReceiveResponseClass
		{
			public volatile CARRAYLIST byBuffer;
			public volatile bool bSendComplete;
			public volatile bool bReceptionTimeout;
			public CSendReceiveResponseClass()
			{
				Reset();
			}
			public void Reset()
			{
				byBuffer = null;
				bSendComplete = false;
				bReceptionTimeout =false;
			}
		}
		#endregion
		#region Event
		/// <summary>
		/// Both events start unsignalled and auto-reset, so each Set releases at most one wait.
		/// </summary>
		public class CSyncEvents
		{
			private	EventWaitHandle		_dataAvailableEvent;
			private	EventWaitHandle		_exitThreadEvent;
			private	WaitHandle[]		_eventArray;
			public CSyncEvents()
			{
				_dataAvailableEvent = new AutoResetEvent(false);
				_exitThreadEvent	= new AutoResetEvent(false);
				_eventArray = new WaitHandle[2];
				_eventArray[0] = _exitThreadEvent;
				_eventArray[1] = _dataAvailableEvent;
			}
			public EventWaitHandle ExitThreadEvent
			{
				get{ return _exitThreadEvent;}
			}
			public EventWaitHandle DataAvailableEvent
			{
				get{ return _dataAvailableEvent;}
			}
			public WaitHandle[]   EventArray
			{
				get{return _eventArray;}
			}
		}
		#endregion

		#region StackClass
		/// <summary>
		/// Send and Receive each run as a thread body, check the queue before every wait, and
		/// report through SendReceiveCompleteDG on that thread.
		/// </summary>
		public class CSendReceiveJobClass
		{
		#region SendClass
			#region Var
			volatile CSyncEvents _syncEvents;


			public volatile CARRAYLIST byData;
			public volatile int nTransmiterIdleTimeout;
			public volatile int nReceiverTimeout;
			TransceiverStreamDelegate SendTransparencyDG;  
			volatile CQUEUE qData;
			volatile EventWaitHandle _eventAck;
			volatile EventWaitHandle _eventNack;
			volatile WaitHandle[] _eventArray;
			public event SendReceiveCompleteDelegate SendReceiveCompleteDG;
			#endregion
		/// <summary>
		/// The wait array order is 0 ack, 1 nack, 2 exit, 3 data available; Send and Receive switch
		/// on these indexes, so the order must stay.
		/// </summary>
		public CSendReceiveJobClass( CSyncEvents e, TransceiverStreamDelegate SendTransparencyDGValue, CQUEUE qDataValue)
		{
			_syncEvents = e;
			SendTransparencyDG = SendTransparencyDGValue;
			qData = qDataValue;
			byData=null;
			// TimeSpan reads these as 100 ns ticks: 100000000 is 10 seconds and 2147480000 about
			// 214.7 seconds. They are read once, when Send or Receive starts.
			nTransmiterIdleTimeout = 100000000;
			nReceiverTimeout = 2147480000;
			_eventAck = new AutoResetEvent(false);
			_eventNack = new AutoResetEvent(false); 
			_eventArray = new WaitHandle[4];
			_eventArray[0] = _eventAck;
			_eventArray[1] = _eventNack; 
			// Clears any exit or data signal set before the job existed. Frames already queued
			// still go out, since each pass checks qData.Count before waiting.
			e.ExitThreadEvent.Reset();
			_eventArray[2] = e.ExitThreadEvent; 
			e.DataAvailableEvent.Reset();
			_eventArray[3] = e.DataAvailableEvent; 
		}

		#region SendFunction
		/// <summary>
		/// The exit signal is only seen when the queue is empty, so frames queued before a stop are
		/// all sent first.
		/// </summary>
		public void Send()
		{
			TimeSpan MyTimeOut = new TimeSpan(nTransmiterIdleTimeout); 
			bool bExit=false;
			CARRAYLIST byTmpPacket=new CARRAYLIST();
			do 
			{
				if(qData.Count > 0)
				{ 
					byData = new CARRAYLIST((byte[])qData.Data);
					byTmpPacket.Clear();
					Application.DoEvents();
					// Wire layout is 0x7E, the payload with 0x00 placed before every 0x7E, 0x81 or
					// 0x00, then 0x81. Payload 01 7E 02 becomes 7E 01 00 7E 02 81; a lone 00
					// becomes 7E 00 00 81.
					byTmpPacket.Add((byte) 0x7E);
					Application.DoEvents();
					foreach (byte bypacket in byData.ReadAllToByte())
					{
						if(bypacket==0x7E||bypacket==0x81||bypacket==0x0)
						{
							byTmpPacket.Add((byte) 0x00);
							Application.DoEvents();
						}
						byTmpPacket.Add(bypacket);
						Application.DoEvents();
					}
					byTmpPacket.Add((byte) 0x81);
					Application.DoEvents();
					byte[] byTmp =new byte[byTmpPacket.Count];
					byTmpPacket.ReadAll().CopyTo(byTmp,0);
					SendTransparencyDG(byTmp);
					CSendReceiveResponseClass cSendReceiveResponseClass =new CSendReceiveResponseClass();
					cSendReceiveResponseClass.bSendComplete=true;
					SendReceiveCompleteDG(cSendReceiveResponseClass);
					Application.DoEvents();
				}
				else
				{
					// Indexes 0, 1 and 3 and the timeout just loop back to recheck the queue; only
					// index 2, the exit event, ends the thread.
					switch(WaitHandle.WaitAny( _eventArray, MyTimeOut, true )) 
					{ 
						case 0: 
							break; 
						case 1: 
							break; 
						case 2: 
							bExit=true; 
							break; 
						case 3: 
							break; 
						default: 
							break; 
					}
				}
				Application.DoEvents();
			} while (bExit==false); 
		}
		#endregion
	#endregion

		#region ReceiveClass
		#region ReceiveFunction

		/// <summary>
		/// Parse state lives in these locals, so it carries across queued chunks but starts fresh
		/// with each new job.
		/// </summary>
		public void Receive()
		{
			TimeSpan MyTimeOut = new TimeSpan(nReceiverTimeout); 
			bool bExit=false; 
            bool bReceivedStartCharacter=false;
			bool bIsTransparentData=false;
			int nReceivedPacketLength=0;
			CARRAYLIST byTmpBuffer = new CARRAYLIST();

			do 
			{
				if(qData.Count > 0)
				{ 
					byData = new CARRAYLIST((byte[])qData.Data);
					Application.DoEvents();
					foreach (byte by in byData.ReadAllToByte())
					{
						if (bReceivedStartCharacter)
						{
							// A 0x7E right after the start byte, before any payload, is ignored,
							// so repeated start bytes do not reset or pollute the frame; an
							// escaped 0x7E is payload.
							if (nReceivedPacketLength == 0 && by == 0x7E && !bIsTransparentData)
							{

							}
							else if(bIsTransparentData)
							{
								// Byte after an escape: 0x00, 0x7E and 0x81 are taken literally,
								// any other byte keeps the 0x00 too. So 7E 01 00 7E 02 81 yields
								// 01 7E 02, and 7E 00 05 81 yields 00 05.
								switch (by)
								{
									case 0x0:
										break;
									case 0x7E:
										break;
									case 0x81:
										break;
									default :
										byTmpBuffer.Add((byte) 0x0);
										nReceivedPacketLength++;
										break;
								}
								byTmpBuffer.Add(by);
								nReceivedPacketLength++;
								bIsTransparentData =false;
							}
							else
							{
								switch (by)
								{
									case 0x00: // Begin Transparent
										bIsTransparentData=true;
										break; 
									// Delivers the payload without its flag bytes and returns to
									// waiting for 0x7E, so bytes before the next 0x7E are dropped.
									case 0x81: // End
										CSendReceiveResponseClass cSendReceiveResponseClass =new CSendReceiveResponseClass();
										cSendReceiveResponseClass.bReceptionTimeout=false;							
										cSendReceiveResponseClass.byBuffer=new CARRAYLIST(byTmpBuffer.ReadAllToByte());
										SendReceiveCompleteDG(cSendReceiveResponseClass);
										Application.DoEvents();

										byTmpBuffer.Clear();
										bReceivedStartCharacter=false;
										bIsTransparentData=false;
										nReceivedPacketLength=0;
						 
										break; 
									// A 0x7E after payload discards the partial frame without
									// notice and starts a new one.
									case 0x7E: // begin
										byTmpBuffer.Clear();
										nReceivedPacketLength=0;
										break; 
									default:
										byTmpBuffer.Add(by);
										nReceivedPacketLength++;
										break; 
								}
							}
						}
						else
						{
							// Outside a frame every byte but 0x7E is discarded.
							if (by==0x7E)
							{
								bReceivedStartCharacter=true;
								bIsTransparentData=false;
								nReceivedPacketLength=0;
							}
						}
						Application.DoEvents();
					}
				}
				else
				{
					switch(WaitHandle.WaitAny( _eventArray, MyTimeOut, true )) 
					{ 
						case 0: 
							break; 
						case 1: 
							break; 
						case 3: 
							break; 
						case 2:
							bExit=true; 
							break; 
						// Timeout: if the queue is still empty, a half-received frame is reported
						// as a reception timeout; in any case parsing restarts from idle.
						default: 
							Application.DoEvents();
							if(qData.Count <=0)
							{
								if(bReceivedStartCharacter)
								{
									CSendReceiveResponseClass cSendReceiveResponseClass =new CSendReceiveResponseClass();
									cSendReceiveResponseClass.bReceptionTimeout=true;
									SendReceiveCompleteDG(cSendReceiveResponseClass);
									Application.DoEvents();
								}
								byTmpBuffer.Clear();
								bReceivedStartCharacter=false;
								bIsTransparentData=false;
								nReceivedPacketLength=0;
							}
							break; 
					}
				}
				Application.DoEvents();
			} while (bExit==false); 
		}
		#endregion
		#endregion
		/// <summary>
		/// Logs under the source PAProtocol.CTransparency and swallows failures, as in
		/// CPALAPDProtocol.
		/// </summary>
		public void LogError(string sMessage) 
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PAProtocol.CTransparency"))
                                
					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error);
			}
			catch
			{
			}

		}
		public void LogWarning(string sMessage)
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PAProtocol.CTransparency"))
                                
					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning);
			}
			catch
			{
			}

		}
		public void LogInformation(string sMessage)
		{
			try
			{            
				using (EventLog myLog = new EventLog("Application", ".", "PAProtocol.CTransparency"))

					myLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Information);
			}
			catch
			{
			}
		}
	}
		#endregion
		#endregion
	/// <summary>
	/// Callback type for worker results; it is invoked on the worker thread that produced them.
	/// </summary>
	public delegate void SendReceiveCompleteDelegate(CSendReceiveResponseClass cSendReceiveResponseClass);
}
}

namespace PALAPDProtocol
{
	public class CGlobal
	{
		public CGlobal()
		{
		}

	}
}
