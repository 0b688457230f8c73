using System.Net.Sockets;

namespace PADevicesService
{
	/// <summary>
	/// The socket of one connection, its client's IP and port, and the buffer its asynchronous reads fill.
	/// </summary>
	public sealed class StateObject
	{
		public Socket WorkSocket = null;
		public string sClientIP;
		public int nClientPort;
		public const int BufferSize = 1024;
		public byte[] byBuffer = new byte[BufferSize];
	}
}
