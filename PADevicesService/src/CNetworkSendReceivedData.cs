/*
 * Carries one event from the framing layer: the frame bytes and flags marking it as sent, received
 * or timed out, starting with no frame and every flag false.
 */
using PADeviceServiceCommon;

namespace PADevicesService
{
	/// <summary>
	/// Summary description for CNetworkSendReceivedData.
	/// </summary>
	public sealed class CNetworkSendReceivedData
	{
		public volatile CARRAYLIST	byFrame;
        public volatile bool bFrameSend;
        public volatile bool bFrameReceived;
        public volatile bool bFrameReceptionTimeout;


        public CNetworkSendReceivedData()
        {
        	byFrame					= null;
			bFrameSend				= false;
			bFrameReceived			= false;
			bFrameReceptionTimeout	= false;
        }
	}
}
