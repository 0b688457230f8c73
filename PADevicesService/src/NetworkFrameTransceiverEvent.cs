/*
 * Declares callback signatures for received network frames and raw byte streams.
 */
using System.Net.Sockets;

namespace PADevicesService
{
	public delegate void NetworkFrameTransceiverEventDelegate( CNetworkSendReceivedData cNetworkSendReceivedData );
	public delegate void NetworkTransceiverStreamDelegate( byte[] byData );

}
