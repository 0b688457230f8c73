/*
 * Opens, uses and closes outgoing TCP links keyed by a port number, keeping one CLanProperty
 * record per port in lanProperty. Each public call (Connect, SendData, Disconnect) looks up the
 * record, copies its socket, state and ports into a new LocalNetworkJobClass, and runs one job
 * method on its own thread. Connect and Disconnect block that thread on ack, nack or the record's
 * exit event for up to 5000 ms by default. They then report the outcome through events that the
 * private handlers here turn into record updates and ChannelStateChanged. Once a connect
 * completes, the socket is stored in the record and ReadCallback keeps reading from it, raising
 * DataReceivedEvent for each non-empty read until the peer closes or a failure removes the record.
 * Both public events are raised on job or socket-callback threads, not on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using PADeviceServiceCommon;


namespace VelbeTix
{
    public class CRequestConnection
    {
        /// <summary>
        /// Per-port record that outlives the short-lived jobs. The private handlers below find it
        /// by usClientPortNumber, taking the first match, and update or remove it as job events
        /// arrive.
        /// </summary>
        private class CLanProperty
        {
            /// <summary>
            /// Starts at 0 and takes the local port of the connected socket once Connect reports a
            /// state, because ConnectCallback reads it before the state is raised.
            /// </summary>
            public ushort usServerPortNumber;
            /// <summary>
            /// Lookup key for every handler. It is also the remote port that Connect dials.
            /// </summary>
            public ushort usClientPortNumber;
            /// <summary>
            /// The sIP given to Connect, used only when reporting. The socket itself dials the
            /// first IPv4 address of this host, so ReadCallback may report a different address.
            /// </summary>
            public string sClientIP;
            /// <summary>
            /// Holds the last state reported through CurrentStateChangedEvent. A new job copies it
            /// to decide whether Connect or Disconnect is already under way.
            /// </summary>
            public SoltaBex.CommunicationCurrentState enCurrentState;

            /// <summary>
            /// Created once when Connect adds the record, and shared by every later job for this
            /// port. Its ExitThreadEvent is the third handle each job waits on.
            /// </summary>
            public SyncEvents syncEvents;
            /// <summary>
            /// Stays null until ConnectingCompletedEvent stores the connected socket. Removal paths
            /// close it and set it back to null.
            /// </summary>
            public Socket cSocket;

            public CLanProperty()
            {
                this.usServerPortNumber = 0;
                this.usClientPortNumber = 0;
                this.sClientIP = "";
                this.enCurrentState = SoltaBex.CommunicationCurrentState.Unspecified;
                this.syncEvents = null;
                this.cSocket = null;
            }
        }
        /// <summary>
        /// Records are added only by Connect and removed by the error and disconnect handlers.
        /// Every lookup is a linear scan over this list.
        /// </summary>
        private volatile CARRAYLIST lanProperty;



        /// <summary>
        /// One-shot worker built for a single Send, Connect or Disconnect call. It never writes the
        /// record itself; it raises its four events, and CRequestConnection's handlers apply the
        /// results to the record.
        /// </summary>
        private class LocalNetworkJobClass
        {
            private volatile SyncEvents _syncEvents;

            /// <summary>
            /// Snapshot of the record's socket taken when the job is built. Connect runs only when
            /// it is null; Send and Disconnect need it set.
            /// </summary>
            private volatile Socket skLan;
            private volatile SoltaBex.CommunicationCurrentState enCurrentState;

            /// <summary>
            /// Refreshed by ConnectCallback and SendCallback. Each event passes it back, so
            /// CurrentStateChangedEvent can copy it into the record.
            /// </summary>
            public volatile ushort usServerPortNumber;
            public volatile ushort usClientPortNumber;
            public volatile string sClientIP;
            /// <summary>
            /// Set only by SendData. Send passes all of its bytes, and its Count, to BeginSend.
            /// </summary>
            public volatile CARRAYLIST byData;

            /// <summary>
            /// Milliseconds that Connect waits on the handles before reporting Timeout. Disconnect
            /// uses the next field the same way.
            /// </summary>
            public volatile int nWaitForLANConnecting;
            public volatile int nWaitForLANDisconnecting;

            /// <summary>
            /// Auto-reset events private to this job. A callback sets one of them, and that
            /// releases the single WaitAny in Connect or Disconnect.
            /// </summary>
            private volatile EventWaitHandle _eventAck;
            private volatile EventWaitHandle _eventNack;
            /// <summary>
            /// Slot order is what WaitAny's index relies on: 0 is ack, 1 is nack, 2 is the record's
            /// exit event.
            /// </summary>
            private volatile WaitHandle[] _eventArray;
            private enum LocalNetworkResponse
            {
                Unspecified = 0,
                Wait,
                Ack,
                Nack,
                Timeout,
                Canceled
            };

            public event NetworkConnectionChannelStateChangedExtendedEventDelegate CurrentStateChangedEvent;
            public event NetworkConnectionStatusEventDelegate ConnectingCompletedEvent;
            public event NetworkConnectionStatusEventDelegate DisconnectingCompletedEvent;
            public event NetworkConnectionErrorEventDelegate ErrorConditionEvent;

            public LocalNetworkJobClass(SyncEvents syncEventsValue, Socket skLanValue, SoltaBex.CommunicationCurrentState enCurrentStateValue)
            {
                this._syncEvents = syncEventsValue;

                this.skLan = skLanValue;
                this.enCurrentState = enCurrentStateValue;

                this.usServerPortNumber = 0;
                this.usClientPortNumber = 0;
                this.sClientIP = "";
                this.byData = null;

                this.nWaitForLANConnecting = 5000;
                this.nWaitForLANDisconnecting = 5000;

                this._eventAck = new AutoResetEvent(false);
                this._eventNack = new AutoResetEvent(false);
                this._eventArray = new WaitHandle[3];
                this._eventArray[0] = this._eventAck;
                this._eventArray[1] = this._eventNack;

                // Clears a signal left over from an earlier job. Otherwise WaitAny could return
                // index 2 at once and treat the new job as canceled.
                syncEventsValue.ExitThreadEvent.Reset();
                this._eventArray[2] = syncEventsValue.ExitThreadEvent;
            }
            #region "Functions"
            /// <summary>
            /// Starts the send without waiting for it to finish. A missing socket, a throwing call
            /// or a failed completion in SendCallback all end in ErrorOccured, which drops the
            /// record and reports Disconnected.
            /// </summary>
            public void Send()
            {
                try
                {
                    if (this.skLan != null)
                    {
                        this.skLan.BeginSend(this.byData.ReadAllToByte(), 0, this.byData.Count, SocketFlags.None, new AsyncCallback(SendCallback), this.skLan);
                    }
                    else
                    {
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            /// <summary>
            /// Runs only if the record has no socket and is not already Connecting. A port whose
            /// record is in Connecting state gets no events at all. A port that already holds a
            /// socket goes to ErrorOccured, which closes that socket and removes the record.
            /// </summary>
            public void Connect()
            {
                try
                {
                    if (this.skLan == null)
                    {
                        if (this.enCurrentState != SoltaBex.CommunicationCurrentState.Connecting)
                        {
                            this.enCurrentState = SoltaBex.CommunicationCurrentState.Connecting;
                            // Raised before the socket is created, so listeners see Connecting
                            // even when address lookup or BeginConnect then throws.
                            CurrentStateChanged();

                            this.skLan = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                            if (this.skLan.Connected == false)
                            {
                                // The remote address is the first IPv4 entry of this host's own
                                // name. If there is none, ipAddress stays null, the IPEndPoint
                                // constructor throws ArgumentNullException, and the catch reports
                                // an error.
                                IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
                                IPAddress ipAddress = null;
                                for (int i = 0; i < ipHost.AddressList.Length; i++)
                                {
                                    if (ipHost.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        if (ipAddress == null)
                                            ipAddress = ipHost.AddressList[i];
                                    }
                                }
                                IPEndPoint ipLocalEndPoint = new IPEndPoint(ipAddress, usClientPortNumber);
                                // The socket goes in as the async state. ConnectCallback therefore
                                // works on this exact socket and hands it to
                                // ConnectingCompletedEvent.
                                this.skLan.BeginConnect(ipLocalEndPoint, new AsyncCallback(ConnectCallback), this.skLan);

                                LocalNetworkResponse enResponse = LocalNetworkResponse.Ack;
                                Application.DoEvents();

                                // Blocks this worker thread until a callback signals or the limit
                                // passes. For example, with the default 5000 ms and no callback,
                                // WaitAny returns WaitHandle.WaitTimeout, which falls to the
                                // default branch.
                                switch (WaitHandle.WaitAny(this._eventArray, this.nWaitForLANConnecting, true))
                                {
                                    case 0:
                                        enResponse = LocalNetworkResponse.Ack;
                                        break;

                                    case 1:
                                        enResponse = LocalNetworkResponse.Nack;
                                        break;

                                    case 2:
                                        enResponse = LocalNetworkResponse.Canceled;
                                        break;

                                    default:
                                        enResponse = LocalNetworkResponse.Timeout;
                                        break;
                                }
                                // The final state is raised as a state change.
                                // CurrentStateChangedEvent stores it in the record, along with the
                                // local port that ConnectCallback already set, and forwards it to
                                // ChannelStateChanged.
                                if (enResponse == LocalNetworkResponse.Ack)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Connected;
                                    CurrentStateChanged();
                                }
                                else if (enResponse == LocalNetworkResponse.Nack)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Failed;
                                    CurrentStateChanged();
                                }
                                else if (enResponse == LocalNetworkResponse.Timeout)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Timeout;
                                    CurrentStateChanged();
                                }
                                else
                                {
                                    // Reached when the exit event was set. ErrorConditionEvent
                                    // then closes any stored socket, removes the record and
                                    // reports Disconnected.
                                    ErrorOccured();
                                }
                            }
                            else
                            {
                                ErrorOccured();
                            }
                        }
                    }
                    else
                    {
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            /// <summary>
            /// Runs only on a job whose copied socket is set and whose state is not already
            /// Disconnecting. If the socket exists but is no longer connected, the job reports
            /// Disconnecting and then goes to ErrorOccured.
            /// </summary>
            public void Disconnect()
            {
                try
                {
                    if (this.skLan != null)
                    {
                        if (this.enCurrentState != SoltaBex.CommunicationCurrentState.Disconnecting)
                        {
                            this.enCurrentState = SoltaBex.CommunicationCurrentState.Disconnecting;
                            CurrentStateChanged();

                            if (skLan.Connected)
                            {
                                // Shutdown stops both directions before the asynchronous
                                // disconnect. The pending read in ReadCallback then ends with zero
                                // bytes or an exception.
                                skLan.Shutdown(SocketShutdown.Both);
                                this.skLan.BeginDisconnect(true, new AsyncCallback(DisconnectCallback), this.skLan);

                                LocalNetworkResponse enResponse = LocalNetworkResponse.Ack;
                                Application.DoEvents();

                                switch (WaitHandle.WaitAny(this._eventArray, this.nWaitForLANDisconnecting, true))
                                {
                                    case 0:
                                        enResponse = LocalNetworkResponse.Ack;
                                        break;

                                    case 1:
                                        enResponse = LocalNetworkResponse.Nack;
                                        break;

                                    case 2:
                                        enResponse = LocalNetworkResponse.Canceled;
                                        break;

                                    default:
                                        enResponse = LocalNetworkResponse.Timeout;
                                        break;
                                }
                                // On ack, DisconnectCallback has already removed the record. The
                                // Disconnected state therefore finds no record, and
                                // CurrentStateChangedEvent reports Disconnected from its no-match
                                // branch.
                                if (enResponse == LocalNetworkResponse.Ack)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Disconnected;
                                    CurrentStateChanged();
                                }
                                else if (enResponse == LocalNetworkResponse.Nack)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Failed;
                                    CurrentStateChanged();
                                }
                                else if (enResponse == LocalNetworkResponse.Timeout)
                                {
                                    this.enCurrentState = SoltaBex.CommunicationCurrentState.Timeout;
                                    CurrentStateChanged();
                                }
                                else
                                {
                                    ErrorOccured();
                                }
                            }
                            else
                            {
                                ErrorOccured();
                            }
                        }
                    }
                    else
                    {
                        ErrorOccured();
                    }
                }
                catch
                {
                    ErrorOccured();
                }
            }
            #endregion
            #region "Events"
            /// <summary>
            /// Passes the job's own copies of the ports, IP and state. These values are what the
            /// handlers use to find and update the record.
            /// </summary>
            private void CurrentStateChanged()
            {
                if (this.CurrentStateChangedEvent != null)
                {
                    this.CurrentStateChangedEvent(this.usServerPortNumber, this.usClientPortNumber, this.sClientIP, this.enCurrentState);
                }
            }
            private void ConnectingCompleted(Socket skLanValue)
            {
                if (this.ConnectingCompletedEvent != null)
                {
                    this.ConnectingCompletedEvent(this.usServerPortNumber, this.usClientPortNumber, this.sClientIP, this.enCurrentState, skLanValue);
                }
            }
            private void DisconnectingCompleted(Socket skLanValue)
            {
                if (this.DisconnectingCompletedEvent != null)
                {
                    this.DisconnectingCompletedEvent(this.usServerPortNumber, this.usClientPortNumber, this.sClientIP, this.enCurrentState, skLanValue);
                }
            }
            /// <summary>
            /// Carries only ports and IP, no state. The handler always treats an error as the end
            /// of the link.
            /// </summary>
            private void ErrorOccured()
            {
                if (this.ErrorConditionEvent != null)
                {
                    this.ErrorConditionEvent(this.usServerPortNumber, this.usClientPortNumber, this.sClientIP);
                }
            }
            #endregion
            #region "Callbacks"
            /// <summary>
            /// Runs on a socket callback thread. On success it records the local port, lets the
            /// record take the socket, and only then releases Connect with ack.
            /// </summary>
            private void ConnectCallback(IAsyncResult _IAsyncResult) // Called when an asynchronous connect is done
            {
                Socket skLocalHandler = null;

                try
                {
                    skLocalHandler = (Socket)_IAsyncResult.AsyncState;
                    skLocalHandler.EndConnect(_IAsyncResult);
                    // The local port of the connected socket, which Connect's next state change
                    // carries into the record as usServerPortNumber.
                    this.usServerPortNumber = (ushort)((IPEndPoint)skLocalHandler.LocalEndPoint).Port;

                    // Must come before the ack. If the order were swapped, Connect could report
                    // Connected while the record has no socket yet, and SendData or Disconnect
                    // would then see a null socket.
                    ConnectingCompleted(skLocalHandler);
                    this._eventAck.Set();
                }
                catch (SocketException)
                {
                    // A failed connect removes the port's record here, so when Connect then
                    // reports Failed no record matches and listeners are told Disconnected
                    // instead. The record holds no socket yet, so this one is closed here.
                    DisconnectingCompleted(skLocalHandler);
                    skLocalHandler.Close();
                    this._eventNack.Set();
                }
            }
            /// <summary>
            /// EndSend finishes the send; its byte count is not checked. Exceptions here, such as a
            /// socket closed meanwhile, become ErrorOccured.
            /// </summary>
            private void SendCallback(IAsyncResult _IAsyncResult) // Called when an asynchronous send is done
            {
                try
                {
                    Socket skLocalHandler = (Socket)_IAsyncResult.AsyncState;
                    this.usServerPortNumber = (ushort)((IPEndPoint)skLocalHandler.LocalEndPoint).Port;
                   
                    skLocalHandler.EndSend(_IAsyncResult);
                }
                catch
                {
                    ErrorOccured();
                }
            }
            /// <summary>
            /// Either outcome raises DisconnectingCompleted before the handle is set. The record
            /// and its socket are therefore gone before Disconnect reports the final state.
            /// </summary>
            private void DisconnectCallback(IAsyncResult _IAsyncResult) // Called when an asynchronous disconnect is done
            {
                Socket skLocalHandler = null;

                try
                {
                    skLocalHandler = (Socket)_IAsyncResult.AsyncState;

                    skLocalHandler.EndDisconnect(_IAsyncResult);
                    DisconnectingCompleted(skLocalHandler);
                    this._eventAck.Set();
                }
                catch (SocketException)
                {
                    // A failed disconnect still removes the record and closes its socket; the nack
                    // only changes the reported state to Failed.
                    DisconnectingCompleted(skLocalHandler);
                    this._eventNack.Set();
                }
            }
            #endregion
        }

        #region "Constructor"
        /// <summary>
        /// Starts with no records; the first Connect for a port adds its record.
        /// </summary>
        public CRequestConnection()
        {
            this.lanProperty = new CARRAYLIST();

            // The empty handlers keep both events non-null. ReadCallback and the state handlers
            // invoke them without a null check.
            DataReceivedEvent += new NetworkConnectionDataReceivedEventDelegate(CRequestConnection_DataReceivedEvent);
            ChannelStateChanged += new NetworkConnectionChannelStateChangedEventDelegate(CRequestConnection_ChannelStateChanged);
        }
        #endregion

        /// <summary>
        /// Returns right after the connect job's thread starts. The result arrives later through
        /// ChannelStateChanged.
        /// </summary>
        public void NetworkConnectionRequest(ushort usPortNumber, string sIP)
        {
            Connect(usPortNumber, sIP);
            Application.DoEvents();
        }
        private void CRequestConnection_DataReceivedEvent(ushort usPortNumber, string sIP, byte[] byData)
        {
        }
        private void CRequestConnection_ChannelStateChanged(ushort usPortNumber, string sIP, SoltaBex.CommunicationCurrentState enNewState)
        {
        }

        public event NetworkConnectionDataReceivedEventDelegate DataReceivedEvent;
        public event NetworkConnectionChannelStateChangedEventDelegate ChannelStateChanged;
        /// <summary>
        /// Sends only if a record for the port exists; otherwise the bytes are dropped without any
        /// event. The sIP argument is not used for the lookup.
        /// </summary>
        public void SendData(ushort usPortNumber, string sIP, byte[] byData)
        {
            try
            {
                bool bOK = false;
                CLanProperty clanProperty = new CLanProperty();
                for (int i = 0; i < this.lanProperty.Count; i++)
                {
                    CLanProperty clp = (CLanProperty)this.lanProperty[i];
                    if (clp.usClientPortNumber == usPortNumber)
                    {
                        clanProperty = clp;
                        bOK = true;
                        break;
                    }
                }

                if (bOK)
                {
                    LocalNetworkJobClass cLocalNetworkJobClass = new LocalNetworkJobClass(clanProperty.syncEvents, clanProperty.cSocket, clanProperty.enCurrentState);

                    cLocalNetworkJobClass.usServerPortNumber = clanProperty.usServerPortNumber;
                    cLocalNetworkJobClass.usClientPortNumber = clanProperty.usClientPortNumber;
                    cLocalNetworkJobClass.sClientIP = clanProperty.sClientIP;
                    // The bytes go in at call time, so the job does not depend on later changes to
                    // the caller's array variable.
                    cLocalNetworkJobClass.byData = new CARRAYLIST(byData);

                    cLocalNetworkJobClass.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                    cLocalNetworkJobClass.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                    cLocalNetworkJobClass.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                    cLocalNetworkJobClass.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);

                    // Each send gets its own thread and job. Two quick sends may therefore reach
                    // BeginSend in either order.
                    System.Threading.Thread cNetworkThread = new System.Threading.Thread(new System.Threading.ThreadStart(cLocalNetworkJobClass.Send));
                    cNetworkThread.Start();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reuses the port's record if there is one. Otherwise it adds a fresh record with this IP
        /// and new SyncEvents, so every later call for the port shares those events. Exceptions are
        /// swallowed, as in the other public calls.
        /// </summary>
        public void Connect(ushort usPortNumber, string sIP)
        {
            try
            {
                bool bOK = false;
                CLanProperty clanProperty = new CLanProperty();
                for (int i = 0; i < this.lanProperty.Count; i++)
                {
                    CLanProperty clp = (CLanProperty)this.lanProperty[i];
                    if (clp.usClientPortNumber == usPortNumber)
                    {
                        clanProperty = clp;
                        bOK = true;
                        break;
                    }
                }
                // Added before the job starts, so the job's first Connecting report finds the
                // record instead of being turned into Disconnected.
                if (bOK == false)
                {
                    clanProperty.usClientPortNumber = usPortNumber;
                    clanProperty.sClientIP = sIP;
                    clanProperty.syncEvents = new SyncEvents();

                    this.lanProperty.Add(clanProperty);
                }


                // The job gets the record's current socket and state. These decide in the job
                // whether the connect runs, is skipped, or fails.
                LocalNetworkJobClass cLocalNetworkJobClass = new LocalNetworkJobClass(clanProperty.syncEvents, clanProperty.cSocket, clanProperty.enCurrentState);

                cLocalNetworkJobClass.usServerPortNumber = clanProperty.usServerPortNumber;
                cLocalNetworkJobClass.usClientPortNumber = clanProperty.usClientPortNumber;
                cLocalNetworkJobClass.sClientIP = clanProperty.sClientIP;

                cLocalNetworkJobClass.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                cLocalNetworkJobClass.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                cLocalNetworkJobClass.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                cLocalNetworkJobClass.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);

                System.Threading.Thread cNetworkThread = new System.Threading.Thread(new System.Threading.ThreadStart(cLocalNetworkJobClass.Connect));
                cNetworkThread.Start();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Does nothing when no record exists for the port, so listeners get no event in that case.
        /// </summary>
        public void Disconnect(ushort usPortNumber, string sIP)
        {
            try
            {
                bool bOK = false;
                CLanProperty clanProperty = new CLanProperty();
                for (int i = 0; i < this.lanProperty.Count; i++)
                {
                    CLanProperty clp = (CLanProperty)this.lanProperty[i];
                    if (clp.usClientPortNumber == usPortNumber)
                    {
                        clanProperty = clp;
                        bOK = true;
                        break;
                    }
                }

                if (bOK)
                {
                    LocalNetworkJobClass cLocalNetworkJobClass = new LocalNetworkJobClass(clanProperty.syncEvents, clanProperty.cSocket, clanProperty.enCurrentState);

                    cLocalNetworkJobClass.usServerPortNumber = clanProperty.usServerPortNumber;
                    cLocalNetworkJobClass.usClientPortNumber = clanProperty.usClientPortNumber;
                    cLocalNetworkJobClass.sClientIP = clanProperty.sClientIP;

                    cLocalNetworkJobClass.CurrentStateChangedEvent += new NetworkConnectionChannelStateChangedExtendedEventDelegate(CurrentStateChangedEvent);
                    cLocalNetworkJobClass.ConnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(ConnectingCompletedEvent);
                    cLocalNetworkJobClass.DisconnectingCompletedEvent += new NetworkConnectionStatusEventDelegate(DisconnectingCompletedEvent);
                    cLocalNetworkJobClass.ErrorConditionEvent += new NetworkConnectionErrorEventDelegate(ErrorConditionEvent);

                    System.Threading.Thread cNetworkThread = new System.Threading.Thread(new System.Threading.ThreadStart(cLocalNetworkJobClass.Disconnect));
                    cNetworkThread.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Common end for any failure. It closes the stored socket and removes the record if found,
        /// then always reports Disconnected for the port, even when no record matched.
        /// </summary>
        private void ErrorConditionEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP)
        {
            bool bOK = false;
            CLanProperty clanProperty = new CLanProperty();
            for (int i = 0; i < this.lanProperty.Count; i++)
            {
                CLanProperty clp = (CLanProperty)this.lanProperty[i];
                if (clp.usClientPortNumber == usClientPortNumber)
                {
                    clanProperty = clp;
                    bOK = true;
                    break;
                }
            }

            if (bOK)
            {
                if (clanProperty.cSocket != null)
                {
                    clanProperty.cSocket.Close();
                    clanProperty.cSocket = null;
                }
                this.lanProperty.Remove(clanProperty);
            }

            this.ChannelStateChanged(usClientPortNumber, sClientIP, SoltaBex.CommunicationCurrentState.Disconnected);
        }

        /// <summary>
        /// Only cleans up, closing the stored socket and removing the record. The matching state
        /// report comes afterwards from the job's own CurrentStateChanged.
        /// </summary>
        private void DisconnectingCompletedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, SoltaBex.CommunicationCurrentState enNewState, Socket cSocket)
        {
            bool bOK = false;
            CLanProperty clanProperty = new CLanProperty();
            for (int i = 0; i < this.lanProperty.Count; i++)
            {
                CLanProperty clp = (CLanProperty)this.lanProperty[i];
                if (clp.usClientPortNumber == usClientPortNumber)
                {
                    clanProperty = clp;
                    bOK = true;
                    break;
                }
            }

            if (bOK)
            {
                if (clanProperty.cSocket != null)
                {
                    clanProperty.cSocket.Close();
                    clanProperty.cSocket = null;
                }
                this.lanProperty.Remove(clanProperty);
            }
        }

        /// <summary>
        /// Stores the connected socket and starts the receive loop. If the record was removed
        /// meanwhile, the socket is neither stored nor read from.
        /// </summary>
        private void ConnectingCompletedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, SoltaBex.CommunicationCurrentState enNewState, Socket cSocket)
        {
            bool bOK = false;
            CLanProperty clanProperty = new CLanProperty();
            for (int i = 0; i < this.lanProperty.Count; i++)
            {
                CLanProperty clp = (CLanProperty)this.lanProperty[i];
                if (clp.usClientPortNumber == usClientPortNumber)
                {
                    clanProperty = clp;
                    bOK = true;
                    break;
                }
            }

            if (bOK)
            {
                clanProperty.cSocket = cSocket;

                if (clanProperty.cSocket != null)
                {
                    StateObject cStateObject = new StateObject();
                    cStateObject.WorkSocket = clanProperty.cSocket;

                    // Reads at most StateObject.BufferSize bytes into the state object's buffer.
                    // ReadCallback reuses that same buffer for each later read.
                    clanProperty.cSocket.BeginReceive(cStateObject.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(ReadCallback), cStateObject);
                }
            }
        }

        /// <summary>
        /// Copies the job's local port and new state into the record, then forwards the state. A
        /// report for a port with no record is always sent on as Disconnected, whatever state the
        /// job reported.
        /// </summary>
        private void CurrentStateChangedEvent(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, SoltaBex.CommunicationCurrentState enNewState)
        {
            bool bOK = false;
            CLanProperty clanProperty = new CLanProperty();
            for (int i = 0; i < this.lanProperty.Count; i++)
            {
                CLanProperty clp = (CLanProperty)this.lanProperty[i];
                if (clp.usClientPortNumber == usClientPortNumber)
                {
                    clanProperty = clp;
                    bOK = true;
                    break;
                }
            }

            if (bOK)
            {
                clanProperty.usServerPortNumber = usServerPortNumber;
                clanProperty.enCurrentState = enNewState;

                this.ChannelStateChanged(usClientPortNumber, sClientIP, enNewState);
            }
            else
            {
                this.ChannelStateChanged(usClientPortNumber, sClientIP, SoltaBex.CommunicationCurrentState.Disconnected);
            }
        }

        /// <summary>
        /// Runs on a socket callback thread for each finished read. It keeps the loop going by
        /// starting the next read only after a non-empty one.
        /// </summary>
        public void ReadCallback(IAsyncResult _IAsyncResult) // Called when an asynchronous receive is done
        {
            ushort usServerPortNumber = 0;
            ushort usClientPortNumber = 0;
            string sClientIP = "";

            Socket cSocket = null;
            try
            {
                StateObject cStateObject = (StateObject)_IAsyncResult.AsyncState;
                cSocket = cStateObject.WorkSocket;

                // When the socket is no longer connected, nothing is raised and no new read is
                // started, which ends the loop without an event.
                if (cSocket.Connected)
                {
                    usServerPortNumber = (ushort)((IPEndPoint)cSocket.LocalEndPoint).Port;
                    // RemoteEndPoint.Port is the port Connect dialed, so it matches the record
                    // key. For example, a link opened to port 5000 is looked up here as 5000, and
                    // DataReceivedEvent reports it as ChannelStateChanged does.
                    usClientPortNumber = (ushort)((IPEndPoint)cSocket.RemoteEndPoint).Port;
                    sClientIP = ((IPEndPoint)cSocket.RemoteEndPoint).Address.ToString().Trim();

                    // Returns 0 when the peer has closed its side, and throws if the socket was
                    // closed here meanwhile.
                    int nBytesRead = cSocket.EndReceive(_IAsyncResult);

                    if (nBytesRead > 0)
                    {
                        // Copies only the bytes read into a new array. For example, 12 bytes in a
                        // larger buffer give a 12-byte array, and the shared buffer can then be
                        // refilled by the next read.
                        byte[] byBuffer = new byte[nBytesRead];
                        Array.Copy(cStateObject.byBuffer, byBuffer, nBytesRead);

                        this.DataReceivedEvent(usClientPortNumber, sClientIP, byBuffer);
                        cSocket.BeginReceive(cStateObject.byBuffer, 0, StateObject.BufferSize, SocketFlags.None, new AsyncCallback(this.ReadCallback), cStateObject);
                    }
                    else
                    {
                        // Zero bytes means the peer closed. This starts a normal Disconnect job
                        // for the port, which cleans up the record and reports Disconnected.
                        this.Disconnect(usClientPortNumber, sClientIP);
                    }
                }
            }
            catch
            {
                // If the exception came before the ports were read, port 0 is passed, so no record
                // matches and only a Disconnected report for port 0 goes out.
                ErrorConditionEvent(usServerPortNumber, usClientPortNumber, sClientIP);
            }
        }
    }
}
