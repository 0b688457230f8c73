/*
 * Provides shared threading and socket helpers. SyncEvents bundles an exit event and a
 * state-changed event with a wait array. StateObject carries a socket together with its 1024-byte
 * receive buffer.
 */
using System.Threading;
using System.Net.Sockets;

namespace VelbeTix
{
	public class CGlobal
	{
		public CGlobal()
		{
		}
	}

	public sealed class SyncEvents
	{
		public SyncEvents()
		{
			m_currentStateChangedEvent =
				new AutoResetEvent(false);
			m_exitThreadEvent =
				new AutoResetEvent(false);
			m_eventArray = new WaitHandle[2];
			// Exit sits at index 0 here, the reverse of CParameters, so WaitAny returns 0 for exit
			// and 1 for a state change. When both are set, the lower index, exit, is reported.
			m_eventArray[0] = m_exitThreadEvent;
			m_eventArray[1] = m_currentStateChangedEvent;
		}

		public EventWaitHandle ExitThreadEvent
		{
			get { return m_exitThreadEvent; }
		}
		public EventWaitHandle CurrentStateChangedEvent
		{
			get { return m_currentStateChangedEvent; }
		}
		public WaitHandle[] EventArray
		{
			get { return m_eventArray; }
		}

		private EventWaitHandle m_currentStateChangedEvent;
		private EventWaitHandle m_exitThreadEvent;
		private WaitHandle[] m_eventArray;
	}

	public sealed class StateObject
	{
		public Socket WorkSocket = null;
		public const int BufferSize = 1024;
		public byte[] byBuffer = new byte[BufferSize];
	}
}
