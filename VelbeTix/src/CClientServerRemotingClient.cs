/*
 * Connects this process to an IPC remoting service on a background thread and exposes the
 * resulting proxy through RemoteService. EstablishConnection starts a monitor thread. On each 100
 * ms wait timeout, that thread registers an IPC channel if none exists, builds a proxy from a
 * fixed ipc URL and raises ConnectionEstablishedEvent. Exceptions there are ignored and retried on
 * the next timeout. ReleaseConnection signals the exit event, joins the thread, then unregisters
 * the channel and drops the proxy.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Collections;

namespace VelbeTix
{
	public class CClientServerRemotingClient
	{
		/// <summary>
		/// Pairs two auto-reset events with an array whose order fixes the indices WaitAny returns:
		/// 0 for data received, 1 for exit.
		/// </summary>
		internal class CParameters
		{
			public EventWaitHandle _dataReceivedEvent;
			public EventWaitHandle _exitThreadEvent;
			public WaitHandle[] _eventArray;

			public CParameters()
			{
				_dataReceivedEvent = new AutoResetEvent(false);
				_exitThreadEvent = new AutoResetEvent(false);
				_eventArray = new WaitHandle[2];
				_eventArray[0] = _dataReceivedEvent;
				_eventArray[1] = _exitThreadEvent;
			}
		}

		public PADeviceServiceCommon.CClientServerRemoteService RemoteService
		{ get { return cClientServerRemoteService; } }

		private PADeviceServiceCommon.CClientServerRemoteService cClientServerRemoteService;
		private CParameters cParameters;
		private IpcChannel channel;
		private Thread tMonitorConnection;

		public CClientServerRemotingClient()
		{
			cClientServerRemoteService = null;
			cParameters = new CParameters();
			// Subscribing an empty handler keeps the event non-null, so raising it in
			// MonitorConnection does not throw when no caller has subscribed.
			ConnectionEstablishedEvent += 
				new EventHandler(CClientServerRemotingClient_ConnectionEstablishedEvent);
		}

		private void CClientServerRemotingClient_ConnectionEstablishedEvent(object sender, 
			EventArgs e)
		{
		}

		public void EstablishConnection()
		{
			tMonitorConnection =
				new Thread(MonitorConnection);
			// Clears an exit signal that no running thread consumed, so the new thread does not
			// stop on its first wait.
			cParameters._exitThreadEvent.Reset();
			Application.DoEvents();
			tMonitorConnection.Start();
			Application.DoEvents();
		}

		public void ReleaseConnection()
		{
			// Wakes the monitor thread with index 1. The join below waits until it leaves its
			// loop, so the channel and proxy are no longer being written when they are cleared.
			cParameters._exitThreadEvent.Set();
			Application.DoEvents();
			// Once the monitor thread has ended it cannot register the channel again.
			if (tMonitorConnection != null)
				tMonitorConnection.Join();
			if (channel != null)
			{
				ChannelServices.UnregisterChannel(channel);
				Application.DoEvents();
				channel = null;
				Application.DoEvents();
				System.GC.Collect();
				Application.DoEvents();
			}
			if (cClientServerRemoteService != null)
			{
				cClientServerRemoteService = null;
				Application.DoEvents();
				System.GC.Collect();
				Application.DoEvents();
			}
		}

		#region ConnectionEstablishedEvent
		public event EventHandler ConnectionEstablishedEvent;

		#endregion ConnectionEstablishedEvent

		private void MonitorConnection()
		{
			bool bExitThread = false;
			int nTimeout_ms = 100;
			while (true)
			{
				// Returns 0 or 1 for a signaled event, or WaitHandle.WaitTimeout (258) after 100
				// ms with neither, which falls to the default branch.
				int nEventIndex = 
					WaitHandle.WaitAny(cParameters._eventArray, nTimeout_ms, true);
				switch (nEventIndex)
				{
					case 0:
						//_dataReceivedEvent
						break;

					case 1:
						//_exitThreadEvent
						bExitThread = true;
						break;

					// Every timeout runs this branch, so until exit the proxy is fetched again and
					// ConnectionEstablishedEvent is raised each time.
					default:
						try
						{
							// The channel is registered once per connection. ReleaseConnection
							// sets it back to null, so a later EstablishConnection registers it
							// anew.
							if (channel == null)
							{
								// The service calls back only with plain values (the monitoring text), so
								// the channel deserializes no more than the low filter level allows.
								BinaryServerFormatterSinkProvider serverProvider =
									new BinaryServerFormatterSinkProvider();
								serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
								BinaryClientFormatterSinkProvider clientProvider =
									new BinaryClientFormatterSinkProvider();

								IDictionary props = new Hashtable();
								props["name"] = "CDeviceServiceClientServerRemotingClient_Name";
								props["typeFilterLevel"] = TypeFilterLevel.Low;
								props["exclusiveAddressUse"] = false;
								props["authorizedGroup"] = "Everyone";
								props["portName"] = "CDeviceServiceClientServerRemotingClient_PortName";
								// The client provider formats outgoing calls. The server provider
								// handles calls the service makes back into this process on the
								// named port.
								channel = new IpcChannel(props, clientProvider, serverProvider);
								ChannelServices.RegisterChannel(channel, false);
								ChannelServices.RegisteredChannels.ToString();
							}

							// Activator.GetObject only builds a proxy for the URL. The server is
							// first contacted when a member of RemoteService is called.
							cClientServerRemoteService = (PADeviceServiceCommon.CClientServerRemoteService)
								Activator.GetObject(
								typeof(PADeviceServiceCommon.CClientServerRemoteService),
								"ipc://CDeviceServiceClientServerRemotingServer_PortName/CClientServerRemoteService");

							// Raised on the monitor thread, so handlers that touch forms must
							// marshal to the UI thread.
							ConnectionEstablishedEvent(null, EventArgs.Empty);
						}
						catch
						{
						}
						break;
				}

				if (bExitThread)
					break;
			}
		}

	}
}
