using PADeviceServiceCommon;

namespace PALAPDProtocol
{
	/// <summary>
	/// One frame passed from the byte framing (CTransparency) to the protocol: a received frame
	/// without its flag and escape bytes, a reception timeout, or a finished send.
	/// </summary>
	public class CSendReceivedData
	{
		public CARRAYLIST byFrame;
		public bool bFrameSend;
		public bool bFrameReceived;
		public bool bFrameReceptionTimeout;

		public CSendReceivedData()
		{
			byFrame = null;
			bFrameSend = false;
			bFrameReceived = false;
			bFrameReceptionTimeout = false;
		}
	}

	public delegate void FrameTransceiverEventDelegate(CSendReceivedData cSendReceivedData);
}
