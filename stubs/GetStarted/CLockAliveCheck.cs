// Stand-in for CLockAliveCheck of the outside licence product "GetStarted" (hardware-lock check),
// which cannot be had here. No hardware lock is ever found: when a lock is required, Start
// reports it lost; when none is required, nothing is reported.
using System;

namespace GetStarted
{
	public class CLockAliveCheck
	{
		public event EventHandler LockIsConnected;
		public event EventHandler LockIsLost;

		public bool UseHardwareLock;
		public string HardwareLockKey = "";
		public string ProductSerialNumber = "";

		public void Start()
		{
			if (UseHardwareLock && LockIsLost != null)
			{
				LockIsLost(this, EventArgs.Empty);
			}
		}

		public void Stop()
		{
		}
	}
}
