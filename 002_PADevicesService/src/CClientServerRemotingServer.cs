using PADeviceServiceCommon;

namespace PADevicesService
{
	/// <summary>
	/// Holds the service object that monitoring text is raised on while the service runs. Only the
	/// object's lifetime is kept here: publishing it to the manager belongs to status monitoring.
	/// </summary>
	public class CClientServerRemotingServer
	{
		private CClientServerRemoteService cClientServerRemoteService;

		public CClientServerRemoteService RemoteService
		{
			get { return cClientServerRemoteService; }
		}

		public void EstablishConnection()
		{
			cClientServerRemoteService	= new CClientServerRemoteService();
		}

		public void ReleaseConnection()
		{
			cClientServerRemoteService	= null;
		}
	}
}
