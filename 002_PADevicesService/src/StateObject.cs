using System.Net.Sockets;

namespace PADevicesService
{
	/// <summary>
	/// The socket of one connection and the buffer its asynchronous reads fill.
	/// </summary>
	public sealed class StateObject
	{
		public Socket WorkSocket = null;
		public const int BufferSize = 1024;
		public byte[] byBuffer = new byte[BufferSize];
	}
}
