/*
 * Runs a TCP listener that accepts clients, insists on a handshake tag, and reports accepted,
 * received and closed connections through ResponseEvent. The constructor loads options and network
 * properties, then starts ConnectionRequest on its own thread; that thread binds, arms the first
 * accept and blocks until Dispose signals the abort event. Each accepted socket becomes a
 * Connection stored in htClients under an "ip:port" key. Incoming bytes go ReadCallback, then the
 * Connection's framing layer, then ResponseEvent; outgoing frames go SendData, then the framing
 * layer, then BeginSend. bExiting, set once shutdown begins, stops new accepts, reads and sends.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using System.Windows.Forms;
using System.Text;

using PADeviceServiceCommon;

namespace PADevicesService
{

/// <summary>
/// Summary description for CNetworkConnection.
/// </summary>
public class CNetworkConnection
{
	#region CNetworkConnectionResponse
    /// <summary>
    /// One object describes one event: exactly one of the three flags is set by the code that
    /// raises it, and sIP/nPort name the client concerned.
    /// </summary>
    public class CNetworkConnectionResponse
    {
        public volatile bool				bDataReceived;//Client Side Only.
        public volatile bool				bNewConnectionAccepted;//Server Side Only.
        public volatile bool				bExistConnectionClosed;//Server and Client Side.
        public volatile string				sIP;
        public volatile int					nPort;
        /// <summary>
        /// Filled only for received frames; every other response leaves it null as set by Reset.
        /// </summary>
        public volatile CARRAYLIST			byData;//Client Side Only.
        /// <summary>
        /// Carries the tag decoded from the handshake in AcceptCallback and is set only on
        /// new-connection responses.
        /// </summary>
        public volatile string				sTag;


        public CNetworkConnectionResponse()
        {
            Reset();
        }

        public void Reset()
        {
            bDataReceived			= false;
            bNewConnectionAccepted	= false;
            bExistConnectionClosed	= false;
            sIP						= "";
            nPort					= 0;
            byData					= null;
            sTag					= "";
        }

    }

    public delegate void ResponseEventDelegate(CNetworkConnectionResponse response);
    /// <summary>
    /// Raised from the listener thread during shutdown and from socket callback threads for
    /// accepts, data and closes, so handlers must not assume the UI thread.
    /// </summary>
    public event ResponseEventDelegate ResponseEvent;
	#endregion


	#region Connection
    /// <summary>
    /// Wraps one accepted socket and its CTransparency framing layer. Outgoing frames pass
    /// SendFrame, CTransparency and the ReceiveTransparencyDG callback, then BeginSend; incoming
    /// bytes pass ReceiveTransparency and FrameTransceiverEvent, then ResponseEvent.
    /// </summary>
    internal class Connection
    {
        private CNetworkConnection			_CNetworkConnection;
        private Socket						_Socket;
        private Guid						gClientID;
        internal string						sClientIP;
        internal int						nClientPort;
		internal event ResponseEventDelegate ResponseEvent;
		private	NetworkTransceiverStreamDelegate ReceiveTransparencyDG;
		private CTransparency				_CTransparency;

        internal Connection(CNetworkConnection _CNetworkConnectionValue, Socket sock, Guid gClientIDValue)
        {
            _CNetworkConnection					= _CNetworkConnectionValue;
            _Socket								= sock;
            gClientID							= gClientIDValue;
            // The endpoint is read once and cached because these values form the htClients key;
            // removal later must rebuild exactly the same key.
            sClientIP							= ((System.Net.IPEndPoint)_Socket.RemoteEndPoint).Address.ToString().Trim();
            nClientPort							= ((System.Net.IPEndPoint)_Socket.RemoteEndPoint).Port;

            ReceiveTransparencyDG				+= new NetworkTransceiverStreamDelegate(CNetworkConnection_ReceiveTransparencyDG);
			_CTransparency						= new CTransparency(ReceiveTransparencyDG);
			_CTransparency.FrameTransceiverEvent+= new NetworkFrameTransceiverEventDelegate(_CTransparency_FrameTransceiverEvent);
			// Both directions of the framing layer are started before the connection is
			// registered, so SendData can use it as soon as it is in the table.
			_CTransparency.StartTransmitingFrame();
			_CTransparency.StartReceivingFrame();

            // Registration happens inside the constructor, before AcceptCallback attaches its
            // ResponseEvent handler; this is harmless only because reading starts after that
            // handler is attached.
            ConnectionAccepted();
        }

        /// <summary>
        /// Errors are swallowed because the socket may already be closed by the peer; the socket is
        /// closed even then.
        /// </summary>
        private void Close()
        {
            try
            {
				_CTransparency.StopTransmitingFrame();
				_CTransparency.StopReceivingFrame();
                _Socket.Shutdown(SocketShutdown.Both);
            }
            catch(Exception)
            {

            }
            finally
            {
                _Socket.Close();
            }
        }

        private void ConnectionAccepted()
        {
            _CNetworkConnection.AddNewClient(this);
        }

        /// <summary>
        /// Closes the socket first, then drops the entry from the parent's table using the cached
        /// ip and port.
        /// </summary>
        internal void RemoveDeadConnection()
        {
            Close();
            _CNetworkConnection.RemoveDeadConnection(this);
        }

        internal void SendFrame(byte[] byData)
        {
	        _CTransparency.SendFrame(byData);
        }

		private void CNetworkConnection_ReceiveTransparencyDG(byte[] byData)
		{
			// Escaped output from the transparency layer is written to the socket asynchronously.
			// A client that has just gone is not written to; its own read reports the close.
			try
			{
				_Socket.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(SendCallback), _Socket);
			}
			catch(SocketException)
			{

			}
			catch(ObjectDisposedException)
			{

			}
        }

        /// <summary>
        /// Only received frames are forwarded; send and timeout notifications from the framing
        /// layer are ignored here. The frame bytes are copied into a new CARRAYLIST for the
        /// response.
        /// </summary>
        private void _CTransparency_FrameTransceiverEvent(CNetworkSendReceivedData cNetworkSendReceivedData)
        {
			if(cNetworkSendReceivedData.bFrameReceived == true)
			{
				CNetworkConnectionResponse _CNetworkConnectionResponse	= new CNetworkConnectionResponse();
				_CNetworkConnectionResponse.bDataReceived				= true;
				_CNetworkConnectionResponse.sIP							= sClientIP;
				_CNetworkConnectionResponse.nPort						= nClientPort;
				_CNetworkConnectionResponse.byData						= new CARRAYLIST(cNetworkSendReceivedData.byFrame.ReadAllToByte());
			
				ResponseEvent(_CNetworkConnectionResponse);			
				Application.DoEvents();
			}
        }

        internal void ReceiveTransparency(byte[] byData)
        {
        	_CTransparency.ReceiveTransparency(byData);
        }
        
        /// <summary>
        /// Completes the asynchronous send; failures on a socket that has already closed are
        /// ignored.
        /// </summary>
        private void SendCallback(IAsyncResult _IAsyncResult)
        {
            try 
            {
                Socket sock		= (Socket)_IAsyncResult.AsyncState;
                sock.EndSend(_IAsyncResult);
            }
            catch(SocketException)
            {

            }
            catch(ObjectDisposedException)
            {

            }
        }
    }
	#endregion


	#region fields
	private CHASHTABLE					htClients;//string(ip:nport) - CNetworkConnection.Connection
	/// <summary>
	/// Set by the listener thread once the abort event fires; AcceptCallback, SendData and
	/// ReadCallback check it and do no further work.
	/// </summary>
	private bool						bExiting;
	/// <summary>
	/// An AutoResetEvent: the single Set in Dispose releases the one listener thread waiting on it.
	/// </summary>
	private EventWaitHandle				_eventAbortConnections;
	private ushort						usServerPortNumber;
	private bool						bAutomaticIPAddressDetection;
	private string						sServerIPAddress;
	private CNetworkConnectionProperties _CNetworkConnectionProperties;
	private CServiceOptions					_CServiceOptions;
	#endregion


	#region CNetworkConnection

	/// <summary>
	/// Initializes a new instance of the <see cref="CNetworkConnection"/> class.
	/// </summary>
	/// <param name="bEstablishVirtualDeviceConnection">if set to <c>true</c> [b establish virtual device connection].</param>
	public CNetworkConnection(bool bEstablishVirtualDeviceConnection)
	{
		// Options must exist before anything else because LogError, which the property loading may
		// call, reads _CServiceOptions.
		UpdateServiceOptions();
		UpdateNetworkConnectionProperties();
		// Chooses between the virtual-device and the client set of port, detection mode and fixed
		// address.
		if(bEstablishVirtualDeviceConnection == true)
		{
			usServerPortNumber				= _CNetworkConnectionProperties.usServerPortForVirtualDevice;
			bAutomaticIPAddressDetection	= _CNetworkConnectionProperties.bAutomaticIPAddressDetectionForVirtualDevice;
			sServerIPAddress				= _CNetworkConnectionProperties.sServerIPForVirtualDevice;
		}
		else
		{
			usServerPortNumber				= _CNetworkConnectionProperties.usServerPortForClient;
			bAutomaticIPAddressDetection	= _CNetworkConnectionProperties.bAutomaticIPAddressDetectionForClient;
			sServerIPAddress				= _CNetworkConnectionProperties.sServerIPForClient;
		}

		htClients							= new CHASHTABLE();
		bExiting							= false;

		_eventAbortConnections				= new AutoResetEvent(false);

		// ConnectionRequest blocks until Dispose, so it needs a thread of its own.
		Thread thr							= new Thread(new ThreadStart(ConnectionRequest));
		thr.Start();
	}
	
	public void Dispose()
	{
		// Only signals the listener thread; connections are torn down on that thread, so some may
		// still be open when Dispose returns.
		_eventAbortConnections.Set(); // abort all connections
		Application.DoEvents();
	}

	#endregion

	#region NetworkSendCustomProtocol
	public void ConnectionRequest()
	{
		Socket newsock					= new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		IPAddress ipAddress				= null;
		// With two IPv4 addresses on the host the first is used and one error entry names it;
		// non-IPv4 addresses are skipped.
		if(bAutomaticIPAddressDetection == true)//automatic ip address detection (the ip address where to accept connection is the first available)
	    {
			IPHostEntry ipHostInfo			= Dns.GetHostEntry(Dns.GetHostName());
			for(int i = 0; i<ipHostInfo.AddressList.Length; i++)
			{
				if(ipHostInfo.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
				{
    	    		if(ipAddress == null)
    	    		{
						ipAddress					= ipHostInfo.AddressList[i];
					}
    	    		else
    	    		{
						this.LogError("Multiple Local IP Address found. Used IP is: "+ipAddress.ToString());
					}
				}
			}
		}
		else//fixed IP address.
		{
			string[] octetRange			= sServerIPAddress.Split('.');
	    	if(octetRange.Length == 4)
    		{
	    		// Each octet goes through byte.Parse, so a value outside 0..255 or non-numeric
	    		// text is logged as an invalid address instead of binding.
	    		try
	    		{
	    			ipAddress				= IPAddress.Parse(byte.Parse(octetRange[0]).ToString().Trim() + "." + byte.Parse(octetRange[1]).ToString().Trim() + "." + byte.Parse(octetRange[2]).ToString().Trim() + "." + byte.Parse(octetRange[3]).ToString().Trim());
	    		}
	    		catch(Exception)
	    		{
			    	this.LogError("Invalid IP Address format on Network Connection Request. Given IP Address is: " + sServerIPAddress);
	    		}
	    	}
	    	else
	    	{
		    	this.LogError("Invalid IP Address format on Network Connection Request. Given IP Address is: " + sServerIPAddress);
    		}
		}
		// ipAddress stays null if no IPv4 address was found or the fixed address was invalid; the
		// listener then does not start.
		if(ipAddress == null)
		{
			newsock.Close();
			return;
		}
		IPEndPoint endp					= new IPEndPoint(ipAddress, usServerPortNumber);
		newsock.Bind(endp);
		// 100 is the backlog of pending connections not yet accepted.
		newsock.Listen(100);	// allow 100 connections in the backlog buffer

		// Only one accept is outstanding at a time; each AcceptCallback arms the next.
		newsock.BeginAccept(new AsyncCallback(AcceptCallback), newsock);

		// wait here until the server is terminating
		_eventAbortConnections.WaitOne();
		// From here on new accepts, reads and sends are refused while existing connections are
		// closed.
		bExiting					= true;

		// destroy all existing connections
		bool bConnectionAlive;

		// Each pass takes just the first entry and leaves the foreach before RemoveDeadConnection
		// deletes it, so the table is never changed during enumeration; the loop ends when the
		// table is empty. Every client gets a closed response before its socket is closed.
		do
		{
			bConnectionAlive		= false;
			DictionaryEntry de		= new DictionaryEntry();
			foreach(DictionaryEntry deCurrent in htClients)
			{
				bConnectionAlive	= true;
				de					= deCurrent;
				break;
			}

			if(bConnectionAlive == true)
			{//notify parent
				CNetworkConnectionResponse _CNetworkConnectionResponse	= new CNetworkConnectionResponse();
				_CNetworkConnectionResponse.bExistConnectionClosed		= true;
				_CNetworkConnectionResponse.sIP							= ((Connection)de.Value).sClientIP;
				_CNetworkConnectionResponse.nPort						= ((Connection)de.Value).nClientPort;
			
				ResponseEvent(_CNetworkConnectionResponse);			
				Application.DoEvents();
				
				((Connection)de.Value).RemoveDeadConnection();
			}
			Application.DoEvents();
		}
		while(bConnectionAlive == true);

		htClients.Clear();
		// Applies to the listening socket itself, which then is closed in any case.
		if(newsock.Connected == true)
		{
			newsock.Shutdown(SocketShutdown.Both);
		}
		newsock.Close();
	}

	/// <summary>
	/// Performs the handshake synchronously on the accept callback, so the next accept is armed
	/// only after this client passes or fails. Bytes are read one at a time and taken in pairs:
	/// pairs are dropped until FF FF, later pairs become UTF-16 characters until a second FF FF.
	/// For example FF FF 41 00 42 00 FF FF yields the tag "AB".
	/// </summary>
	private void AcceptCallback(IAsyncResult _IAsyncResult)
	{
		// Returning without re-arming BeginAccept stops accepting once shutdown has begun.
		if(bExiting == true)
		{
			return;
		}

		Socket sock					= (Socket)_IAsyncResult.AsyncState;
		Socket csock				= null;
		try 
		{
			csock					= sock.EndAccept(_IAsyncResult);
			StateObject state		= new StateObject();
			state.WorkSocket		= csock;

			byte[] byData			= new byte[1];
			ArrayList byTag			= new ArrayList();

			bool bTagEOL			= false;
			bool bTagSOH			= false;
			bool bTagEOT			= false;

			bool bFirstByte			= true;
			byte LastByte			= 0;

			// Counts loop passes, not elapsed time; each pass sleeps at least 1 ms, so the limit
			// is at least about one second.
			int nTimeoutWaitForReceive	= 0;

			while(bTagEOL == false)
			{
				Application.DoEvents();
				Thread.Sleep(1);	// allow waiting for data to acquire

				nTimeoutWaitForReceive++;
				// A timeout ends the loop with bTagEOT still false, so the client is rejected
				// below.
				if(nTimeoutWaitForReceive > 1000)//wait 1 second
				{
					bTagEOL		= true;
				}

				if(csock.Available > 0)
				{
					csock.Receive(byData);
					
					Application.DoEvents();

					// bFirstByte toggles so every second byte completes a pair with LastByte.
					if(bFirstByte == true)
					{
						bFirstByte	= false;
						LastByte	= byData[0];
					}
					else
					{
						bFirstByte	= true;

						if(bTagSOH == false)
						{
							// Before the start marker, any pair other than FF FF is discarded.
							if(LastByte == 0xFF && byData[0] == 0xFF)
							{
								bTagSOH		= true;
							}
						}
						else if(bTagEOT == false)
						{
							if(LastByte == 0xFF && byData[0] == 0xFF)
							{
								bTagEOT		= true;
								bTagEOL		= true;
							}
							else
							{
								byte[] byCharPair	= {LastByte,byData[0]};
	            				char[] chDecoded	= new char[1];
								// Encoding.Unicode is UTF-16 little-endian, so the pair 0x41 0x00
								// decodes to 'A'.
								System.Text.Encoding.Unicode.GetChars(byCharPair, 0, byCharPair.Length, chDecoded, 0);
								byTag.Add(chDecoded[0]);

								Application.DoEvents();
							}
						}
					}

					// Clears the single-byte buffer before the next Receive.
					byData[0]	= 0;
				}
			}
			
			// Both markers are required; a timeout alone sets only bTagEOL.
			if(bTagSOH == true && bTagEOT == true && bTagEOL == true)
			{
				char[] _tag				= (char[])byTag.ToArray(typeof(char));
				string sTag				= new string(_tag);
				Guid gClientID			= Guid.NewGuid();
				// The constructor adds the connection to htClients under its "ip:port" key.
				Connection con			= new Connection(this, csock, gClientID);
				con.ResponseEvent		+= new ResponseEventDelegate(con_ResponseEvent);
				// Kept for the reads: on Mono RemoteEndPoint asks the system each time and throws
				// once the client has reset.
				state.sClientIP			= con.sClientIP;
				state.nClientPort		= con.nClientPort;
			
				CNetworkConnectionResponse _CNetworkConnectionResponse	= new CNetworkConnectionResponse();
				_CNetworkConnectionResponse.bNewConnectionAccepted		= true;
				_CNetworkConnectionResponse.sIP							= state.sClientIP;
				_CNetworkConnectionResponse.nPort						= state.nClientPort;
				_CNetworkConnectionResponse.sTag						= sTag;
			
				// The new client is announced, with its tag, before any of its data can be read.
				ResponseEvent(_CNetworkConnectionResponse);			
				Application.DoEvents();

				// begin retrieving the first chunk of data from the socket, once the client is
				// registered and announced, so data sent right after the handshake is not lost
				csock.BeginReceive(state.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), state);
			}
			else
			{
				// A client that has already gone makes Shutdown throw; its socket is closed all the same.
				try
				{
					csock.Shutdown(SocketShutdown.Both);
				}
				catch(SocketException)
				{

				}
				Application.DoEvents();
				csock.Close();
				Application.DoEvents();
			}

			// listen for new incoming connections
			sock.BeginAccept(new AsyncCallback(AcceptCallback), sock);
		}
		catch(SocketException)
		{
			// A failed accept re-arms the listener so later clients are still accepted.
			sock.BeginAccept(new AsyncCallback(AcceptCallback), sock);
		}
	}

	/// <summary>
	/// Forwards a connection's events to this object's own subscribers.
	/// </summary>
	private void con_ResponseEvent(CNetworkConnectionResponse response)
	{
		ResponseEvent(response);
		Application.DoEvents();
	}
	
	/// <summary>
	/// The key here must be built exactly as in RemoveDeadConnection, SendData, ReadCallback and
	/// Disconnect, or lookups miss.
	/// </summary>
	internal void AddNewClient(Connection con)
	{
		object key					= con.sClientIP.Trim() + ":" + con.nClientPort.ToString();
		htClients.Add(key, con);
	}
	
	internal void RemoveDeadConnection(Connection con)
	{
		object key					= con.sClientIP.Trim() + ":" + con.nClientPort.ToString();
		htClients.Remove(key);
	}

	/// <summary>
	/// A client not in the table is ignored silently; the data is framed by the connection's
	/// CTransparency before it reaches the socket.
	/// </summary>
	public void SendData(string sIP, int nPort, byte[] byData)
	{
		if(bExiting == true)
		{
			return;
		}
		
		object key					= sIP.Trim() + ":" + nPort.ToString();
		object value				= null;
		if(htClients.Value(key, ref value) == true)
		{
			((Connection)value).SendFrame(byData);
		}
	}
	
	/// <summary>
	/// Does nothing for an unknown client; otherwise raises a closed response, then closes and
	/// removes the connection.
	/// </summary>
	private void Disconnect(string sIP, int nPort)
	{
		object key					= sIP.Trim() + ":" + nPort.ToString();
		object value				= null;
		if(htClients.Value(key, ref value) == true)
		{//notify parent
			CNetworkConnectionResponse _CNetworkConnectionResponse	= new CNetworkConnectionResponse();
			_CNetworkConnectionResponse.bExistConnectionClosed		= true;
			_CNetworkConnectionResponse.sIP							= sIP;
			_CNetworkConnectionResponse.nPort						= nPort;
			
			ResponseEvent(_CNetworkConnectionResponse);			
			Application.DoEvents();
			
			((Connection)value).RemoveDeadConnection();
		}
	}
	
	/// <summary>
	/// Each completion copies the bytes received, feeds them to the matching connection's framing
	/// layer and re-arms the read. The ip and port come from the StateObject rather than the
	/// socket.
	/// </summary>
	private void ReadCallback(IAsyncResult _IAsyncResult)
	{
		try
		{
			if(bExiting == true)
			{
				return;
			}
		
			StateObject state			= (StateObject)_IAsyncResult.AsyncState;
			string sClientIP			= state.sClientIP;
			int nClientPort				= state.nClientPort;

			// Only an initial value; EndReceive overwrites it through the out parameter.
			SocketError se				= SocketError.AccessDenied;
			int nBytes					= state.WorkSocket.EndReceive(_IAsyncResult, out se);

			if(se == SocketError.Success)
			{
				// Zero bytes with success means the client closed its side in an orderly way.
				if(nBytes > 0)
				{
					byte[] byData		= new byte[nBytes];
					// The copy is needed because the next BeginReceive reuses state.byBuffer.
					Array.Copy(state.byBuffer, byData, nBytes);
					
					object key			= sClientIP.Trim() + ":" + nClientPort.ToString();
					object value		= null;
					if(htClients.Value(key, ref value) == true)
					{
						((Connection)value).ReceiveTransparency(byData);
					}
					// Re-arming only after this chunk is handed over keeps a client's chunks in
					// order.
					state.WorkSocket.BeginReceive(state.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), state);
				}
				else
				{
					Disconnect(sClientIP, nClientPort);
				}
			}
			else
			{
				Disconnect(sClientIP, nClientPort);
			}
		}
		catch(ObjectDisposedException)
		{

		}
	}

	#endregion

	#region UpdateNetworkConnectionProperties
	
	/// <summary>
	/// Starts from a fresh properties object, so values not read from the file keep its
	/// constructor's values.
	/// </summary>
	private void UpdateNetworkConnectionProperties()
	{
		_CNetworkConnectionProperties	= new CNetworkConnectionProperties();
		RefreshNetworkConnectionProperties();
	}
	
	/// <summary>
	/// If the file is missing or cannot be read, the properties stay as constructed and any
	/// non-empty error message is logged.
	/// </summary>
	private void RefreshNetworkConnectionProperties()
	{
		CServiceCommon _CServiceCommon	= new CServiceCommon();
		object oErrorMessage			= null;

		if(_CServiceCommon.CheckNetworkConnectionPropertyFileExist(Application.StartupPath, ref oErrorMessage) == true)
		{
			if(_CServiceCommon.ReadNetworkConnectionPropertyFile(Application.StartupPath, _CNetworkConnectionProperties, ref oErrorMessage) == false)
			{
				if (oErrorMessage.ToString().Trim().Length != 0)
				{
					LogError(oErrorMessage.ToString());
					return;
				}
			}
		}
		else
		{
			if (oErrorMessage.ToString().Trim().Length != 0)
			{
				LogError(oErrorMessage.ToString());
			}
		}
	}
	#endregion

	#region LogError

	/// <summary>
	/// Logs the error.
	/// </summary>
	/// <param name="sMessage">The message.</param>
	public void LogError(string sMessage)
	{
		// Options are reread on every call, so edits to the options file change logging without a
		// restart.
		RefreshServiceOptions();
		if(_CServiceOptions.bLogErrors == true)
		{
			try
			{
				// Writes to the Application event log; any failure writing the entry is caught and
				// ignored so logging does not throw into the caller.
				using (System.Diagnostics.EventLog el = new System.Diagnostics.EventLog("Application", ".", "PADevicesService"))
				{
					el.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Error, 1);
				}
			}
			catch
			{
			}
		}
	}
	#endregion

	#region LogWarning

	/// <summary>
	/// Logs the warning.
	/// </summary>
	/// <param name="sMessage">The message.</param>
	public void LogWarning(string sMessage)
	{
		// Same pattern as LogError, gated by bLogWarnings.
		RefreshServiceOptions();
		if(_CServiceOptions.bLogWarnings == true)
		{
			try
			{
				using (System.Diagnostics.EventLog el = new System.Diagnostics.EventLog("Application", ".", "PADevicesService"))
				{
					el.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Warning, 1);
				}
			}
			catch
			{
			}
		}
	}
	#endregion

	#region LogInformation

	/// <summary>
	/// Logs the information.
	/// </summary>
	/// <param name="sMessage">The message.</param>
	public void LogInformation(string sMessage)
	{
		// Same pattern as LogError, gated by bLogInformations.
		RefreshServiceOptions();
		if(_CServiceOptions.bLogInformations == true)
		{
			try
			{
				using (System.Diagnostics.EventLog el = new System.Diagnostics.EventLog("Application", ".", "PADevicesService"))
				{
					el.WriteEntry(sMessage.Trim(), System.Diagnostics.EventLogEntryType.Information, 1);
				}
			}
			catch
			{
			}
		}
	}
	#endregion

	#region UpdateServiceOptions

	/// <summary>
	/// Creates the options object that RefreshServiceOptions then fills from the file under the
	/// startup path.
	/// </summary>
	private void UpdateServiceOptions()
	{
		_CServiceOptions				= new CServiceOptions();
		RefreshServiceOptions();
	}

	/// <summary>
	/// Errors are written to the event log directly rather than through LogError, because LogError
	/// calls this method and would recurse.
	/// </summary>
	private void RefreshServiceOptions()
	{
		CServiceCommon _CServiceCommon	= new CServiceCommon();
		object oErrorMessage			= null;
		if(_CServiceCommon.CheckServiceOptionsFileExist(Application.StartupPath, ref oErrorMessage) == true)
		{
			if(_CServiceCommon.ReadServiceOptionsFile(Application.StartupPath, _CServiceOptions, ref oErrorMessage) == false)
			{
				if (oErrorMessage.ToString().Trim().Length != 0)
				{
		            try
		            {
			            using (System.Diagnostics.EventLog el = new System.Diagnostics.EventLog("Application", ".", "PADevicesService"))
			            {
			                el.WriteEntry(oErrorMessage.ToString().Trim(), System.Diagnostics.EventLogEntryType.Error, 1);
			            }
			        }
			        catch
			        {
			        }
				}
			}
		}
		else
		{
			if (oErrorMessage.ToString().Trim().Length != 0)
			{
	            try
	            {
		            using (System.Diagnostics.EventLog el = new System.Diagnostics.EventLog("Application", ".", "PADevicesService"))
		            {
		                el.WriteEntry(oErrorMessage.ToString().Trim(), System.Diagnostics.EventLogEntryType.Error, 1);
		            }
		        }
		        catch
		        {
		        }
			}
		}
	}
	#endregion
}
}
