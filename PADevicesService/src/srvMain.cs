/*
 * Runs a Windows service that relays traffic between network clients, virtual devices and physical
 * devices. The constructor wires each component's response event to a handler here, and each
 * handler only forwards fields of a response to another component. Network data goes to the
 * application layer, which answers with packets for devices or data for clients. The selective
 * layer and the device manager pass transparency data between them and report state back up.
 * Nothing starts in the constructor: OnStart evaluates a license, and only a matching product
 * registration starts the components and the lock check.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ServiceProcess;

using PADeviceServiceCommon;
using SoltaBex;
using GetStarted;

namespace PADevicesService
{
	public class srvMain : ServiceBase
	{
		private CDeviceConnectionManagement cDeviceManager = null;
		private CCommunicationSelective cCommunicationSelective;
		private CApplicationCommunication cApplicationCommunication;
		private CNetworkConnection cNetworkConnection;
		private CNetworkConnection cVirtualDeviceConnection;
		private CClientServerRemotingServer cClientServerRemotingServer;
		/// <summary>
		/// Raises events when the lock is found or lost; only losing it has an effect.
		/// </summary>
		private GetStarted.CLockAliveCheck cLockAliveCheck;

		private System.ComponentModel.IContainer components = null;

		public srvMain()
		{
			InitializeComponent();

			// Handlers are attached here, long before any component is started from the license
			// event, so every response a component raises has a receiver.
			cApplicationCommunication = new CApplicationCommunication();
			cApplicationCommunication.ResponseEvent += new CApplicationCommunication.ResponseEventDelegate(cApplicationCommunication_ResponseEvent);
			cApplicationCommunication.DeviceServiceMonitoringEvent += new CApplicationCommunication.DDeviceServiceMonitoring(cApplicationCommunication_DeviceServiceMonitoringEvent);

			cNetworkConnection = new CNetworkConnection(false);
			cNetworkConnection.ResponseEvent += new CNetworkConnection.ResponseEventDelegate(cNetworkConnection_ResponseEvent);

			// Same type as the client connection but constructed with true; its responses go to
			// the virtual-device handler, which calls the virtual-device variants on the
			// application layer.
			cVirtualDeviceConnection = new CNetworkConnection(true);
			cVirtualDeviceConnection.ResponseEvent += new CNetworkConnection.ResponseEventDelegate(cVirtualDeviceConnection_ResponseEvent);

			cCommunicationSelective = new CCommunicationSelective();
			cCommunicationSelective.ResponseEvent += new CCommunicationSelective.ResponseEventDelegate(cCommunicationSelective_ResponseEvent);

			cDeviceManager = new CDeviceConnectionManagement();
			cDeviceManager.ResponseEvent += new CDeviceConnectionManagement.ResponseEventDelegate(cDeviceManager_ResponseEvent);

			cClientServerRemotingServer = new CClientServerRemotingServer();

			cLockAliveCheck = new CLockAliveCheck();
			cLockAliveCheck.LockIsConnected += new EventHandler(cLockAliveCheck_LockIsConnected);
			cLockAliveCheck.LockIsLost += new EventHandler(cLockAliveCheck_LockIsLost);
		}

		/// <summary>
		/// ServiceBase.Stop runs OnStop, so losing the lock tears down all components and ends the
		/// service.
		/// </summary>
		private void cLockAliveCheck_LockIsLost(object sender, EventArgs e)
		{
			Stop();
		}

		private void cLockAliveCheck_LockIsConnected(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// One response can carry several flags, and each is checked on its own in this order, so
		/// received data is handed over before a new client is added or a closed one removed. The
		/// IP is trimmed and the port narrowed to ushort before the application layer sees them.
		/// </summary>
		private void cNetworkConnection_ResponseEvent(CNetworkConnection.CNetworkConnectionResponse response)
		{
			if (response.bDataReceived)
			{
				cApplicationCommunication.DataFromClientReceived(response.sIP.Trim(), (ushort)response.nPort, response.byData.ReadAllToByte());
			}

			if (response.bNewConnectionAccepted)
			{
				cApplicationCommunication.AddNewClient(response.sIP.Trim(), (ushort)response.nPort, response.sTag);
			}

			if (response.bExistConnectionClosed)
			{
				cApplicationCommunication.RemoveExistClient(response.sIP.Trim(), (ushort)response.nPort);
			}
		}

		private void cVirtualDeviceConnection_ResponseEvent(CNetworkConnection.CNetworkConnectionResponse response)
		{
			if (response.bDataReceived)
			{
				cApplicationCommunication.DataFromVirtualDeviceReceived(response.sIP.Trim(), (ushort)response.nPort, response.byData.ReadAllToByte());
			}

			if (response.bNewConnectionAccepted)
			{
				cApplicationCommunication.AddNewVirtualDevice(response.sIP.Trim(), (ushort)response.nPort, response.sTag);
			}

			if (response.bExistConnectionClosed)
			{
				cApplicationCommunication.RemoveExistVirtualDevice(response.sIP.Trim(), (ushort)response.nPort);
			}
		}

		/// <summary>
		/// Routes the application layer's decisions. Device packets and connection requests go to
		/// the selective layer by trimmed device name. Client and virtual-device data go to the
		/// matching network connection by IP and port. Forced disconnects go to the device manager.
		/// The flags are independent, so one response may trigger several of these actions.
		/// </summary>
		private void cApplicationCommunication_ResponseEvent(CApplicationCommunication.CApplicationCommunicationResponse response)
		{
			if (response.bDataReadyForDevice)
			{
				cCommunicationSelective.SendPacket(response.sDeviceName.Trim(), response.cCalviTroPacket);
			}

			if (response.bEstablishConnection)
			{
				cCommunicationSelective.EstablishConnection(response.sDeviceName.Trim());
			}

			if (response.bReleaseConnection)
			{
				cCommunicationSelective.ReleaseConnection(response.sDeviceName.Trim());
			}

			if (response.bDataReadyForClient)
			{
				cNetworkConnection.SendData(response.sIP.Trim(), response.nPort, response.byData.ReadAllToByte());
			}

			if (response.bDataReadyForVirtualDevice)
			{
				cVirtualDeviceConnection.SendData(response.sIP.Trim(), response.nPort, response.byData.ReadAllToByte());
			}

			if (response.bForceToDisconnect)
			{
				cDeviceManager.ForceToDisconnect(response.sDeviceName.Trim());
			}
		}

        /// <summary>
        /// Pushes monitoring text to remote clients only when the remoting server has a remote
        /// service. Any exception from the remote call is swallowed, so monitoring cannot interrupt
        /// the relay path.
        /// </summary>
        private void cApplicationCommunication_DeviceServiceMonitoringEvent(string sMessage)
        {
            if (cClientServerRemotingServer != null && cClientServerRemotingServer.RemoteService != null)
            {
                try
                {
                    cClientServerRemotingServer.RemoteService.RaiseHostToClient(new object[] { sMessage }, EHostToClientDelegateType.Event_DeviceServiceMonitoring);
                }
                catch
                {
                }
            }
        }

		/// <summary>
		/// Transparency data from the protocol layer goes down to the device manager, while
		/// complete packets and protocol state changes go up to the application layer.
		/// </summary>
		private void cCommunicationSelective_ResponseEvent(CCommunicationSelective.CCommunicationResponse response)
		{
			if (response.bTransparencyDataReceived)
			{
				cDeviceManager.SendTransparency(response.sDeviceName.Trim(), response.byDataArray.ReadAllToByte());
			}
			if (response.bPacketReceived)
			{
				cApplicationCommunication.DataFromDeviceReceived(response.sDeviceName.Trim(), response.byDataArray.ReadAllToByte());
			}
			if (response.bCurrentStateChanged)
			{
				cApplicationCommunication.UpdateProtocolState(response.sDeviceName.Trim(), response.enPrimitiveName, response.enPrimitiveType);
			}
		}

		/// <summary>
		/// A new device is registered in both the application layer and the selective layer under
		/// the same trimmed name, so later routing by name finds it in each. Camera fields other
		/// than the name are passed untrimmed. Raw data from the device manager goes to the
		/// selective layer as transparency, the reverse of the path in
		/// cCommunicationSelective_ResponseEvent.
		/// </summary>
		private void cDeviceManager_ResponseEvent(CDeviceConnectionManagement.CDeviceConnectionManagementResponse response)
		{
			if (response.bAddNewDevice)
			{
				cApplicationCommunication.AddNewDevice(response.sDeviceName.Trim(), response.sTag.Trim(), response.nAttemptCount, response.enDeviceType, response.enCommunicationProtocol);
				cCommunicationSelective.AddNewConnection(response.sDeviceName.Trim(), response.enCommunicationProtocol);
			}

			if (response.bAddNewCamera)
			{
				cApplicationCommunication.AddNewCamera(response.sCameraName.Trim(), response.sDomain, response.sUserName, response.sPassword, response.sURI, response.bUseProxy, response.bBypassOnLocal, response.sProxyAddress, response.sBypassList);
			}

			if (response.bAddingDeviceCompleted)
			{
				cApplicationCommunication.AddingDeviceCompleted();
			}

			if (response.bAddingCameraCompleted)
			{
				cApplicationCommunication.AddingCameraCompleted();
			}

			if (response.bTryReconnecting)
			{
				cApplicationCommunication.UpdateAttemptCount(response.sDeviceName.Trim(), response.nAttemptCount);
			}

			if (response.bCurrentStateChanged)
			{
				cApplicationCommunication.UpdateCommunicationChannelState(response.sDeviceName.Trim(), response.enCommunicationState);
			}

			if (response.bDataReceived)
			{
				cCommunicationSelective.ReceiveTransparency(response.sDeviceName.Trim(), response.byData.ReadAllToByte());
			}
		}

		/// <summary>
		/// Only sets up the license check; the components start from the RegisterNewProduct event,
		/// not here.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			frmLicense _frmLicense = new frmLicense();
			_frmLicense.ClearProductList += new EventHandler(_frmLicense_ClearProductList);
			_frmLicense.RegisterNewProduct += new EventHandler(_frmLicense_RegisterNewProduct);

			_frmLicense.EvaluateLicense();
		}

		private void _frmLicense_RegisterNewProduct(object sender, EventArgs e)
		{
			// The event args are cast to the license properties type through object; any other
			// args type throws InvalidCastException.
			frmLicense.CLicenseProperties _clsLicenseProp = (frmLicense.CLicenseProperties)(object)e;

			// Any other product name leaves every component unstarted.
			if (_clsLicenseProp.Product.Equals("CalviTroDeviceService"))
			{
				cApplicationCommunication.Start();
				cCommunicationSelective.Start();

				// A device-limited license passes its device count; otherwise -1 is passed in
				// place of a count.
				if (_clsLicenseProp.CheckDeviceCount)
				{
					cDeviceManager.Start(_clsLicenseProp.NumberOfDevice);
				}
				else
				{
					cDeviceManager.Start(-1);
				}

				cClientServerRemotingServer.EstablishConnection();

				// The lock properties are set before Start so the check uses this license's
				// values.
				cLockAliveCheck.UseHardwareLock = _clsLicenseProp.UseHardwareLock;
				cLockAliveCheck.HardwareLockKey = _clsLicenseProp.HardwareLockKey;
				cLockAliveCheck.ProductSerialNumber = _clsLicenseProp.ProductSerialNumber;
				cLockAliveCheck.Start();
			}
		}

		private void _frmLicense_ClearProductList(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Stops the three processing layers, then disposes the two network connections and
		/// releases remoting. Unlike OnShutdown, it does not dispose the layers themselves.
		/// </summary>
		protected override void OnStop()
		{
			cApplicationCommunication.Stop();
			cCommunicationSelective.Stop();
			cDeviceManager.Stop();
			cNetworkConnection.Dispose();
			cVirtualDeviceConnection.Dispose();

			cClientServerRemotingServer.ReleaseConnection();

			cLockAliveCheck.Stop();
		}

		/// <summary>
		/// Only the three processing layers are paused; the network connections, remoting and the
		/// lock check are not called here.
		/// </summary>
		protected override void OnPause()
		{
			cApplicationCommunication.Pause();
			cCommunicationSelective.Pause();
			cDeviceManager.Pause();
		}

		protected override void OnContinue()
		{
			cApplicationCommunication.Resume();
			cCommunicationSelective.Resume();
			cDeviceManager.Resume();
		}

		/// <summary>
		/// Same teardown as OnStop, but it also disposes the application layer, the selective layer
		/// and the device manager.
		/// </summary>
		protected override void OnShutdown()
		{
			cApplicationCommunication.Stop();
			cCommunicationSelective.Stop();
			cDeviceManager.Stop();
			cApplicationCommunication.Dispose();
			cCommunicationSelective.Dispose();
			cNetworkConnection.Dispose();
			cVirtualDeviceConnection.Dispose();
			cDeviceManager.Dispose();

			cClientServerRemotingServer.ReleaseConnection();

			cLockAliveCheck.Stop();
		}

		protected override void OnCustomCommand(int command)
		{
			// The command is narrowed to a byte before the enum cast, so only its low eight bits
			// pick the case; for example, 300 becomes 44. Unmatched values fall to default and do
			// nothing.
			switch ((CustomServiceCommand)(byte)command)
			{
				case CustomServiceCommand.StartServiceStatusMonitoring:
					cApplicationCommunication.StartServiceStatusMonitoring();
					break;
				case CustomServiceCommand.StopServiceStatusMonitoring:
					cApplicationCommunication.StopServiceStatusMonitoring();
					break;
				case CustomServiceCommand.RestartManualDetectionDevice:
					cDeviceManager.RestartManualDetectionDevice();
					break;
				case CustomServiceCommand.About:
					// Writes a fixed information entry with event id 1 to the local Application
					// log under its own source name. A write failure is ignored, and the log
					// object is disposed in either case.
					EventLog myLog = new EventLog("Application", ".", "PADevicesService.About");
					String sMessage = "Example Devices Company\r\n";
					sMessage += "\twww.devices-company.example\r\n";
					sMessage += "\tsupport@devices-company.example\r\n";
					sMessage += "\tPhone Number: +00 00 0000 0000\r\n\r\n";
					sMessage += "Version " + Application.ProductVersion + "\r\n";
					sMessage += "This service support All version of Example Devices Products.";
					try
					{
						myLog.WriteEntry(sMessage, EventLogEntryType.Information, 1);
					}
					catch
					{
					}
					myLog.Dispose();
					break;
				default:
					break;
			}
		}

		protected override void OnSessionChange(SessionChangeDescription changeDescription)
		{
		}

		/// <summary>
		/// Disposes only the designer container; the relay components are released in OnStop and
		/// OnShutdown.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// AutoLog is off, and pause/continue and shutdown are enabled. Enabling them is what lets
		/// the service control manager call OnPause, OnContinue and OnShutdown.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoLog = false;
			this.CanPauseAndContinue = true;
			this.CanShutdown = true;
			this.ServiceName = "srvMain";
		}
	}
}
