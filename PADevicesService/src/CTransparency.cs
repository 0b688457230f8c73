using PADeviceServiceCommon;

namespace PADevicesService
{
	/// <summary>
	/// Frames the bytes of one network connection as the LAPD protocol's transparency does: a frame
	/// is 0x7E, the data with 0x00 put before each 0x7E, 0x81 and 0x00, then 0x81. Bytes outside a
	/// frame are dropped. Frames are sent and received on the caller's thread once started.
	/// </summary>
	public class CTransparency
	{
		private NetworkTransceiverStreamDelegate SendTransparencyDG;
		private volatile bool bTransmiting;
		private volatile bool bReceiving;
		private CARRAYLIST byReceivedFrame;
		private bool bReceivedStartCharacter;
		private bool bIsTransparentData;

		public event NetworkFrameTransceiverEventDelegate FrameTransceiverEvent;

		public CTransparency(NetworkTransceiverStreamDelegate SendTransparencyDGValue)
		{
			SendTransparencyDG	= SendTransparencyDGValue;
			byReceivedFrame		= new CARRAYLIST();
		}

		public void StartTransmitingFrame()
		{
			bTransmiting	= true;
		}

		public void StopTransmitingFrame()
		{
			bTransmiting	= false;
		}

		public void StartReceivingFrame()
		{
			bReceiving		= true;
		}

		public void StopReceivingFrame()
		{
			bReceiving		= false;
		}

		public void SendFrame(byte[] byData)
		{
			CARRAYLIST byFrame	= new CARRAYLIST();
			byFrame.Add((byte)0x7E);
			foreach(byte by in byData)
			{
				if(by == 0x7E || by == 0x81 || by == 0x00)
				{
					byFrame.Add((byte)0x00);
				}
				byFrame.Add(by);
			}
			byFrame.Add((byte)0x81);
			// One lock per connection keeps frames from several callers whole and in order.
			lock(this)
			{
				if(bTransmiting == true)
				{
					SendTransparencyDG(byFrame.ReadAllToByte());
				}
			}
		}

		/// <summary>
		/// Takes the bytes read from the connection; every completed frame is raised on
		/// FrameTransceiverEvent with bFrameReceived set.
		/// </summary>
		public void ReceiveTransparency(byte[] byData)
		{
			if(bReceiving == false)
			{
				return;
			}
			foreach(byte by in byData)
			{
				if(bReceivedStartCharacter == false)
				{
					bReceivedStartCharacter	= (by == 0x7E);
					bIsTransparentData		= false;
				}
				else if(bIsTransparentData == true)
				{
					// After 0x00 a flag or escape byte is data; any other byte means the 0x00 was
					// data itself.
					if(by != 0x7E && by != 0x81 && by != 0x00)
					{
						byReceivedFrame.Add((byte)0x00);
					}
					byReceivedFrame.Add(by);
					bIsTransparentData		= false;
				}
				else if(by == 0x00)
				{
					bIsTransparentData		= true;
				}
				else if(by == 0x7E)
				{
					byReceivedFrame.Clear();
				}
				else if(by == 0x81)
				{
					CNetworkSendReceivedData cNetworkSendReceivedData	= new CNetworkSendReceivedData();
					cNetworkSendReceivedData.bFrameReceived				= true;
					cNetworkSendReceivedData.byFrame					= new CARRAYLIST(byReceivedFrame.ReadAllToByte());
					byReceivedFrame.Clear();
					bReceivedStartCharacter	= false;
					if(FrameTransceiverEvent != null)
					{
						FrameTransceiverEvent(cNetworkSendReceivedData);
					}
				}
				else
				{
					byReceivedFrame.Add(by);
				}
			}
		}
	}
}
