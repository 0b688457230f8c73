using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;

namespace SoltaBex
{
  /// <summary>
  /// Manages one TCP link per port number and keeps per-port state in arrays indexed by that
  /// number. Send, Connect and Disconnect run on the calling thread and block it while they wait.
  /// </summary>
  public class CLocalNetwork
  {
    /// <summary>
    /// The private empty handlers are subscribed here so none of the three events is ever null,
    /// since they are raised without a null check.
    /// </summary>
    public CLocalNetwork()
    {
      // LocalNetworkDataReceivedEventDelegate 'Event listener' initialize
      DataReceivedEvent += new LocalNetworkDataReceivedEventDelegate(CLocalNetwork_DataReceivedEvent);
      // LocalNetworkChannelStateChangedEventDelegate 'Event listener' initialize
      ChannelStateChanged += new LocalNetworkChannelStateChangedEventDelegate(CLocalNetwork_ChannelStateChanged);
      // LocalNetworkExceptionEventDelegate 'Event listener' initialize
      ExceptionOccurred += new LocalNetworkExceptionEventDelegate(CLocalNetwork_ExceptionOccurred);

		  // Slot 0 is skipped and keeps the array defaults.
		  for ( int nInx=1; nInx<=ushort.MaxValue; nInx++ )
      {
        cSocket[nInx] = null;
        nDelay[nInx] = 0;
        enCurrentState[nInx] = CommunicationCurrentState.Unspecified;
        // The default wait for connecting and disconnecting is 10000 ms per port.
        nConnectionTimeout[nInx] = 10000; // 10sec
        bBusyState[nInx] = false;
      }

      bAutomaticIPAddressDetection = true;
      // Leading zeros are accepted because each part is reparsed with byte.Parse before use,
      // giving 127.0.0.1.
      sServerIPAddress = "127.000.000.001";
    }


    private void CLocalNetwork_ExceptionOccurred(ushort usPortNumber, string sIP, ExceptionType enException, string sMessage)
    {
    }

    private void CLocalNetwork_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
    {
    }

