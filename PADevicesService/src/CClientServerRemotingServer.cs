using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using PADeviceServiceCommon;

namespace PADevicesService
{
	/// <summary>
	/// Publishes the service object that monitoring text is raised on, over an IPC channel the
	/// manager (CClientServerRemotingClient) connects to.
	/// </summary>
	public class CClientServerRemotingServer
	{
		private CClientServerRemoteService cClientServerRemoteService;
		private IpcChannel channel;

		public CClientServerRemoteService RemoteService
		{
			get { return cClientServerRemoteService; }
		}

		public void EstablishConnection()
		{
			// Full type filtering lets a client pass in its own callback sink.
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

			IDictionary props = new Hashtable();
			props["name"] = "CDeviceServiceClientServerRemotingServer_Name";
			props["portName"] = "CDeviceServiceClientServerRemotingServer_PortName";
			props["authorizedGroup"] = "Everyone";
			channel = new IpcChannel(props, clientProvider, serverProvider);
			// Mono cannot secure an IPC channel, so it is registered unsecured.
			ChannelServices.RegisterChannel(channel, false);

			cClientServerRemoteService	= new CClientServerRemoteService();
			RemotingServices.Marshal(cClientServerRemoteService, "CClientServerRemoteService");
		}

		public void ReleaseConnection()
		{
			if (cClientServerRemoteService != null)
			{
				RemotingServices.Disconnect(cClientServerRemoteService);
				cClientServerRemoteService	= null;
			}
			if (channel != null)
			{
				ChannelServices.UnregisterChannel(channel);
				channel = null;
			}
		}
	}
}