    private void CLocalNetwork_ChannelStateChanged(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
    {
    }



    /// <summary>
    /// There is one slot for every ushort value, 65536 entries, so a port number indexes each
    /// per-port array directly.
    /// </summary>
    private Socket[] cSocket = new Socket[(ushort.MaxValue+1)];
    private int[] nDelay = new int[(ushort.MaxValue+1)];
    private CommunicationCurrentState[] enCurrentState = new CommunicationCurrentState[(ushort.MaxValue+1)];
    private int[] nConnectionTimeout = new int[(ushort.MaxValue+1)];
    private bool[] bBusyState = new bool[(ushort.MaxValue+1)];
    private bool bAutomaticIPAddressDetection;
    private string sServerIPAddress;


    /// <summary>
    /// Set message delay (in millisecond)
    /// </summary>
    public void SetPortDelay(
      ushort usPortNumber,
      string sIP,
      int nDelayValue
      )
    {
      nDelay[usPortNumber] = nDelayValue;
    }


    /// <summary>
    /// Get current communication state
    /// </summary>
    /// <returns>Disconnected / Connecting / Connected / Timeout / Disconnecting / Failed / Busy / Unspecified</returns>
    public CommunicationCurrentState GetPortState(
      ushort usPortNumber,
      string sIP
      )
    {
      return enCurrentState[usPortNumber];
    }


    /// <summary>
    /// Get current communication state
    /// </summary>
    /// <returns>Disconnected / Connecting / Connected / Timeout / Disconnecting / Failed / Busy / Unspecified</returns>
    public CommunicationCurrentState[] GetAllPortState()
    {
      // Returns the live array, indexed by port number. The caller sees later updates, and any
      // writes it makes change the stored states.
      return enCurrentState;
    }

    /// <summary>
    /// Set waiting for connecting timeout (in unit msec)
    /// </summary>
    public void SetConnectionTimeout(
      ushort usPortNumber,
      string sIP,
      int nConnectionTimeoutValue
      )
    {
      nConnectionTimeout[usPortNumber] = nConnectionTimeoutValue;
    }

    /// <summary>
    /// Set server property (IP addresses...etc)
    /// </summary>
    public void SetServerProperty(
      bool bAutomaticIPAddressDetectionValue,
      string sServerIPAddressValue
      )
    {
      bAutomaticIPAddressDetection = bAutomaticIPAddressDetectionValue;
      sServerIPAddress = sServerIPAddressValue;
    }


    /// <summary>
    /// Count of socket connection
    /// </summary>
    public int ConnectionCount
    {
      get
      {
        int nCount = 0;

        // Counts occupied socket slots from port 1 upward.
        for ( int nInx=1; nInx<=ushort.MaxValue; nInx++ )
        {
          if ( cSocket[nInx] != null )
          {
            nCount++;
          }
        }

        return nCount;
      }
    }


    /// <summary>
    /// Local network data received event (delegate instance for event LocalNetworkDataReceivedEventDelegate)
    /// </summary>
    public event LocalNetworkDataReceivedEventDelegate DataReceivedEvent;
    
    /// <summary>
    /// Local network channel state changed event (delegate instance for event LocalNetworkChannelStateChangedEventDelegate)
    /// </summary>
    public event LocalNetworkChannelStateChangedEventDelegate ChannelStateChanged;

    /// <summary>
    /// Local network exception event (delegate instance for event LocalNetworkExceptionEventDelegate)
    /// </summary>
    public event LocalNetworkExceptionEventDelegate ExceptionOccurred;



    /// <summary>
    /// Waits while an earlier send on the same port is still busy, then sends on the calling
    /// thread.
    /// </summary>
    public void SendData(ushort usPortNumber, string sIP, byte[] byData)
    {
      try
      {
        // The job gets the socket and state held for this port at this moment and does not see
        // later changes to the slots. Its own state changes come back only through
        // CurrentStateChangedEvent.
        LocalNetworkJobClass cLocalNetworkJob = new LocalNetworkJobClass(
          cSocket[usPortNumber],
          enCurrentState[usPortNumber]
          );

        // Thread parameter
        cLocalNetworkJob.usPortNumber = usPortNumber;
        cLocalNetworkJob.sIP = sIP;
        cLocalNetworkJob.byData = byData;
        // The delay is read per send, so a SetPortDelay change takes effect on the next SendData.
        cLocalNetworkJob.nDelayBetweenBytes = nDelay[usPortNumber];

        // Subscribe 'Child event' (CurrentStateChangedEvent)
        cLocalNetworkJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate(CurrentStateChangedEvent);
        // Subscribe 'Child event' (CloseExistConnectionEvent)
        cLocalNetworkJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
        // Subscribe 'Child event' (AcceptNewConnectionEvent)
        cLocalNetworkJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);
        // Subscribe 'Child event' (BusyStateChangedEvent)
        cLocalNetworkJob.BusyStateChangedEvent += new LocalNetworkBusyStateChangedDelegate(BusyStateChangedEvent);

        // Pumps window messages, sleeping 1 ms between checks, until the previous send on this port
        // has cleared its busy flag. The body runs at least once even when the port is idle. The
        // flag is raised only after the wait, and the job's Send clears it in its finally block
        // (after a socket error, already before it disconnects).
        do
        {
          // Free window messages stack space ( prevent from dead-lock )
          Application.DoEvents();

          // Yield the processor while an earlier send still holds the port
          if ( bBusyState[usPortNumber] == true )
          {
            Thread.Sleep(1);
          }
        }
        while ( bBusyState[usPortNumber] == true );

        // Set busy state to true
        bBusyState[usPortNumber] = true;

        // Start thread job
        cLocalNetworkJob.Send();
      }
      catch ( Exception ex )
      {
        // Event of notifying thread exception message
        ExceptionOccurred(
          usPortNumber,
          sIP,
          ExceptionType.StartingSendThreadFailed,
          ex.ToString()
          );

        // Free window messages stack space ( prevent from dead-lock )
        Application.DoEvents();
      }
    }


    /// <summary>
    /// In client mode sIP is the remote address and the port is the remote port. In server mode the
    /// port is the local listening port. Blocks until the link is up, fails, or the connection
    /// timeout passes.
    /// </summary>
    public void Connect(ushort usPortNumber, string sIP, bool bConnectAsClient)
    {
      try
      {
        LocalNetworkJobClass cLocalNetworkJob = new LocalNetworkJobClass(
          cSocket[usPortNumber],
          enCurrentState[usPortNumber]
          );

        // Thread parameter
        cLocalNetworkJob.usPortNumber = usPortNumber;
        cLocalNetworkJob.sIP = sIP;
        cLocalNetworkJob.bConnectAsClient = bConnectAsClient;
        // The same per-port timeout bounds both the connect wait and, in Disconnect, the
        // disconnect wait.
        cLocalNetworkJob.nWaitForLANConnecting = nConnectionTimeout[usPortNumber];
        cLocalNetworkJob.bAutomaticIPAddressDetection = bAutomaticIPAddressDetection;
        cLocalNetworkJob.sServerIPAddress = sServerIPAddress;

        // Subscribe 'Child event' (CurrentStateChangedEvent)
        cLocalNetworkJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate(CurrentStateChangedEvent);
        // Subscribe 'Child event' (CloseExistConnectionEvent)
        cLocalNetworkJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
        // Subscribe 'Child event' (AcceptNewConnectionEvent)
        cLocalNetworkJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);

        // Start thread job
        cLocalNetworkJob.Connect();
      }
      catch ( Exception ex )
      {
        // Event of notifying thread exception message
        ExceptionOccurred(
          usPortNumber,
          sIP,
          ExceptionType.StartingConnectThreadFailed,
          ex.ToString()
          );

        // Free window messages stack space ( prevent from dead-lock )
        Application.DoEvents();
      }
    }


    public void Disconnect(ushort usPortNumber, string sIP, bool bConnectAsClient)
    {
      try
      {
        LocalNetworkJobClass cLocalNetworkJob = new LocalNetworkJobClass(
          cSocket[usPortNumber],
          enCurrentState[usPortNumber]
          );

        // Thread parameter
        cLocalNetworkJob.usPortNumber = usPortNumber;
        cLocalNetworkJob.sIP = sIP;
        cLocalNetworkJob.bConnectAsClient = bConnectAsClient;
        cLocalNetworkJob.nWaitForLANConnecting = nConnectionTimeout[usPortNumber];

        // Subscribe 'Child event' (CurrentStateChangedEvent)
        cLocalNetworkJob.CurrentStateChangedEvent += new LocalNetworkChannelStateChangedEventDelegate(CurrentStateChangedEvent);
        // Subscribe 'Child event' (CloseExistConnectionEvent)
        cLocalNetworkJob.CloseExistConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(CloseExistConnectionEvent);
        // Subscribe 'Child event' (AcceptNewConnectionEvent)
        cLocalNetworkJob.AcceptNewConnectionEvent += new LocalNetworkAcceptNewConnectionEventDelegate(AcceptNewConnectionEvent);

        // Start thread job
        cLocalNetworkJob.Disconnect();
      }
      catch ( Exception ex )
      {
        // Event of notifying thread exception message
        ExceptionOccurred(
          usPortNumber,
          sIP,
          ExceptionType.StartingDisconnectThreadFailed,
          ex.ToString()
          );

        // Free window messages stack space ( prevent from dead-lock )
        Application.DoEvents();
      }
    }


    /// <summary>
    /// Closes the socket and empties the port's slot, which lowers ConnectionCount. It is also
    /// reached from asynchronous completion callbacks, so it does not always run on the UI thread.
    /// </summary>
    private void CloseExistConnectionEvent(ushort usPortNumber, Socket cSocketValue)
    {
      cSocketValue.Close();

      cSocket[usPortNumber] = null;

      // Free window messages stack space ( prevent from dead-lock )
      Application.DoEvents();
    }


    /// <summary>
    /// Starts the receive loop and then stores the socket, replacing whatever the slot held before.
    /// </summary>
    private void AcceptNewConnectionEvent(ushort usPortNumber, Socket cSocketValue)
    {
      StateObject cStateObject = new StateObject();
      cStateObject.WorkSocket = cSocketValue;
      // The link's own port and IP, read once here: on Mono RemoteEndPoint asks the system each time
      // and throws once the link is shut down or reset
      cStateObject.usPortNumber = usPortNumber;
      cStateObject.sIP = ((IPEndPoint)cSocketValue.RemoteEndPoint).Address.ToString().Trim();

      cSocketValue.BeginReceive(cStateObject.byBuffer, 0, StateObject.BufferSize, SocketFlags.None,
                                new AsyncCallback(ReadCallback), cStateObject);

      // Backup socket
      cSocket[usPortNumber] = cSocketValue;

      // Free window messages stack space ( prevent from dead-lock )
      Application.DoEvents();
    }


    private void CurrentStateChangedEvent(ushort usPortNumber, string sIP, CommunicationCurrentState enNewState)
    {
      // The stored state is updated before the host is notified, so a host handler that calls
      // GetPortState sees the new value.
      enCurrentState[usPortNumber] = enNewState;

      // Event of notifying connection status
      ChannelStateChanged(usPortNumber, sIP, enNewState);

      // Free window messages stack space ( prevent from dead-lock )
      Application.DoEvents();
    }


    private void BusyStateChangedEvent(ushort usPortNumber, string sIP, bool bBusy)
    {
      // SendData raises the flag itself. This path only clears it, when the job's Send ends.
      bBusyState[usPortNumber] = bBusy;

      // Free window messages stack space ( prevent from dead-lock )
      Application.DoEvents();
    }



    /// <summary>
    /// Carries the parameters of one Send, Connect or Disconnect call. CLocalNetwork sets its
    /// fields before starting the call.
    /// </summary>
    private class LocalNetworkJobClass
    {
      private Socket cSocket;
      private CommunicationCurrentState enCurrentState;

      public ushort usPortNumber;
      public string sIP;
      public bool bConnectAsClient;
      public byte[] byData;
      public int nDelayBetweenBytes;
      public int nWaitForLANConnecting;
      public bool bAutomaticIPAddressDetection;
      public string sServerIPAddress;


      private bool bExiting;


      private enum LocalNetworkResponse : byte
      {
        Unspecified,
        Wait,
        Ack,
        Nack,
        Timeout,
        Canceled        
      }

      private EventWaitHandle _eventAck;
      private EventWaitHandle _eventNack;
      private WaitHandle[] _eventArray;


      public LocalNetworkJobClass(
        Socket cSocketValue,
        CommunicationCurrentState enCurrentStateValue
        )
      {
        // Parameter initialize
        cSocket = cSocketValue;
        enCurrentState = enCurrentStateValue;

        usPortNumber = 0;
        sIP = "";
        bConnectAsClient = false;
        byData = null;
        nDelayBetweenBytes = 0;
        nWaitForLANConnecting = 10000; // 10sec
        bAutomaticIPAddressDetection = true;
        sServerIPAddress = "127.000.000.001";

        // Exit working thread flag initialize
        bExiting = false;

        // Auto-reset events release a single wait per Set and then reset. A new job is built for
        // every call, so no signal carries over between operations.
        _eventAck = new AutoResetEvent(false);
        _eventNack = new AutoResetEvent(false);
        _eventArray = new WaitHandle[]
        {
          _eventAck,
          _eventNack
        };
      }


      public void Send()
      {
        // A new job starts with bExiting false, so this return is taken only if the same job
        // already ended a Connect or Disconnect by failure or timeout.
        if ( bExiting == true )
        {
          return;
        }

        try
        {
          if ( cSocket != null )
          {
            // A zero delay sends the whole buffer in one call. Any other value sends one byte per
            // call and sleeps after each byte, the last one included, on the calling thread. For
            // example, 5 bytes at 10 ms hold the caller for about 50 ms.
            if ( nDelayBetweenBytes == 0 )
            {
              //Send data
              cSocket.BeginSend(
                byData,
                0,
                byData.Length,
                SocketFlags.None,
                new AsyncCallback(SendCallback),
                cSocket
                );
            }
            else
            {
              for ( int nInx=byData.GetLowerBound(0); nInx<=byData.GetUpperBound(0); nInx++ )
              {
                // A buffer of its own for each byte, as an earlier send may still be pending
                byte[] byTemp = new byte[1];
                byTemp[0] = byData[nInx];

                //Send data
                cSocket.BeginSend(
                  byTemp,
                  0,
                  byTemp.Length,
                  SocketFlags.None,
                  new AsyncCallback(SendCallback),
                  cSocket
                  );

                // Intra-frame bit delay milliseconds
                Thread.Sleep(nDelayBetweenBytes);
              }
            }
          }
        }
        catch ( SocketException )
        {
          // The port is no longer busy, so a send started from the reports of the Disconnect
          // below does not wait for this one
          BusyStateChangedEvent(usPortNumber, sIP, false);

          //Close socket when error occurred
          try
          {
            // A socket error tears the link down through this job's Disconnect, using the socket
            // captured when the job was built.
            Disconnect();
          }
          catch ( ObjectDisposedException )
          {
            /* Ignore catched error */
          }
        }
        catch ( ObjectDisposedException )
        {
          /* Ignore catched error */
        }
        catch ( NullReferenceException )
        {
          /* Ignore catched error */
        }
        finally
        {
          // Always clears the port's busy flag, whether the send finished or failed. Without this
          // the wait loop in SendData would never end for this port.
          lock ( this )
          {
            // Event of notifying busy state changed
            BusyStateChangedEvent(usPortNumber, sIP, false);
          }
        }
      }


      private void SendCallback(IAsyncResult _IAsyncResult)
      {
        try
        {
          Socket cSocket = (Socket)_IAsyncResult.AsyncState;

          // Complete sending the data to the remote device.
          cSocket.EndSend(_IAsyncResult);
        }
        catch ( SocketException )
        {
          /* Ignore catched error: the receive loop reports the lost link */
        }
        catch ( ObjectDisposedException )
        {
          /* Ignore catched error */
        }
        catch ( NullReferenceException )
        {
          /* Ignore catched error */
        }
      }


      public void Connect()
      {
        Socket cSocketTemp = null;

        try
        {
          // If closing required
          if ( cSocket != null )
          {
            // Any socket already held for this port is shut down and closed before the new one is
            // created.
            if ( cSocket.Connected == true )
            {
              cSocket.Shutdown(SocketShutdown.Both);
            }

            cSocket.Close();
          }

          // Set current state as 'Connecting'
          enCurrentState = CommunicationCurrentState.Connecting;

          // Update current state
          CurrentStateChanged();

          // Create new socket instance
          cSocketTemp = new Socket(
            AddressFamily.InterNetwork,
            SocketType.Stream,
            ProtocolType.Tcp
            );

          if ( bConnectAsClient == true )
          {
            string[] sRemoteSplit = sIP.Split('.');
            if ( sRemoteSplit.Length == 4 )
            {
              // Normalize dotted IP address
              IPAddress cRemoteIP = IPAddress.Parse(
                byte.Parse(sRemoteSplit[0]).ToString().Trim() + "." +
                byte.Parse(sRemoteSplit[1]).ToString().Trim() + "." +
                byte.Parse(sRemoteSplit[2]).ToString().Trim() + "." +
                byte.Parse(sRemoteSplit[3]).ToString().Trim()
                );

              // Create network end-point
              IPEndPoint cRemote = new IPEndPoint(cRemoteIP, usPortNumber);

              // Nagle is turned off so single-byte sends from the delayed path go out without
              // being held back for coalescing.
              cSocketTemp.NoDelay = true; // Disable Nagle's algorithm
              cSocketTemp.ExclusiveAddressUse = false; // Allow reusing port number

              // Connect to the remote device
              cSocketTemp.BeginConnect(cRemote, new AsyncCallback(ConnectCallback), cSocketTemp);
            }
          }
          else
          {
            IPAddress cLocalIP = null;

            // Uses the first IPv4 address that the host name resolves to. If there is none, or the
            // manual address lacks four parts, cLocalIP stays null. The IPEndPoint constructor
            // then throws ArgumentNullException after Connecting has already been reported, and
            // CLocalNetwork.Connect raises it through ExceptionOccurred.
            if ( bAutomaticIPAddressDetection == true )
            {
              IPHostEntry cLocalHostInfo = Dns.GetHostEntry(Dns.GetHostName());
              for ( int nInx=0; nInx<cLocalHostInfo.AddressList.Length; nInx++)
              {
                if ( cLocalHostInfo.AddressList[nInx].AddressFamily == AddressFamily.InterNetwork )
                {
                  if ( cLocalIP == null )
                  {
                    cLocalIP = cLocalHostInfo.AddressList[nInx];
                  }
                }
              }
            }
            else
            {
              string[] sIPSplit = sServerIPAddress.Split('.');
              if ( sIPSplit.Length == 4 )
              {
                // Normalize dotted IP address
                cLocalIP = IPAddress.Parse(
                  byte.Parse(sIPSplit[0]).ToString().Trim() + "." +
                  byte.Parse(sIPSplit[1]).ToString().Trim() + "." +
                  byte.Parse(sIPSplit[2]).ToString().Trim() + "." +
                  byte.Parse(sIPSplit[3]).ToString().Trim()
                  );
              }
            }

            // Create network end-point
            IPEndPoint cLocal = new IPEndPoint(cLocalIP, usPortNumber);

            cSocketTemp.NoDelay = true; // Disable Nagle's algorithm
            cSocketTemp.ExclusiveAddressUse = false; // Allow reusing port number

            // Bind the socket to the local endpoint and listen for incoming connections.
            cSocketTemp.Bind(cLocal);
            // The backlog is 100, but AcceptCallback takes one connection and then closes the
            // listener, so each Connect call in server mode yields a single peer.
            cSocketTemp.Listen(100);
            cSocketTemp.BeginAccept(new AsyncCallback(AcceptCallback), cSocketTemp);
          }

          // Waiting for connect feedback event timeout
          switch ( WaitHandle.WaitAny(_eventArray, nWaitForLANConnecting, true) )
          {
            case 0: // _eventAck
              enCurrentState = CommunicationCurrentState.Connected;

              // Update current state
              CurrentStateChanged();

              break;
            case 1: // _eventNack
              enCurrentState = CommunicationCurrentState.Failed;
              
              // Update current state
              CurrentStateChanged();

              // Set so that a callback completing after this point returns early instead of
              // signalling events that no one waits for.
              bExiting = true;
              break;
            default       :
              enCurrentState = CommunicationCurrentState.Timeout;

              // Update current state
              CurrentStateChanged();

              bExiting = true;
              break;
          }

          // If exit by timeout or failed are detected
          if ( bExiting == true )
          {
            // Closing the new socket also completes a pending BeginAccept or BeginConnect. Its
            // callback sees bExiting and returns without signalling.
            if ( cSocketTemp.Connected == true )
            {
              cSocketTemp.Shutdown(SocketShutdown.Both);
            }

            cSocketTemp.Close();
          }
        }
        catch ( SocketException )
        {
          // The new socket, if one was made, is closed and Failed is reported. The port's slot is
          // left as it was.
          if ( cSocketTemp != null )
          {
            if ( cSocketTemp.Connected == true )
            {
              cSocketTemp.Shutdown(SocketShutdown.Both);
            }

            cSocketTemp.Close();
          }

          enCurrentState = CommunicationCurrentState.Failed;

          // Update current state
          CurrentStateChanged();
        }
      }


      private void AcceptCallback(IAsyncResult _IAsyncResult)
      {
        // Check whether exits or not
        if ( bExiting == true )
        {
          return;
        }

        try
        {
          // Get current socket state
          Socket cSocket = (Socket)_IAsyncResult.AsyncState;

          // Apply the changes (E.G. complete the connection)
          Socket cRemote = cSocket.EndAccept(_IAsyncResult);

          // The socket is stored and its receive loop started before Ack is set, so the slot is
          // already filled when Connect reports Connected.
          lock ( cRemote )
          {
            // Event of notifying active new connection
            AcceptNewConnectionEvent(usPortNumber, cRemote);
          }
          
          // Feedback ( ACK )
          _eventAck.Set();

          // Close listening socket
          cSocket.Close();
        }
        catch ( SocketException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( ObjectDisposedException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( NullReferenceException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
      }


      private void ConnectCallback(IAsyncResult _IAsyncResult)
      {
        // Check whether exits or not
        if ( bExiting == true )
        {
          return;
        }

        try
        {
          // Get current socket state
          Socket cSocket = (Socket)_IAsyncResult.AsyncState;

          // Apply the changes (e.g. complete the connection)
          cSocket.EndConnect(_IAsyncResult);

          lock ( cSocket )
          {
            // Event of notifying active new connection
            AcceptNewConnectionEvent(usPortNumber, cSocket);
          }

          // Feedback ( ACK )
          _eventAck.Set();
        }
        catch ( SocketException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( ObjectDisposedException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( NullReferenceException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
      }
      

      public void Disconnect()
      {
        // Check whether exits or not; a close already under way (the receive that our own
        // Shutdown ends calls back here) is not started twice
        if ( bExiting == true || enCurrentState == CommunicationCurrentState.Disconnecting )
        {
          return;
        }

        try
        {
          // With no socket held for this port, nothing is done and no state change is reported.
          if ( cSocket != null )
          {
            // Set current state as 'Disconnecting'
            enCurrentState = CommunicationCurrentState.Disconnecting;

            // Update current state
            CurrentStateChanged();

            // Send a close-notification to the remote end-point
            cSocket.Shutdown(SocketShutdown.Both);

            // Start an asynchronous operation to close the socket
            cSocket.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), cSocket);

            // Waiting for disconnect feedback event timeout
            switch ( WaitHandle.WaitAny(_eventArray, nWaitForLANConnecting, true) )
            {
              // On Ack, DisconnectCallback has already closed the socket and cleared the slot, so
              // only the state remains to be reported.
              case 0: // _eventAck
                enCurrentState = CommunicationCurrentState.Disconnected;

                // Update current state
                CurrentStateChanged();

                break;
              case 1: // _eventNack
                enCurrentState = CommunicationCurrentState.Failed;
                
                // Update current state
                CurrentStateChanged();

                bExiting = true;
                break;
              default       :
                enCurrentState = CommunicationCurrentState.Timeout;

                // Update current state
                CurrentStateChanged();

                bExiting = true;
                break;
            }

            // If exit by timeout or failed are detected
            if ( bExiting == true )
            {
              // On failure or timeout the socket is closed and the slot cleared here instead of in
              // DisconnectCallback.
              lock ( cSocket )
              {
                // Event of notifying active close socket connection
                CloseExistConnectionEvent(usPortNumber, cSocket);
              }
            }
          }
        }
        catch ( SocketException )
        {
          // A socket error during shutdown closes the socket and clears the slot but reports no
          // state change, so the port stays in Disconnecting.
          lock ( cSocket )
          {
            // Event of notifying active close socket connection
            CloseExistConnectionEvent(usPortNumber, cSocket);
          }
        }
        catch ( ObjectDisposedException )
        {
          /* Ignore catched error */
        }
        catch ( NullReferenceException )
        {
          /* Ignore catched error */
        }
      }

      
      private void DisconnectCallback(IAsyncResult _IAsyncResult)
      {
        try
        {
          // Get current socket state
          Socket cSocket = (Socket)_IAsyncResult.AsyncState;

          // Apply the changes (e.g. complete the disconnection)
          cSocket.EndDisconnect(_IAsyncResult);

          lock ( cSocket )
          {
            // Event of notifying active close socket connection
            CloseExistConnectionEvent(usPortNumber, cSocket);
          }

          // Feedback ( ACK )
          _eventAck.Set();
        }
        catch ( SocketException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( ObjectDisposedException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
        catch ( NullReferenceException )
        {
          // Error feedback ( NACK )
          _eventNack.Set();
        }
      }


      public event LocalNetworkChannelStateChangedEventDelegate CurrentStateChangedEvent;

      /// <summary>
      /// This event to notify channel state has been changed
      /// </summary>
      private void CurrentStateChanged()
      {
        // Serializes the state notifications raised by this job.
        lock ( this )
        {
          // Event of notifying connection state changed
          CurrentStateChangedEvent(usPortNumber, sIP, enCurrentState);
        }
      }

      
      public event LocalNetworkAcceptNewConnectionEventDelegate AcceptNewConnectionEvent;

      public event LocalNetworkAcceptNewConnectionEventDelegate CloseExistConnectionEvent;

      public event LocalNetworkBusyStateChangedDelegate BusyStateChangedEvent;
    }


    /// <summary>
    /// The state passed to BeginReceive: the socket plus a buffer reused across reads.
    /// </summary>
    private class StateObject
    {
      public Socket WorkSocket;
      public ushort usPortNumber;
      public string sIP;
      /// <summary>
      /// Each read takes at most 1024 bytes, so a 2500-byte message reaches DataReceivedEvent in at
      /// least three parts (1024, 1024, 452). TCP may split it further.
      /// </summary>
      public const int BufferSize = 1024;
      public byte[] byBuffer = new byte[BufferSize];
    }


    private delegate void LocalNetworkAcceptNewConnectionEventDelegate(ushort usPortNumber, Socket cSocket);

    public void ReadCallback(IAsyncResult _IAsyncResult)
    {
      StateObject cStateObject;

      try
      {
        cStateObject = (StateObject)_IAsyncResult.AsyncState;

        // The address and port are the ones stored when the link was made.
        string sIP = cStateObject.sIP;

        ushort usPortNumber = cStateObject.usPortNumber;

        bool bConnectAsClient = false;

        SocketError cSocketError = SocketError.AccessDenied;
        int nRead = cStateObject.WorkSocket.EndReceive(_IAsyncResult, out cSocketError);
        switch ( cSocketError )
        {
          case SocketError.Success:
            // A zero-byte read with Success (the peer closed) ends the receive loop and starts a
            // Disconnect, as a socket error does.
            if ( nRead > 0 )
            {
              // Param
              byte[] byData;

              // Allocate memory for local variable
              byData = new byte[(nRead)];

              // Copy data from global  variable to local variable
              Array.Copy(cStateObject.byBuffer, byData, nRead);

              // Event of notifying data received
              DataReceivedEvent(usPortNumber, sIP, byData);

              // The next receive reuses the same buffer, which is why the handler was given its
              // own copy of the nRead bytes. The loop continues only while the socket reports
              // Connected.
              if ( cStateObject.WorkSocket.Connected == true )
              {
                // Again
                cStateObject.WorkSocket.BeginReceive(cStateObject.byBuffer, 0, StateObject.BufferSize, SocketFlags.None,
                                                    new AsyncCallback(ReadCallback), cStateObject);
              }
            }
            else
            {
              Disconnect(usPortNumber, sIP, bConnectAsClient);
            }
            break;

          // Any socket error on receive starts a Disconnect for the link's port.
          default:
            Disconnect(usPortNumber, sIP, bConnectAsClient);
            break;
        }
      }
      catch ( ObjectDisposedException )
      {
        /* Ignore catched error */
      }
      catch ( NullReferenceException )
      {
        /* Ignore catched error */
      }
    }
  }
}
