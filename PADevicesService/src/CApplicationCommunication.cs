/*
 * Routes packets between three kinds of endpoints and answers the service's own list and greeting
 * commands. Physical devices are known by name; clients and virtual devices are known by IP and
 * port. Each endpoint sits in a table keyed by name or "ip:port" and in a second table keyed by
 * its assigned network ID. The three DataFrom...Received methods decode a packet, check its
 * transmitter against those tables, then use the receiver ID to pick a broadcast set or one
 * target. Every outgoing message goes to ResponseEvent subscribers as a
 * CApplicationCommunicationResponse whose flags name the transport. Start launches a background
 * loop that shares the device table and, after each wait of up to five seconds by default, raises
 * connect, release or forced-disconnect requests from each device's recorded state.
 */
using System;
using System.ServiceProcess;
using System.Timers;
using System.Security.Principal;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;

//----

using PADeviceServiceCommon;
using SoltaBex;
using PALAPDProtocol;

namespace PADevicesService
{
    /// <summary>
    /// All routing state lives in instance fields, so one instance is one routing domain. The call
    /// order that works with this code is: construct, call Start, register devices, then call
    /// AddingDeviceCompleted. Clients and virtual devices are registered as they connect, and
    /// received bytes go to the matching DataFrom...Received method. Start empties the device
    /// tables, so devices registered before it are lost.
    /// </summary>
    public class CApplicationCommunication
    {
        //----

        #region  "Variable and Definitions"

        //----

        public event DDeviceServiceMonitoring DeviceServiceMonitoringEvent;

        //----

        private bool bDeviceServiceMonitoringIsEnable;
        
        //----

        private CHASHTABLE htDeviceConnection;
        /// <summary>
        /// The two device tables are kept in step. htDeviceConnection maps the trimmed device name
        /// to its cDeviceProperty. This table maps the assigned ushort ID back to that same name
        /// string, which the routing code turns into CApplicationCommunicationResponse.sDeviceName
        /// when a packet is addressed to the ID.
        /// </summary>
        private CHASHTABLE htDeviceConnectionByID;

        //----

        private CHASHTABLE htClientConnection;
        /// <summary>
        /// Clients are keyed by the string "ip:port", with the IP trimmed and the port in decimal.
        /// The ID table maps each client's ID to a CIPPort, so a packet addressed to that ID can be
        /// handed to the client transport with an address and port.
        /// </summary>
        private CHASHTABLE htClientConnectionByID;

        //----

        private CHASHTABLE htVirtualDeviceConnection;
        /// <summary>
        /// Virtual devices use the same "ip:port" key and ID-to-CIPPort layout as clients, but in
        /// separate tables. An endpoint registered as both keeps two independent entries and two
        /// IDs, and neither lookup sees the other.
        /// </summary>
        private CHASHTABLE htVirtualDeviceConnectionByID;

        //----

        private CHASHTABLE htCameraConnection;

        //----

        private volatile bool bAddingDeviceCompleted;
        /// <summary>
        /// bAddingDeviceCompleted gates every automatic device-list and camera-refresh push.
        /// AddNewDevice clears it, and AddingDeviceCompleted sets it only after the full list has
        /// gone to all clients. bAddingCameraCompleted is cleared by AddNewCamera and set by
        /// AddingCameraCompleted in the same way. volatile makes every read see the most recent
        /// write from any thread.
        /// </summary>
        private volatile bool bAddingCameraCompleted;

        //----

        private CSyncEvents syncEvents;

        #endregion

        #region  "Packet Identifiers"

        //----

        private const ushort usFirstNetworkID = 1024;
        /// <summary>
        /// Transmitter IDs below 1024 are command codes that the service answers itself rather than
        /// routes. A transmitter of 65535 asks the service to replace it with the sender's own
        /// registered ID before routing. Endpoint IDs are allocated from 1024 upward.
        /// </summary>
        private const ushort usResolveTransmitterID = 65535;

        //----

        private const ushort usBroadcastToDevice = 65535;
        /// <summary>
        /// Receiver IDs 65535, 65534 and 65533 select a broadcast instead of a single target. 65535
        /// as a receiver has no link to 65535 as a transmitter, because the two constants are
        /// compared against different header fields.
        /// </summary>
        private const ushort usBroadcastToVirtualDevice = 65534;
        /// <summary>
        /// Receiver 65533 reaches clients only. The sending client is left out of that fan-out only
        /// when the packet itself came from a client.
        /// </summary>
        private const ushort usBroadcastToClient = 65533;

        //----

        private const ushort usApplicationID = 1023;
        /// <summary>
        /// Command codes 1023 down to 1020 ask for, in order, the sender's own ID (greeting), the
        /// client list, the device list and the camera list. Each reply goes only to the sender and
        /// reuses the request packet with new data.
        /// </summary>
        private const ushort usClientListRequestID = 1022;
        private const ushort usDeviceListRequestID = 1021;
        private const ushort usCameraListRequestID = 1020;

        //----

        private const ushort usClientIDsLostID = 511;
        /// <summary>
        /// Codes 511 down to 507 are transmitter IDs on notifications the service pushes unasked.
        /// In order they carry lost client IDs, lost device IDs, the client list, the device list,
        /// and a camera-list refresh with no payload.
        /// </summary>
        private const ushort usDeviceIDsLostID = 510;
        private const ushort usClientListID = 509;
        private const ushort usDeviceListID = 508;
        private const ushort usRefreshCameraListID = 507;

        #endregion

        #region  "Delegate Definitions"

        //----

        public delegate void DDeviceServiceMonitoring(string sMessage);

        //----

        #endregion

        #region  "Constructor And Destructor"

        //----

        public CApplicationCommunication()
        {
            //----

            DeviceServiceMonitoringEvent += new DDeviceServiceMonitoring(CApplicationCommunication_DeviceServiceMonitoringEvent);

            //----

            bDeviceServiceMonitoringIsEnable = false;

            //----
            
            UpdateServiceOptions();

            //----

            UpdateDataViewStructure();

            //----

            UpdateWorkingJobs();
        }

        //----

        private void CApplicationCommunication_DeviceServiceMonitoringEvent(string sMessage)
        {
        }

        //----

        public void Dispose()
        {
            //----

            bDeviceServiceMonitoringIsEnable = false;
        }

        #endregion

        #region  "Public Methods For DataBase External Operations"

        //----

        private void UpdateDataViewStructure()
        {
            //----

            htDeviceConnection = new CHASHTABLE();
            // Each add method writes the key table and its matching ID table together, and each
            // remove deletes from both, so an ID present in an ID table has a live entry behind
            // it. The free-ID search looks only at the ID tables plus the static list.
            htDeviceConnectionByID = new CHASHTABLE();

            //----

            htClientConnection = new CHASHTABLE();
            // Client tables are created empty here, and Start does not clear them; only the remove
            // methods shrink them.
            htClientConnectionByID = new CHASHTABLE();

            //----

            htVirtualDeviceConnection = new CHASHTABLE();
            htVirtualDeviceConnectionByID = new CHASHTABLE();

            //----

            htCameraConnection = new CHASHTABLE();
        }

        //----

        private ushort GetFreeIDNumber(CARRAYLIST StaticIDProperties)
        {
            //----

            ushort usID = 0;

            //----

            bool bInUse;

            //----

            lock (this)
            {
                //----

                for (ushort ii = usFirstNetworkID; ii <= 65500; ii++)
                {
                    //----

                    bInUse = false;

                    //----

                    object objKey = ii;

                    //----

                    object objValue = null;

                    //----

                    if (htDeviceConnectionByID.Value(objKey, ref objValue) == true)
                    {
                        //----

                        bInUse = true;
                    }

                    //----            

                    if (bInUse == false)
                    {
                        //----

                        if (htClientConnectionByID.Value(objKey, ref objValue) == true)
                        {
                            //----

                            bInUse = true;
                        }
                    }

                    //----

                    if (bInUse == false)
                    {
                        //----

                        if (htVirtualDeviceConnectionByID.Value(objKey, ref objValue) == true)
                        {
                            //----

                            bInUse = true;
                        }
                    }

                    //----

                    if (bInUse == false)
                    {
                        //----

                        for (int jj = 0; jj < StaticIDProperties.Count; jj++)
                        {
                            //----

                            CStaticIDProperties cStaticIDProperties = (CStaticIDProperties)StaticIDProperties[jj];

                            //----

                            if (cStaticIDProperties.usID == ii)
                            {
                                //----

                                bInUse = true;

                                //----

                                break;
                            }

                            //----

                            Application.DoEvents();
                        }
                    }

                    //----

                    if (bInUse == false)
                    {
                        //----

                        usID = ii;

                        //----

                        break;
                    }

                    //----

                    Application.DoEvents();
                }
            }

            //----

            return (usID);
        }

        //----

        private ushort GetFreeIDNumber(string sTag)
        {
            //----

            CARRAYLIST StaticIDProperties = new CARRAYLIST();

            //----

            CServiceCommon cServiceCommon = new CServiceCommon();

            //----

            object objRet = null;

            //----            

            if (cServiceCommon.CheckStaticIDPropertiesFileExist(Application.StartupPath, ref objRet) == true)
            {
                //----

                if (!cServiceCommon.ReadStaticIDPropertiesFile(Application.StartupPath, StaticIDProperties, ref objRet))
                {
                    //----

                    if (objRet.ToString().Trim().Length > 0)
                    {
                        //----

                        LogError(objRet.ToString());
                    }
                }
            }
            else
            {
                //----

                if (objRet.ToString().Trim().Length > 0)
                {
                    //----

                    LogError(objRet.ToString());
                }
            }

            //----

            ushort ReqUSID = 0;

            //----

            bool bExist = false;

            //----

            if (StaticIDProperties.Count > 0)
            {
                //----

                for (int ii = 0; ii < StaticIDProperties.Count; ii++)
                {
                    //----

                    CStaticIDProperties cStaticIDProperties = (CStaticIDProperties)StaticIDProperties[ii];

                    //----

                    if (cStaticIDProperties.sTag.Trim().ToLower().Equals(sTag.ToLower()))
                    {
                        //----

                        #region  "If Tag Already Exist "

                        foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                        {
                            // A static entry whose tag matches is used only if no registered
                            // device, client or virtual device already carries that tag. The
                            // device, client and virtual-device tables are scanned in that order,
                            // each stopping at its first hit.
                            cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                            // Both sides are lowercased, but only the stored tag is trimmed. A
                            // stored tag "Pump " therefore matches the request "pump", while a
                            // stored "pump" does not match a request " pump".
                            if (cDeviceProperty.sTag.Trim().ToLower().Equals(sTag.ToLower()))
                            {
                                bExist = true;

                                break;
                            }
                        }

                        // The client and virtual-device scans run only while no earlier table has
                        // matched, so the first table that holds the tag settles bExist.
                        if (bExist == false)
                        {
                            foreach (System.Collections.DictionaryEntry item in htClientConnection)
                            {
                                // Client and virtual-device entries compare the tag saved by their
                                // add methods, which store it exactly as passed.
                                cClientProperty cClientProperty = (cClientProperty)item.Value;

                                if (cClientProperty.sTag.Trim().ToLower().Equals(sTag.ToLower()))
                                {
                                    bExist = true;

                                    break;
                                }
                            }
                        }

                        if (bExist == false)
                        {
                            // A virtual device's stored name is also its tag, but it is the tag
                            // field that is compared here.
                            foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                            {
                                cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                if (cVirtualDeviceProperty.sTag.Trim().ToLower().Equals(sTag.ToLower()))
                                {
                                    bExist = true;

                                    break;
                                }
                            }
                        }

                        //----

                        if (bExist == true)
                        {
                            // Leaving the static-list loop here keeps ReqUSID at 0, which sends
                            // the request on to the free-ID search below. Later static entries
                            // with the same tag are not tried.
                            break;
                        }

                        //----

                        #endregion

                        //----

                        ReqUSID = cStaticIDProperties.usID;

                        //----

                        break;
                    }
                }
            }

            //----

            if (ReqUSID == 0)
            {
                // The free-ID search walks IDs 1024 to 65500 under lock(this). It returns the
                // first ID absent from the device, client and virtual-device ID tables and not
                // reserved by any static entry, or 0 if every ID in that range is taken. Example:
                // with devices on 1024 and 1025 and a static entry reserving 1026, an endpoint
                // with no matching static tag gets 1027.
                ReqUSID = GetFreeIDNumber(StaticIDProperties);
            }

            //----

            return (ReqUSID);
        }

        //----

        public void AddingDeviceCompleted()
        {
            // The full device list goes to every registered client before the flag is set. From
            // then on AddNewClient sends the list only to the newcomer, and virtual-device changes
            // rebroadcast it to all clients.
            SendDeviceList();

            // Application.DoEvents pumps pending Windows messages on the calling thread. The class
            // calls it between steps and inside loops throughout.
            Application.DoEvents();

            //----

            bAddingDeviceCompleted = true;
        }

        //----

        public void AddNewDevice(string sDeviceName,
                                 string sTag,
                                 int nRedetectAttempts,
                                 DeviceType enDeviceType,
                                 CommunicationProtocol enCommunicationProtocol)
        {
            //----

            object objKey = sDeviceName.Trim();

            //----

            if (htDeviceConnection.ContainsKey(objKey) == false)
            {
                //----

                ushort ReqUSID = GetFreeIDNumber(sTag);

                //----

                cDeviceProperty NewDeviceConnection = new cDeviceProperty();

                //----

                NewDeviceConnection.sDeviceName = sDeviceName.Trim();
                // The name is stored trimmed but the tag is stored as passed, which matters for
                // the tag comparison in GetFreeIDNumber.
                NewDeviceConnection.sTag = sTag;
                // Can be 0 when the free-ID search finds nothing in its range. It can also be any
                // value read from the static ID file.
                NewDeviceConnection.usID = ReqUSID;
                // nRedetectAttempts is kept only for the "Attempt n of m" text in monitoring
                // messages.
                NewDeviceConnection.nRedetectAttempts = nRedetectAttempts;
                // nAttemptCount changes afterwards only through UpdateAttemptCount.
                NewDeviceConnection.nAttemptCount = 0;
                // default(...) gives the enum member whose numeric value is 0. A fresh device
                // therefore starts with whatever state and primitive those enums declare at 0, and
                // the monitoring thread acts on these values on its next pass.
                NewDeviceConnection.enCurrentState = default(CommunicationCurrentState);
                NewDeviceConnection.enPrimitiveName = default(PrimitiveName);
                // The primitive type starts as Request; it is replaced only when
                // UpdateProtocolState sees DL_CONNECT or DL_DISCONNECT.
                NewDeviceConnection.enPrimitiveType = PrimitiveType.Request;
                // The failed-protocol counter starts at 0 and is raised by each DL_DISCONNECT in
                // UpdateProtocolState. The monitoring thread resets it when it raises a forced
                // disconnect, and on pause or resume.
                NewDeviceConnection.nProtocolFailedCounter = 0;

                //----


                NewDeviceConnection.enDeviceType = enDeviceType;
                // Type and protocol are sent to clients in device-list entries, the type as two
                // bytes and the protocol as one.
                NewDeviceConnection.enCommunicationProtocol = enCommunicationProtocol;

                //----

                htDeviceConnection.Add(objKey, NewDeviceConnection);
                // The ID table stores the name key itself, not the property object. A lookup by ID
                // therefore yields a device name, which the routing code passes on as the target.
                htDeviceConnectionByID.Add(ReqUSID, objKey);

                //----
                
                string sDataTime = ("Date: " + System.DateTime.Now.ToShortDateString() + ", Time: " + System.DateTime.Now.ToShortTimeString() + "\n");

                // Each monitoring message has a date and time line, an ID and name line, one
                // detail line, a rule of 50 dashes and a blank line.
                string sID = ("ID: " + NewDeviceConnection.usID.ToString().Trim() + ", Device Name: " + NewDeviceConnection.sDeviceName + "\n");

                string sCon = ("New device connection pendding ..." + "\n");

                string sMsg = (sDataTime + sID + sCon
                              + "".PadLeft(50, '-') + "\n\n");

                //----

                if (bDeviceServiceMonitoringIsEnable == true)
                {
                    // Raised only while StartServiceStatusMonitoring has switched monitoring on.
                    // The constructor's empty handler keeps the event non-null, so this call needs
                    // no null check.
                    DeviceServiceMonitoringEvent(sMsg);
                }

                Application.DoEvents();

                // A new device makes any list already sent out of date, so automatic list pushes
                // stop until AddingDeviceCompleted runs again. A duplicate name skips this whole
                // block and leaves the flag and the existing entry unchanged.
                bAddingDeviceCompleted = false;

                Application.DoEvents();
            }
        }

        //----

        public void UpdateAttemptCount(string sDeviceName, int nAttemptCount)
        {
            //----

            object objKey = sDeviceName.Trim();

            // The lookup uses the trimmed name, matching how AddNewDevice keyed the table. An
            // unknown name changes nothing and produces no message.
            object objValue = null;

            //----

            if (htDeviceConnection.Value(objKey, ref objValue) == true)
            {
                //----
                
                ((cDeviceProperty)objValue).nAttemptCount = nAttemptCount;

                //----

                string sDataTime = ("Date: " + System.DateTime.Now.ToShortDateString() + ", Time: " + System.DateTime.Now.ToShortTimeString() + "\n");

                string sID = ("ID: " + ((cDeviceProperty)objValue).usID.ToString().Trim() + ", Device Name: " + ((cDeviceProperty)objValue).sDeviceName + "\n");

                // The line reads "Attempt: 2 of 5" when a redetect limit is set, or just "Attempt:
                // 2" when nRedetectAttempts is 0.
                string sAtm = ("Attempt: " + ((cDeviceProperty)objValue).nAttemptCount.ToString().Trim());

                if (((cDeviceProperty)objValue).nRedetectAttempts != 0)
                {
                    // The newline is appended inside each branch, so both forms end the line
                    // before the separator.
                    sAtm += (" of " + ((cDeviceProperty)objValue).nRedetectAttempts.ToString().Trim() + "\n");
                }
                else
                {
                    sAtm += ("\n");
                }

                string sMsg = (sDataTime + sID + sAtm
                              + "".PadLeft(50, '-') + "\n\n");

                //----

                if (bDeviceServiceMonitoringIsEnable == true)
                {
                    // Sent only while monitoring is switched on, like every status message in this
                    // class; the stored count is updated either way.
                    DeviceServiceMonitoringEvent(sMsg);
                }

                //----

                Application.DoEvents();
            }
        }

        //----

        public void UpdateCommunicationChannelState(string sDeviceName, CommunicationCurrentState enCommunicationState)
        {
            //----

            object objKey = sDeviceName.Trim();

            // The stored state is what the outer switch in MonitorConnection reads on its next
            // pass. An unknown name is ignored.
            object objValue = null;

            //----

            if (htDeviceConnection.Value(objKey, ref objValue) == true)
            {
                //----
                
                ((cDeviceProperty)objValue).enCurrentState = enCommunicationState;

                //----

                string sDataTime = ("Date: " + System.DateTime.Now.ToShortDateString() + ", Time: " + System.DateTime.Now.ToShortTimeString() + "\n");

                string sID = ("ID: " + ((cDeviceProperty)objValue).usID.ToString().Trim() + ", Device Name: " + ((cDeviceProperty)objValue).sDeviceName + "\n");

                // The state is printed with the enum's ToString, which gives the member name.
                string sStt = ("Current State: " + ((cDeviceProperty)objValue).enCurrentState.ToString() + "\n");

                string sMsg = (sDataTime + sID +  sStt
                              + "".PadLeft(50, '-') + "\n\n");

                //----

                if (bDeviceServiceMonitoringIsEnable == true)
                {
                    DeviceServiceMonitoringEvent(sMsg);
                }

                //----

                Application.DoEvents();
            }
        }

        //----

        public void UpdateProtocolState(string sDeviceName, PrimitiveName enName, PrimitiveType enType)
        {
            //----
            
            if ((enName == PrimitiveName.DL_CONNECT) ||
                (enName == PrimitiveName.DL_DISCONNECT))
            {
                //----

                object objKey = sDeviceName.Trim();

                // Primitives other than DL_CONNECT and DL_DISCONNECT are ignored, so after its
                // first update the stored primitive holds one of those two. Each DL_DISCONNECT
                // adds one to nProtocolFailedCounter. The monitoring thread then force-disconnects
                // a device that is Connected, has a count above 0 and whose last primitive is not
                // DL_CONNECT.
                object objValue = null;

                //----

                if (htDeviceConnection.Value(objKey, ref objValue) == true)
                {
                    //----
                    
                    ((cDeviceProperty)objValue).enPrimitiveName = enName;
                    ((cDeviceProperty)objValue).enPrimitiveType = enType;

                    //----

                    if (((cDeviceProperty)objValue).enPrimitiveName == PrimitiveName.DL_DISCONNECT)
                    {
                        //----

                        ((cDeviceProperty)objValue).nProtocolFailedCounter++;
                    }

                    //----

                    string sDataTime = ("Date: " + System.DateTime.Now.ToShortDateString() + ", Time: " + System.DateTime.Now.ToShortTimeString() + "\n");

                    string sID = ("ID: " + ((cDeviceProperty)objValue).usID.ToString().Trim() + ", Device Name: " + ((cDeviceProperty)objValue).sDeviceName + "\n");

                    // Example: after a DL_DISCONNECT the detail line begins "Protocol Primitive
                    // Name: DL_DISCONNECT, Primitive Type: " followed by the stored type's member
                    // name.
                    string sSts = ("Protocol " + "Primitive Name: " + ((cDeviceProperty)objValue).enPrimitiveName.ToString() + ", Primitive Type: " + ((cDeviceProperty)objValue).enPrimitiveType.ToString() + "\n");

                    string sMsg = (sDataTime + sID + sSts
                                  + "".PadLeft(50, '-') + "\n\n");

                    //----

                    if (bDeviceServiceMonitoringIsEnable == true)
                    {
                        DeviceServiceMonitoringEvent(sMsg);
                    }

                    //----

                    Application.DoEvents();
                }
            }
        }

        //----

        public void AddNewClient(string sIP, ushort usPort, string sTag)
        {
            //----

            RemoveExistClient(sIP, usPort);

            //----

            ushort ReqUSID = GetFreeIDNumber(sTag);

            //----            

            cClientProperty NewClientConnection = new cClientProperty();

            //----

            NewClientConnection.sIP = sIP.Trim();
            // The property keeps the trimmed IP and the port. Client-list entries and broadcasts
            // read their address from here.
            NewClientConnection.usPort = usPort;
            // The ID comes from GetFreeIDNumber. A tag found in the static ID file yields its
            // fixed ID unless another endpoint already carries that tag.
            NewClientConnection.usID = ReqUSID;
            NewClientConnection.sTag = sTag;

            //----

            object objKey = (sIP.Trim() + ":" + usPort.ToString());

            // The key is built exactly as RemoveExistClient built it above. An earlier
            // registration of the same IP and port has already been removed, and its ID announced
            // as lost, before this Add.
            htClientConnection.Add(objKey, NewClientConnection);

            //----

            CIPPort NewIPPort = new CIPPort(sIP, usPort);

            // The CIPPort is built from the IP as passed, untrimmed. It is what the routers use
            // when a packet is addressed to this client's ID.
            htClientConnectionByID.Add(ReqUSID, NewIPPort);

            //----

            if (bAddingDeviceCompleted == true)
            {
                //----

                SendDeviceList(sIP, usPort);

                // Before AddingDeviceCompleted the newcomer is sent nothing here. After it, the
                // newcomer gets the device list and a camera refresh addressed only to its own IP
                // and port.
                Application.DoEvents();

                //----

                SendRefreshCameraList(sIP, usPort);

                Application.DoEvents();
            }
        }

        //----

        public void RemoveExistClient(string sIP, ushort usPort)
        {
            //----

            object objKey = (sIP.Trim() + ":" + usPort.ToString());

            //----

            object objValue = null;

            //----

            if (htClientConnection.Value(objKey, ref objValue) == true)
            {
                //----

                ushort ReqUSID = ((cClientProperty)objValue).usID;

                //----                

                htClientConnection.Remove(objKey);

                // The ID leaves both tables before the notice is built, so the departing client is
                // not among the recipients of its own lost-ID packet. An IP and port with no entry
                // do nothing.
                htClientConnectionByID.Remove(ReqUSID);

                //----

                SendClientIDsLost(ReqUSID);

                // Devices and all remaining clients receive the lost-ID notice through
                // SendClientIDsLost.
                Application.DoEvents();
            }
        }

        //----

        public void AddNewVirtualDevice(string sIP, ushort usPort, string sTag)
        {
            //----            

            RemoveExistVirtualDevice(sIP, usPort, false);

            //----

            ushort ReqUSID = GetFreeIDNumber(sTag);

            //----            

            cVirtualDeviceProperty NewDeviceConnection = new cVirtualDeviceProperty();

            //----

            NewDeviceConnection.sDeviceName = sTag;
            // A virtual device's name is its tag, and that name is what device-list entries carry
            // for it.
            NewDeviceConnection.sIP = sIP.Trim();
            NewDeviceConnection.usPort = usPort;
            NewDeviceConnection.usID = ReqUSID;
            NewDeviceConnection.sTag = sTag;

            // Type is fixed to VirtualDevice and protocol to None, so device-list entries set it
            // apart from physical devices.
            NewDeviceConnection.enDeviceType = DeviceType.VirtualDevice;

            NewDeviceConnection.enCommunicationProtocol = CommunicationProtocol.None;

            //----

            object objKey = (sIP.Trim() + ":" + usPort.ToString());

            // RemoveExistVirtualDevice(..., false) cleared any entry under this key without
            // broadcasting, because one broadcast follows below. Unlike a client, a replaced
            // virtual device triggers no lost-ID notice.
            htVirtualDeviceConnection.Add(objKey, NewDeviceConnection);

            //----

            CIPPort NewIPPort = new CIPPort(sIP, usPort);

            // As with clients, the ID maps to a CIPPort holding the untrimmed IP.
            htVirtualDeviceConnectionByID.Add(ReqUSID, NewIPPort);

            //----

            Application.DoEvents();

            //----

            if (bAddingDeviceCompleted == true)
            {
                //----

                SendDeviceList();

                // Once initial device registration is complete, each new virtual device sends the
                // full device list and a camera refresh to every client.
                Application.DoEvents();

                //----

                SendRefreshCameraList();

                Application.DoEvents();
            }
        }

        //----

        public void RemoveExistVirtualDevice(string sIP, ushort usPort)
        {
            //----

            RemoveExistVirtualDevice(sIP, usPort, true);
        }

        //----

        public void RemoveExistVirtualDevice(string sIP, ushort usPort, bool bUpdateDeviceList)
        {
            //----

            object objKey = (sIP.Trim() + ":" + usPort.ToString());

            //----

            object objValue = null;

            //----

            if (htVirtualDeviceConnection.Value(objKey, ref objValue) == true)
            {
                //----

                ushort ReqUSID = ((cVirtualDeviceProperty)objValue).usID;

                //----

                htVirtualDeviceConnection.Remove(objKey);

                // Both maps lose the entry before any list is rebuilt, so a rebroadcast no longer
                // includes it.
                htVirtualDeviceConnectionByID.Remove(ReqUSID);

                //----

                if (bAddingDeviceCompleted == true)
                {
                    //----
                    
                    if (bUpdateDeviceList == true)
                    {
                        //----

                        SendDeviceList();

                        // The rebroadcast runs only when the caller asked for it and initial
                        // device registration is complete. The two-argument overload asks for it;
                        // AddNewVirtualDevice does not.
                        Application.DoEvents();

                        //----

                        SendRefreshCameraList();

                        Application.DoEvents();
                    }
                }
            }
        }

        //----

        public void AddingCameraCompleted()
        {
            // The refresh tells every client, with an empty payload, that the camera list changed;
            // clients fetch the list with command 1020.
            SendRefreshCameraList();

            Application.DoEvents();

            //----

            bAddingCameraCompleted = true;
        }

        //----

        public void AddNewCamera(string sCameraName,
                                 string sDomain,
                                 string sUserName,
                                 string sPassword,
                                 string sURI,
                                 bool bUseProxy,
                                 bool bBypassOnLocal,
                                 string sProxyAddress,
                                 string sBypassList)
        {
            //----

            object objKey = sCameraName.Trim();

            //----

            if (htCameraConnection.ContainsKey(objKey) == false)
            {
                //----

                cCameraProperty NewCameraConnection = new cCameraProperty();

                //----

                NewCameraConnection.sCameraName = sCameraName.Trim();
                // Cameras get no network ID, so every camera-list entry starts with the ID bytes
                // 0, 0.
                NewCameraConnection.usID = 0;

                //----

                NewCameraConnection.sDomain = sDomain;
                // Credentials and proxy settings are stored as given and sent as length-prefixed
                // strings in camera-list replies.
                NewCameraConnection.sUserName = sUserName;
                NewCameraConnection.sPassword = sPassword;

                //----

                NewCameraConnection.sURI = sURI;
                // Every string passed in must be non-null, because the camera-list encoder reads
                // each one's Length.
                NewCameraConnection.bUseProxy = bUseProxy;
                NewCameraConnection.bBypassOnLocal = bBypassOnLocal;
                NewCameraConnection.sProxyAddress = sProxyAddress;
                NewCameraConnection.sBypassList = sBypassList;

                //----

                htCameraConnection.Add(objKey, NewCameraConnection);

                //----

                bAddingCameraCompleted = false;

                // A duplicate camera name is ignored and keeps the first registration's settings.
                // Otherwise the camera-completed flag is cleared until AddingCameraCompleted is
                // called.
                Application.DoEvents();
            }
        }

        #endregion

        #region  "Public Methods to control the thread"

        //----

        public void Start()
        {
            //----

            try
            {        
                //----

                htDeviceConnection.Clear();
                // Start empties both device tables, so devices registered before Start are
                // discarded. Clients, virtual devices and cameras are kept.
                htDeviceConnectionByID.Clear();

                //----

                syncEvents.ServiceResumedEvent.Set();

                // The job constructor below resets the exit, paused and resumed events again, so
                // the thread begins with none of them signalled whatever is set here.
                Application.DoEvents();

                //----

                syncEvents.ExitThreadEvent.Reset();

                Application.DoEvents();
            
                //----

                CMonitorConnectionStateJobClass mcsjc = new CMonitorConnectionStateJobClass(syncEvents, htDeviceConnection);

                // Requests raised on the monitoring thread pass through mcsjc_ResponseEvent to
                // this object's ResponseEvent, so subscribers get them on that worker thread.
                mcsjc.ResponseEvent += new ResponseEventDelegate(mcsjc_ResponseEvent);

                // The job holds the same htDeviceConnection instance, so devices registered after
                // Start are picked up on its next pass.
                System.Threading.Thread monitoringThread = new System.Threading.Thread(new System.Threading.ThreadStart(mcsjc.MonitorConnection));

                // Each call to Start creates a new job object and a new thread.
                monitoringThread.Start();

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }

        //----

        public void Stop()
        {
            //----

            try
            {        
                //----

                syncEvents.ServicePausedEvent.Set();

                // Pause is signalled before exit. WaitAny reports the lowest signalled index, so
                // when both are set the loop acts on exit (index 2) before pause (index 3).
                Application.DoEvents();
                
                //----
                
                syncEvents.ExitThreadEvent.Set();

                // Setting the exit event ends the loop at its next wait; Stop does not wait for
                // the thread to finish.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }

        //----

        public void Pause()
        {
            //----

            try
            {
                //----

                syncEvents.ServicePausedEvent.Set();

                // Only the shared event is set. The thread stops scanning at its next wakeup and
                // resets every failed-protocol counter.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }
        
        //----

        public void Resume()
        {
            //----

            try
            {
                //----

                syncEvents.ServiceResumedEvent.Set();

                // The thread resumes scanning at its next wakeup and resets the failed-protocol
                // counters again.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }
        
        #endregion

        #region  "Private Methods to show service working states"

        //----

        private void DeviceServiceMonitoringStarted()
        {
            // Sends one status block per registered device when monitoring starts. Each block
            // combines the attempt, state and primitive lines that the individual update messages
            // send separately.
            foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
            {
                //----
                
                cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                //----

                string sDataTime = ("Date: " + System.DateTime.Now.ToShortDateString() + ", Time: " + System.DateTime.Now.ToShortTimeString() + "\n");

                string sID = ("ID: " + cDeviceProperty.usID.ToString().Trim() + ", Device Name: " + cDeviceProperty.sDeviceName + "\n");

                // The block opens with a fixed line that marks it as a dump of an existing
                // connection rather than a change.
                string sInfo = ("Exist connection properties ..." + "\n");

                sInfo += ("Attempt: " + cDeviceProperty.nAttemptCount.ToString().Trim());

                // Same rule as UpdateAttemptCount: " of N" is added only when a redetect limit is
                // set.
                if (cDeviceProperty.nRedetectAttempts != 0)
                {
                    sInfo += (" of " + cDeviceProperty.nRedetectAttempts.ToString().Trim() + "\n");
                }
                else
                {
                    sInfo += ("\n");
                }

                sInfo += ("Current State: " + cDeviceProperty.enCurrentState.ToString() + "\n");

                // Both primitive fields are printed by member name, so a device that has had no
                // protocol update shows its default values.
                sInfo += ("Protocol " + "Primitive Name: " + cDeviceProperty.enPrimitiveName.ToString() + ", Primitive Type: " + cDeviceProperty.enPrimitiveType.ToString() + "\n");

                string sMsg = (sDataTime + sID + sInfo
                              + "".PadLeft(50, '-') + "\n\n");

                //----

                if (bDeviceServiceMonitoringIsEnable == true)
                {
                    DeviceServiceMonitoringEvent(sMsg);
                }

                //----

                Application.DoEvents();
            }
        }

        //----

        public void StartServiceStatusMonitoring()
        {
            //----

            try
            {
                //----

                bDeviceServiceMonitoringIsEnable = true;

                //----

                DeviceServiceMonitoringStarted();

                // Monitoring is switched on before the dump, so the dump passes the gate in
                // DeviceServiceMonitoringStarted.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }

        //----

        public void StopServiceStatusMonitoring()
        {
            //----

            try
            {
                //----

                bDeviceServiceMonitoringIsEnable = false;

                //----

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                //----

                LogError(ex.ToString());
            }
        }
        
        #endregion

        #region  "Public Methods to Receive Data From Devices or Clients"

        //----

        private class cDeviceProperty
        {
            //----

            public string sDeviceName;
            /// <summary>
            /// Device tag as supplied to AddNewDevice; it is read only for static-ID tag matching.
            /// </summary>
            public string sTag;
            /// <summary>
            /// Network ID, taken from the static ID file or from the free-ID search.
            /// </summary>
            public ushort usID;

            //----

            public int nRedetectAttempts;
            /// <summary>
            /// Written by UpdateAttemptCount and shown only in monitoring text.
            /// </summary>
            public int nAttemptCount;
            /// <summary>
            /// Drives the outer switch in MonitorConnection: Connected versus every other state.
            /// </summary>
            public CommunicationCurrentState enCurrentState;
            /// <summary>
            /// Drives the inner switch in MonitorConnection; only DL_CONNECT and DL_DISCONNECT are
            /// ever stored after creation.
            /// </summary>
            public PrimitiveName enPrimitiveName;
            public PrimitiveType enPrimitiveType;

            //----

            public DeviceType enDeviceType;
            /// <summary>
            /// Sent as a single byte in device-list entries.
            /// </summary>
            public CommunicationProtocol enCommunicationProtocol;

            //----

            public int nProtocolFailedCounter;

            //----
        }

        //----

        private class CIPPort
        {
            //----

            public string sIP;
            /// <summary>
            /// CIPPort is the ID-table value for clients and virtual devices and holds where to
            /// send a packet addressed to that ID.
            /// </summary>
            public ushort usPort;

            //----

            public CIPPort(string ip, ushort port)
            {
                //----

                sIP = ip;
                usPort = port;
            }
        }

        //----

        private class cClientProperty
        {
            //----

            public string sIP;
            /// <summary>
            /// Together with the IP, the port forms the table key "ip:port".
            /// </summary>
            public ushort usPort;
            public ushort usID;
            public string sTag;
        }

        //----

        private class cVirtualDeviceProperty
        {
            //----

            public string sDeviceName;
            /// <summary>
            /// The trimmed IP and port here are the targets for broadcasts; routing by ID uses the
            /// CIPPort stored in the ID table instead.
            /// </summary>
            public string sIP;
            public ushort usPort;
            public ushort usID;
            public string sTag;

            //----

            public DeviceType enDeviceType;
            public CommunicationProtocol enCommunicationProtocol;
        }

        //----

        private class cCameraProperty
        {
            //----

            public string sCameraName;
            /// <summary>
            /// Always 0, as set by AddNewCamera.
            /// </summary>
            public ushort usID;

            //----

            public string sDomain;
            public string sUserName;
            public string sPassword;

            //----

            public string sURI;
            /// <summary>
            /// Both proxy flags are encoded as single bytes, 1 for true and 0 for false.
            /// </summary>
            public bool bUseProxy;
            public bool bBypassOnLocal;
            public string sProxyAddress;
            /// <summary>
            /// The bypass list and URI get two-byte length prefixes in camera-list entries; every
            /// other string gets one byte.
            /// </summary>
            public string sBypassList;
        }
        
        //----

        public void DataFromClientReceived(string sIP, ushort usPort, Byte[] byData)
        {
            //----
            
            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.byPacket = new CARRAYLIST(byData);

            //----

            if (cCalviTroPacket.ExtractPacket() == true)
            {
                // Transmitter IDs of 1024 and up are routed traffic; anything lower is a command
                // answered in the else branch. A packet that ExtractPacket rejects is dropped
                // without reply or log entry.
                if (cCalviTroPacket.usTransmitterID >= usFirstNetworkID)
                {
                    //----

                    bool bTransmitterExist = false;
                    

                    //----

                    if (cCalviTroPacket.usTransmitterID == usResolveTransmitterID)
                    {
                        //----

                        object objSndKey = (sIP.Trim() + ":" + usPort.ToString());

                        // A resolve request is looked up by the sender's "ip:port". The packet's
                        // transmitter becomes the client's own ID and the packet is re-encoded, so
                        // recipients see the real sender. An unregistered sender, or a failed
                        // re-encode, leaves bTransmitterExist false and yields the
                        // transmitter-not-exist reply.
                        object objSndValue = null;

                        //----

                        if (htClientConnection.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----

                            cCalviTroPacket.usTransmitterID = ((cClientProperty)objSndValue).usID;

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == true)
                            {
                                //----
                                
                                bTransmitterExist = true;
                            }
                            else
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                        }
                    }
                    else
                    {
                        //----

                        object objSndKey = cCalviTroPacket.usTransmitterID;

                        // An explicit transmitter ID is accepted when it belongs to any registered
                        // client, and the packet is forwarded with its original bytes.
                        object objSndValue = null;

                        //----

                        if (htClientConnectionByID.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----
                            
                            bTransmitterExist = true;
                        }
                    }

                    //----

                    if (bTransmitterExist == true)
                    {
                        // The receiver ID picks the destinations. Example: a client packet to
                        // 65535 reaches every device, every other client and every virtual device.
                        // A packet to 1030 reaches only the endpoint holding ID 1030, searched
                        // among devices, then virtual devices, then clients.
                        switch (cCalviTroPacket.usReceiverID)
                        {
                            case usBroadcastToDevice:
                                {
                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                // One response object is reused for every device with only
                                // sDeviceName changing, so a handler must finish with it before
                                // returning. Devices get the packet object itself rather than
                                // bytes.
                                oAppResDevice.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //----

                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                // Each client gets a new CARRAYLIST built from the encoded
                                // packet's bytes. The sending client is skipped by ID comparison,
                                // so it does not receive its own broadcast.
                                oAppResClient.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    //----

                                    if (cClientProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        //----

                                        oAppResClient.sIP = cClientProperty.sIP;
                                        // The client response object is reused across the loop,
                                        // with address, port and data replaced before each raise.
                                        oAppResClient.nPort = cClientProperty.usPort;
                                        oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                        //----

                                        ResponseEvent(oAppResClient);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //--

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                // Every virtual device receives the broadcast; none is skipped
                                // because the sender is a client.
                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    //----

                                    oAppResVirualDevice.sIP = cVirtualDeviceProperty.sIP;
                                    oAppResVirualDevice.nPort = cVirtualDeviceProperty.usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;
                                }

                            // Receiver 65534 reaches every device and every virtual device, and no
                            // clients.
                            case usBroadcastToVirtualDevice:
                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice2 = new CApplicationCommunicationResponse();

                                oAppResDevice2.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    // As in the 65535 case, devices receive the shared packet
                                    // object under each device's name.
                                    oAppResDevice2.sDeviceName = cDeviceProperty.sDeviceName;
                                    oAppResDevice2.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //--

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice2 = new CApplicationCommunicationResponse();

                                oAppResVirualDevice2.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    //----

                                    oAppResVirualDevice2.sIP = cVirtualDeviceProperty.sIP;
                                    oAppResVirualDevice2.nPort = cVirtualDeviceProperty.usPort;
                                    oAppResVirualDevice2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;

                            // Receiver 65533 reaches every client except the sender.
                            case usBroadcastToClient:
                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient2 = new CApplicationCommunicationResponse();

                                oAppResClient2.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    if (cClientProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        //----

                                        oAppResClient2.sIP = cClientProperty.sIP;
                                        oAppResClient2.nPort = cClientProperty.usPort;
                                        oAppResClient2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                        //----

                                        ResponseEvent(oAppResClient2);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;

                            default:

                                // A single receiver ID is looked up in the device, virtual-device
                                // and client ID tables, in that order. The first hit wins, and
                                // each hit ends the case with break.
                                object objDstKey = cCalviTroPacket.usReceiverID;

                                object objDstValue = null;

                                //----

                                if (htDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Device"

                                    //----

                                    CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                    oAppResDevice.bDataReadyForDevice = true;

                                    // The device ID table holds the name key, so its string form
                                    // names the target device.
                                    oAppResDevice.sDeviceName = objDstValue.ToString().Trim();
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htVirtualDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To VirtualDevice"

                                    //----

                                    CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                    oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                    // The CIPPort stored at registration gives the target address,
                                    // with the IP exactly as it was passed to AddNewVirtualDevice.
                                    oAppResVirualDevice.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResVirualDevice.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htClientConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Client"

                                    //----

                                    CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                    oAppResClient.bDataReadyForClient = true;

                                    // A client target likewise comes from the CIPPort stored by
                                    // AddNewClient.
                                    oAppResClient.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResClient.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                //----
                                
                                #region "Error Receiver Not Exist"

                                //----

                                cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorReceiverNotExist;

                                // For an unknown receiver the packet becomes an error reply: the
                                // response code is set and SwapTransmission is applied. The
                                // transmitter field is then overwritten with 1023, so the reply
                                // carries the service's own command ID whatever the swap left
                                // there.
                                cCalviTroPacket.SwapTransmission();

                                cCalviTroPacket.usTransmitterID = usApplicationID;

                                //----
                                
                                if (cCalviTroPacket.CompositePacket() == false)
                                {
                                    //----

                                    LogError("Error on compositting packet.");
                                }
                                else
                                {
                                    //----
                                    
                                    CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                    oAppResClient.bDataReadyForClient = true;

                                    // The error reply uses the connection's IP and port directly
                                    // rather than a table entry.
                                    oAppResClient.sIP = sIP;
                                    oAppResClient.nPort = usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();
                                }

                                #endregion
                                
                                break;
                        }
                        
                    }
                    else
                    {
                        //----

                        #region "Error Transmitter Not Exist"

                        //----

                        cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorTransmitterNotExist;

                        // Same error path for an unknown or unresolvable transmitter, with
                        // ErrorTransmitterNotExist. Because the target is the raw connection
                        // address, an unregistered client still learns that it is unknown.
                        cCalviTroPacket.SwapTransmission();

                        cCalviTroPacket.usTransmitterID = usApplicationID;

                        //----
                        
                        if (cCalviTroPacket.CompositePacket() == false)
                        {
                            //----

                            LogError("Error on compositting packet.");
                        }
                        else
                        {
                            //----
                            
                            CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                            oAppResClient.bDataReadyForClient = true;

                            // The reply is flagged for the client transport and addressed to the
                            // connection the bytes came in on.
                            oAppResClient.sIP = sIP;
                            oAppResClient.nPort = usPort;
                            oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                            //----

                            ResponseEvent(oAppResClient);

                            Application.DoEvents();
                        }

                        #endregion
                    }
                }
                else
                {
                    // Command codes below 1024. Each reply reuses the request packet with its data
                    // replaced and goes back to the sender's IP and port.
                    switch (cCalviTroPacket.usTransmitterID)
                    {
                        case usApplicationID:
                            //----

                            #region "Sent Greeting Message"

                            //----

                            byte[] byGreeting = new byte[2];

                            //----

                            object objKey = (sIP.Trim() + ":" + usPort.ToString());

                            // The greeting payload is the sender's ID in two bytes, low byte
                            // first: ID 1027 becomes 3, 4. An unregistered sender gets 0, 0
                            // because the array starts zeroed.
                            object objValue = null;

                            //----

                            if (htClientConnection.Value(objKey, ref objValue) == true)
                            {
                                //----
                                
                                byGreeting[0] = (byte)(((cClientProperty)objValue).usID % 256);
                                byGreeting[1] = (byte)(((cClientProperty)objValue).usID / 256);
                            }

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byGreeting);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                oAppResClient.sIP = sIP;
                                oAppResClient.nPort = usPort;
                                oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResClient);

                                Application.DoEvents();
                            }

                            #endregion

                            break;

                        case usClientListRequestID:

                            //----

                            #region "Sent Owner's Client ID"

                            //----

                            CARRAYLIST arrayOwnerInquiry = new CARRAYLIST();

                            // Each client-list entry is the ID in two bytes (low first), a
                            // one-byte IP length, then each IP character as two bytes, low first.
                            // Example: ID 1024 with the text "10" encodes as 0, 4, 2, 49, 0, 48,
                            // 0.
                            ushort usOwnerID = 0;

                            string sClientIP = "";

                            foreach (System.Collections.DictionaryEntry item in htClientConnection)
                            {
                                //----

                                cClientProperty cClientProperty = (cClientProperty)item.Value;

                                //----

                                usOwnerID = cClientProperty.usID;

                                arrayOwnerInquiry.Add((byte)(usOwnerID % 256));

                                arrayOwnerInquiry.Add((byte)(usOwnerID / 256));

                                //----

                                sClientIP = cClientProperty.sIP;

                                // The length is cast to a byte, so lengths 0 to 255 are sent
                                // exactly and a larger length keeps only its low byte.
                                arrayOwnerInquiry.Add((byte)(sClientIP.Length));

                                foreach (char cc in sClientIP)
                                {
                                    // Each UTF-16 character is split into its low and high byte,
                                    // so ASCII text has 0 as every second byte.
                                    arrayOwnerInquiry.Add((byte)(cc % 256));

                                    arrayOwnerInquiry.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byOwnerInquiry = new byte[arrayOwnerInquiry.Count];

                            // The list is copied into a byte array sized to its Count before being
                            // wrapped as the packet's data.
                            arrayOwnerInquiry.ReadAll().CopyTo(byOwnerInquiry, 0);

                            cCalviTroPacket.byData = new CARRAYLIST(byOwnerInquiry);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                oAppResClient.sIP = sIP;
                                oAppResClient.nPort = usPort;
                                oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResClient);

                                Application.DoEvents();
                                // Returning here skips the trailing break; nothing else runs after
                                // the reply either way.
                                return;
                            }

                            #endregion

                            break;

                        case usDeviceListRequestID:

                            //----

                            #region "Sent DeviceList"

                            //----

                            CARRAYLIST arrayDeviceList = new CARRAYLIST();

                            // Entries here cover only physical devices: ID (2 bytes), type (2
                            // bytes), protocol (1 byte), name length (1 byte) and name characters
                            // (2 bytes each). SendDeviceList uses the same layout but appends
                            // virtual devices as well.
                            ushort usDeviceID = 0;

                            string sDeviceTag = "";

                            ushort usDeviceType = 0;

                            foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                            {
                                //----

                                cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                //----

                                usDeviceID = cDeviceProperty.usID;

                                arrayDeviceList.Add((byte)(usDeviceID % 256));

                                arrayDeviceList.Add((byte)(usDeviceID / 256));

                                //----

                                usDeviceType = (ushort)cDeviceProperty.enDeviceType;

                                arrayDeviceList.Add((byte)(usDeviceType % 256));

                                arrayDeviceList.Add((byte)(usDeviceType / 256));

                                // The protocol enum is cast straight to a byte, so only its low
                                // eight bits are sent.
                                arrayDeviceList.Add((byte)cDeviceProperty.enCommunicationProtocol);

                                //----

                                sDeviceTag = cDeviceProperty.sDeviceName;

                                // Entries carry the device name, not the tag.
                                arrayDeviceList.Add((byte)(sDeviceTag.Length));

                                foreach (char cc in sDeviceTag)
                                {
                                    arrayDeviceList.Add((byte)(cc % 256));

                                    arrayDeviceList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byDeviceList = new byte[arrayDeviceList.Count];

                            arrayDeviceList.ReadAll().CopyTo(byDeviceList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byDeviceList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                oAppResClient.sIP = sIP;
                                oAppResClient.nPort = usPort;
                                oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResClient);

                                Application.DoEvents();
                                return;
                            }

                            #endregion

                            break;

                        case usCameraListRequestID:
                            
                            #region "Sent Camera List"

                            //----

                            CARRAYLIST arrayCameraList = new CARRAYLIST();

                            string sCameraTag = "";

                            // Camera entries vary in length. Each holds the ID, then name, domain,
                            // user and password each with a one-byte length. Two 0/1 proxy flags
                            // follow, then the proxy address with a one-byte length. Last come the
                            // bypass list and URI, each with a two-byte length, low byte first.
                            ushort usCameraID = 0;                            
                            
                            foreach (System.Collections.DictionaryEntry item in htCameraConnection)
                            {
                                //----

                                cCameraProperty cCameraProperty = (cCameraProperty)item.Value;

                                //----

                                usCameraID = cCameraProperty.usID;

                                // These two bytes are always 0, 0, since AddNewCamera assigns ID
                                // 0.
                                arrayCameraList.Add((byte)(usCameraID % 256));

                                arrayCameraList.Add((byte)(usCameraID / 256));

                                //----

                                sCameraTag = cCameraProperty.sCameraName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                //----

                                #region "Security"

                                sCameraTag = cCameraProperty.sDomain;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sUserName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sPassword;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                //----

                                #region "Proxy"

                                arrayCameraList.Add((cCameraProperty.bUseProxy == true) ? (byte)1 : (byte)0);

                                arrayCameraList.Add((cCameraProperty.bBypassOnLocal == true) ? (byte)1 : (byte)0);

                                sCameraTag = cCameraProperty.sProxyAddress;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sBypassList;

                                // The bypass list and URI use two-byte lengths. A 300-character
                                // URI, for example, is prefixed 44, 1, since 300 = 1×256 + 44.
                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sURI;

                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                Application.DoEvents();
                            }

                            //----

                            byte[] byCameraList = new byte[arrayCameraList.Count];

                            // The whole camera table fits in one reply; with no cameras the
                            // payload is empty.
                            arrayCameraList.ReadAll().CopyTo(byCameraList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byCameraList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                oAppResClient.sIP = sIP;
                                oAppResClient.nPort = usPort;
                                oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResClient);

                                Application.DoEvents();
                                return;
                            }

                            #endregion
                            
                            break;

                        // Any other command code below 1024 is re-encoded with its data unchanged
                        // and echoed back to the sender.
                        default:
                            //----
                            
                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                oAppResClient.sIP = sIP;
                                oAppResClient.nPort = usPort;
                                oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResClient);

                                Application.DoEvents();
                                return;
                            }
                            break;
                    }
                }
            }
        }

        //----

        public void DataFromVirtualDeviceReceived(string sIP, ushort usPort, Byte[] byData)
        {
            //----
            
            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.byPacket = new CARRAYLIST(byData);

            //----

            if (cCalviTroPacket.ExtractPacket() == true)
            {
                // Follows the client handler, but the virtual-device tables are the sender's
                // registry and every reply to the sender is flagged for the virtual-device
                // transport.
                if (cCalviTroPacket.usTransmitterID >= usFirstNetworkID)
                {
                    //----

                    bool bTransmitterExist = false;
                    

                    //----

                    if (cCalviTroPacket.usTransmitterID == usResolveTransmitterID)
                    {
                        //----

                        object objSndKey = (sIP.Trim() + ":" + usPort.ToString());

                        // Resolution looks up the sender's "ip:port" among virtual devices, not
                        // clients.
                        object objSndValue = null;

                        //----

                        if (htVirtualDeviceConnection.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----

                            cCalviTroPacket.usTransmitterID = ((cVirtualDeviceProperty)objSndValue).usID;

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == true)
                            {
                                //----
                                
                                bTransmitterExist = true;
                            }
                            else
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                        }
                    }
                    else
                    {
                        //----

                        object objSndKey = cCalviTroPacket.usTransmitterID;

                        // An explicit transmitter must be a registered virtual-device ID; a client
                        // ID fails here and gets the transmitter-not-exist reply.
                        object objSndValue = null;

                        //----

                        if (htVirtualDeviceConnectionByID.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----
                            
                            bTransmitterExist = true;
                        }
                    }

                    //----

                    if (bTransmitterExist == true)
                    {
                        // Differences from the client handler: broadcasts to 65535 and 65534 skip
                        // the sending virtual device. Every client receives 65535 and 65533
                        // broadcasts, since none of them is the sender.
                        switch (cCalviTroPacket.usReceiverID)
                        {
                            case usBroadcastToDevice:
                                {
                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //----

                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                // No client is skipped here, because the sender is a virtual
                                // device.
                                oAppResClient.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    //----

                                    oAppResClient.sIP = cClientProperty.sIP;
                                    oAppResClient.nPort = cClientProperty.usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //--

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    // The sending virtual device is left out by ID comparison.
                                    if (cVirtualDeviceProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        //----

                                        oAppResVirualDevice.sIP = cVirtualDeviceProperty.sIP;
                                        oAppResVirualDevice.nPort = cVirtualDeviceProperty.usPort;
                                        oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                        //----

                                        ResponseEvent(oAppResVirualDevice);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;
                                }

                            case usBroadcastToVirtualDevice:
                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice2 = new CApplicationCommunicationResponse();

                                oAppResDevice2.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    oAppResDevice2.sDeviceName = cDeviceProperty.sDeviceName;
                                    oAppResDevice2.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //--

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice2 = new CApplicationCommunicationResponse();

                                oAppResVirualDevice2.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    // The 65534 broadcast skips the sender among virtual devices
                                    // too; devices all receive it.
                                    if (cVirtualDeviceProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        //----

                                        oAppResVirualDevice2.sIP = cVirtualDeviceProperty.sIP;
                                        oAppResVirualDevice2.nPort = cVirtualDeviceProperty.usPort;
                                        oAppResVirualDevice2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                        //----

                                        ResponseEvent(oAppResVirualDevice2);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;

                            // Receiver 65533 reaches every client.
                            case usBroadcastToClient:
                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient2 = new CApplicationCommunicationResponse();

                                oAppResClient2.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    //----

                                    oAppResClient2.sIP = cClientProperty.sIP;
                                    oAppResClient2.nPort = cClientProperty.usPort;
                                    oAppResClient2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                break;

                            default:

                                // Single-receiver routing searches devices, then virtual devices,
                                // then clients, as in the client handler.
                                object objDstKey = cCalviTroPacket.usReceiverID;

                                object objDstValue = null;

                                //----

                                if (htDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Device"

                                    //----

                                    CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                    oAppResDevice.bDataReadyForDevice = true;

                                    oAppResDevice.sDeviceName = objDstValue.ToString().Trim();
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htVirtualDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To VirtualDevice"

                                    //----

                                    CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                    oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                    oAppResVirualDevice.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResVirualDevice.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htClientConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Client"

                                    //----

                                    CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                    oAppResClient.bDataReadyForClient = true;

                                    oAppResClient.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResClient.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                //----
                                
                                #region "Error Receiver Not Exist"

                                //----

                                cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorReceiverNotExist;

                                // The receiver-not-exist reply goes back to the sending virtual
                                // device at its connection address.
                                cCalviTroPacket.SwapTransmission();

                                cCalviTroPacket.usTransmitterID = usApplicationID;

                                //----
                                
                                if (cCalviTroPacket.CompositePacket() == false)
                                {
                                    //----

                                    LogError("Error on compositting packet.");
                                }
                                else
                                {
                                    //----
                                    
                                    CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                    oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                    oAppResVirualDevice.sIP = sIP;
                                    oAppResVirualDevice.nPort = usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();
                                }

                                #endregion
                                
                                break;
                        }
                        
                    }
                    else
                    {
                        //----

                        #region "Error Transmitter Not Exist"

                        //----

                        cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorTransmitterNotExist;

                        // The transmitter-not-exist reply is built the same way and also goes to
                        // the connection address, flagged for the virtual-device transport.
                        cCalviTroPacket.SwapTransmission();

                        cCalviTroPacket.usTransmitterID = usApplicationID;

                        //----
                        
                        if (cCalviTroPacket.CompositePacket() == false)
                        {
                            //----

                            LogError("Error on compositting packet.");
                        }
                        else
                        {
                            //----
                            
                            CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                            oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                            oAppResVirualDevice.sIP = sIP;
                            oAppResVirualDevice.nPort = usPort;
                            oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                            //----

                            ResponseEvent(oAppResVirualDevice);

                            Application.DoEvents();
                        }

                        #endregion
                    }
                }
                else
                {
                    // Command replies go back to the virtual device. The greeting carries its own
                    // ID from the virtual-device table, or 0, 0 if it is not registered.
                    switch (cCalviTroPacket.usTransmitterID)
                    {
                        case usApplicationID:
                            //----

                            #region "Sent Greeting Message"

                            //----

                            byte[] byGreeting = new byte[2];

                            //----

                            object objKey = (sIP.Trim() + ":" + usPort.ToString());

                            object objValue = null;

                            //----

                            if (htVirtualDeviceConnection.Value(objKey, ref objValue) == true)
                            {
                                //----
                                
                                byGreeting[0] = (byte)(((cVirtualDeviceProperty)objValue).usID % 256);
                                byGreeting[1] = (byte)(((cVirtualDeviceProperty)objValue).usID / 256);
                            }

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byGreeting);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                oAppResVirualDevice.sIP = sIP;
                                oAppResVirualDevice.nPort = usPort;
                                oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResVirualDevice);

                                Application.DoEvents();
                            }

                            #endregion

                            break;

                        case usClientListRequestID:

                            //----

                            #region "Sent Owner's Client ID"

                            //----

                            CARRAYLIST arrayOwnerInquiry = new CARRAYLIST();

                            ushort usOwnerID = 0;

                            string sClientIP = "";

                            // A virtual device can fetch the client list; entries use the same
                            // encoding as the client handler's reply.
                            foreach (System.Collections.DictionaryEntry item in htClientConnection)
                            {
                                //----

                                cClientProperty cClientProperty = (cClientProperty)item.Value;

                                //----

                                usOwnerID = cClientProperty.usID;

                                arrayOwnerInquiry.Add((byte)(usOwnerID % 256));

                                arrayOwnerInquiry.Add((byte)(usOwnerID / 256));

                                //----

                                sClientIP = cClientProperty.sIP;

                                arrayOwnerInquiry.Add((byte)(sClientIP.Length));

                                foreach (char cc in sClientIP)
                                {
                                    arrayOwnerInquiry.Add((byte)(cc % 256));

                                    arrayOwnerInquiry.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byOwnerInquiry = new byte[arrayOwnerInquiry.Count];

                            arrayOwnerInquiry.ReadAll().CopyTo(byOwnerInquiry, 0);

                            cCalviTroPacket.byData = new CARRAYLIST(byOwnerInquiry);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                oAppResVirualDevice.sIP = sIP;
                                oAppResVirualDevice.nPort = usPort;
                                oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResVirualDevice);

                                Application.DoEvents();
                            }

                            #endregion

                            // These command cases end with break rather than return; the effect is
                            // the same, since nothing follows the switch.
                            break;

                        case usDeviceListRequestID:

                            //----

                            #region "Sent DeviceList"

                            //----

                            CARRAYLIST arrayDeviceList = new CARRAYLIST();

                            ushort usDeviceID = 0;

                            string sDeviceTag = "";

                            ushort usDeviceType = 0;

                            // Only physical devices are listed here, as in the client handler's
                            // device-list reply.
                            foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                            {
                                //----

                                cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                //----

                                usDeviceID = cDeviceProperty.usID;

                                arrayDeviceList.Add((byte)(usDeviceID % 256));

                                arrayDeviceList.Add((byte)(usDeviceID / 256));

                                //----

                                usDeviceType = (ushort)cDeviceProperty.enDeviceType;

                                arrayDeviceList.Add((byte)(usDeviceType % 256));

                                arrayDeviceList.Add((byte)(usDeviceType / 256));

                                arrayDeviceList.Add((byte)cDeviceProperty.enCommunicationProtocol);

                                //----

                                sDeviceTag = cDeviceProperty.sDeviceName;

                                arrayDeviceList.Add((byte)(sDeviceTag.Length));

                                foreach (char cc in sDeviceTag)
                                {
                                    arrayDeviceList.Add((byte)(cc % 256));

                                    arrayDeviceList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byDeviceList = new byte[arrayDeviceList.Count];

                            arrayDeviceList.ReadAll().CopyTo(byDeviceList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byDeviceList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                oAppResVirualDevice.sIP = sIP;
                                oAppResVirualDevice.nPort = usPort;
                                oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResVirualDevice);

                                Application.DoEvents();
                            }

                            #endregion

                            break;

                        case usCameraListRequestID:
                            
                            #region "Sent Camera List"

                            //----

                            CARRAYLIST arrayCameraList = new CARRAYLIST();                            

                            string sCameraTag = "";

                            ushort usCameraID = 0;

                            // Camera entries use the layout described in the client handler's
                            // camera-list reply.
                            foreach (System.Collections.DictionaryEntry item in htCameraConnection)
                            {
                                //----

                                cCameraProperty cCameraProperty = (cCameraProperty)item.Value;

                                //----

                                usCameraID = cCameraProperty.usID;

                                arrayCameraList.Add((byte)(usCameraID % 256));

                                arrayCameraList.Add((byte)(usCameraID / 256));

                                //----

                                sCameraTag = cCameraProperty.sCameraName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                //----

                                #region "Security"

                                sCameraTag = cCameraProperty.sDomain;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sUserName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sPassword;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                //----

                                #region "Proxy"

                                arrayCameraList.Add((cCameraProperty.bUseProxy == true) ? (byte)1 : (byte)0);

                                arrayCameraList.Add((cCameraProperty.bBypassOnLocal == true) ? (byte)1 : (byte)0);

                                sCameraTag = cCameraProperty.sProxyAddress;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sBypassList;

                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sURI;

                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                Application.DoEvents();
                            }

                            //----

                            byte[] byCameraList = new byte[arrayCameraList.Count];

                            arrayCameraList.ReadAll().CopyTo(byCameraList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byCameraList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                oAppResVirualDevice.sIP = sIP;
                                oAppResVirualDevice.nPort = usPort;
                                oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResVirualDevice);

                                Application.DoEvents();
                            }

                            #endregion
                            
                            break;

                        // Unknown command codes are echoed back to the virtual device unchanged.
                        default:
                            //----
                            
                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                oAppResVirualDevice.sIP = sIP;
                                oAppResVirualDevice.nPort = usPort;
                                oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                //----

                                ResponseEvent(oAppResVirualDevice);

                                Application.DoEvents();
                            }
                            break;
                    }
                }
            }
        }
        
        //----

        private void SendClientIDsLost(ushort usLostID)
        {
            // The single ID is packed low byte first, so 1030 becomes 6, 4, and is passed on as a
            // one-entry list.
            byte[] byIDList = new byte[2];

            byIDList[0] = (byte)(usLostID % 256);

            byIDList[1] = (byte)(usLostID / 256);

            SendClientIDsLost(byIDList);
        }

        //----

        private void SendClientIDsLost(ushort[] usLostID)
        {
            // Each ID is packed into two bytes in order, so n IDs give 2n bytes of data; an empty
            // array gives an empty payload.
            byte[] byIDList = new byte[usLostID.Length * 2];

            int ii = 0;

            foreach (ushort us in usLostID)
            {
                byIDList[ii++] = (byte)(us % 256);

                byIDList[ii++] = (byte)(us / 256);

                Application.DoEvents();
            }

            SendClientIDsLost(byIDList);
        }

        //----

        private void SendClientIDsLost(byte[] byIDList)
        {
            //----

            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.usTransmitterID = usClientIDsLostID;

            //----

            cCalviTroPacket.byData = new CARRAYLIST(byIDList);

            //----                            

            if (cCalviTroPacket.CompositePacket() == true)
            {
                //----

                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                // The notice, under transmitter 511, goes to every device and every remaining
                // client; its receiver field is not set here.
                oAppResDevice.bDataReadyForDevice = true;

                //----

                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                {
                    //----

                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                    oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                    ResponseEvent(oAppResDevice);

                    Application.DoEvents();
                }

                //----

                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                oAppResClient.bDataReadyForClient = true;

                //----

                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                {
                    //----

                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                    oAppResClient.sIP = cClientProperty.sIP;
                    oAppResClient.nPort = cClientProperty.usPort;
                    // Each client gets a new CARRAYLIST built from the encoded bytes, in the same
                    // response object as the previous client.
                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                    ResponseEvent(oAppResClient);

                    Application.DoEvents();
                }
            }
            else
            {
                //----

                LogError("Error on compositting packet.");
            }
        }

        //----

        private void SendDeviceIDsLost(ushort usLostID)
        {
            // Packs the ID as SendClientIDsLost does. Both convenience overloads pass false, so
            // lost-device notices go to clients only.
            byte[] byIDList = new byte[2];

            byIDList[0] = (byte)(usLostID % 256);

            byIDList[1] = (byte)(usLostID / 256);

            SendDeviceIDsLost(byIDList, false);
        }

        //----

        private void SendDeviceIDsLost(ushort[] usLostID)
        {
            byte[] byIDList = new byte[usLostID.Length * 2];

            int ii = 0;

            foreach (ushort us in usLostID)
            {
                byIDList[ii++] = (byte)(us % 256);

                byIDList[ii++] = (byte)(us / 256);

                Application.DoEvents();
            }

            SendDeviceIDsLost(byIDList, false);
        }

        //----

        private void SendDeviceIDsLost(byte[] byIDList, bool bSendToDevice)
        {
            //----

            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.usTransmitterID = usDeviceIDsLostID;

            //----

            cCalviTroPacket.byData = new CARRAYLIST(byIDList);

            //----                            

            if (cCalviTroPacket.CompositePacket() == true)
            {
                // With bSendToDevice true, every device also receives the packet object under its
                // name.
                if (bSendToDevice == true)
                {
                    //----

                    CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                    oAppResDevice.bDataReadyForDevice = true;

                    //----

                    foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                    {
                        //----

                        cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                        oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                        oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                        ResponseEvent(oAppResDevice);

                        Application.DoEvents();
                    }
                }

                //----

                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                oAppResClient.bDataReadyForClient = true;

                //----

                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                {
                    //----

                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                    oAppResClient.sIP = cClientProperty.sIP;
                    oAppResClient.nPort = cClientProperty.usPort;
                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                    ResponseEvent(oAppResClient);

                    Application.DoEvents();
                }
            }
            else
            {
                //----

                LogError("Error on compositting packet.");
            }
        }

        //----

        private void SendClientList()
        {
            // Without the flag, only clients receive the list.
            SendClientList(false);
        }

        /// <summary>
        /// Builds the client list with the same entries as the command replies and sends it under
        /// transmitter 509 to every client. With bSendToDevice, each device also gets one
        /// single-entry packet per client. Example: three clients and two devices give three client
        /// sends of the full list and six device sends.
        /// </summary>
        private void SendClientList(bool bSendToDevice)
        {
            //----

            CARRAYLIST arrayClientList = new CARRAYLIST();

            ushort ReqUSID = 0;
            string sClientIP = "";

            foreach (System.Collections.DictionaryEntry item in htClientConnection)
            {
                //----

                cClientProperty cClientProperty = (cClientProperty)item.Value;

                //----

                ReqUSID = cClientProperty.usID;

                arrayClientList.Add((byte)(ReqUSID % 256));

                arrayClientList.Add((byte)(ReqUSID / 256));

                //----

                sClientIP = cClientProperty.sIP;

                arrayClientList.Add((byte)(sClientIP.Length));

                foreach (char cc in sClientIP)
                {
                    arrayClientList.Add((byte)(cc % 256));

                    arrayClientList.Add((byte)(cc / 256));

                    Application.DoEvents();
                }

                Application.DoEvents();
            }

            //----

            byte[] byClientList = new byte[arrayClientList.Count];

            arrayClientList.ReadAll().CopyTo(byClientList, 0);

            //----

            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.usTransmitterID = usClientListID;

            // With no clients the payload is empty and the client loop sends nothing.
            cCalviTroPacket.byData = new CARRAYLIST(byClientList);

            //----                            

            if (cCalviTroPacket.CompositePacket() == true)
            {
                //----

                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                oAppResClient.bDataReadyForClient = true;

                //----

                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                {
                    //----

                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                    oAppResClient.sIP = cClientProperty.sIP;
                    oAppResClient.nPort = cClientProperty.usPort;
                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                    ResponseEvent(oAppResClient);

                    Application.DoEvents();
                }
            }
            else
            {
                //----

                LogError("Error on compositting packet.");
            }

            //----

            if (bSendToDevice == true)
            {
                // The per-client packets reuse one CCalviTroPacket, re-encoded after each data
                // change. Device responses hold that same object, so a handler must use it before
                // returning.
                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                {
                    //----

                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                    //----


                    //----

                    arrayClientList.Clear();

                    ReqUSID = cClientProperty.usID;

                    arrayClientList.Add((byte)(ReqUSID % 256));

                    arrayClientList.Add((byte)(ReqUSID / 256));

                    //----

                    sClientIP = cClientProperty.sIP;

                    arrayClientList.Add((byte)(sClientIP.Length));

                    foreach (char cc in sClientIP)
                    {
                        arrayClientList.Add((byte)(cc % 256));

                        arrayClientList.Add((byte)(cc / 256));

                        Application.DoEvents();
                    }

                    //----

                    byClientList = new byte[arrayClientList.Count];

                    arrayClientList.ReadAll().CopyTo(byClientList, 0);

                    //----

                    cCalviTroPacket.byData = new CARRAYLIST(byClientList);

                    //----                            

                    //----

                    if (cCalviTroPacket.CompositePacket() == true)
                    {
                        //----

                        CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                        oAppResDevice.bDataReadyForDevice = true;

                        //----

                        foreach (System.Collections.DictionaryEntry item2 in htDeviceConnection)
                        {
                            //----

                            cDeviceProperty cDeviceProperty = (cDeviceProperty)item2.Value;

                            oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                            oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                            ResponseEvent(oAppResDevice);

                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        //----

                        LogError("Error on compositting packet.");
                    }

                    //----

                    Application.DoEvents();
                }
            }
        }

        //----

        private void SendDeviceList()
        {
            // Empty IP and port 0 mean "all clients".
            SendDeviceList("", 0, false);
        }

        //----

        private void SendDeviceList(string sIP, ushort usPort)
        {
            SendDeviceList(sIP, usPort, false);
        }

        //----

        private void SendDeviceList(string sIP, ushort usPort, bool bSendToDevice)
        {
            //----

            CARRAYLIST arrayDeviceList = new CARRAYLIST();

            // Physical devices are listed first, then virtual devices. Each entry is ID (2 bytes),
            // type (2 bytes), protocol (1 byte), name length (1 byte) and name characters (2 bytes
            // each, low first). Example: device 1024 named "AB" adds 0, 4, type low, type high,
            // protocol, 2, 65, 0, 66, 0.
            ushort ReqUSID = 0;
            string sDeviceTag = "";
            ushort ReqUSType = 0;

            foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
            {
                //----

                cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                //----

                ReqUSID = cDeviceProperty.usID;

                arrayDeviceList.Add((byte)(ReqUSID % 256));

                arrayDeviceList.Add((byte)(ReqUSID / 256));

                //----

                ReqUSType = (ushort)cDeviceProperty.enDeviceType;

                arrayDeviceList.Add((byte)(ReqUSType % 256));

                arrayDeviceList.Add((byte)(ReqUSType / 256));

                arrayDeviceList.Add((byte)cDeviceProperty.enCommunicationProtocol);

                //----

                sDeviceTag = cDeviceProperty.sDeviceName;

                arrayDeviceList.Add((byte)(sDeviceTag.Length));

                foreach (char cc in sDeviceTag)
                {
                    arrayDeviceList.Add((byte)(cc % 256));

                    arrayDeviceList.Add((byte)(cc / 256));

                    Application.DoEvents();
                }

                Application.DoEvents();
            }

            //----

            foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
            {
                //----

                cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                //----

                ReqUSID = cVirtualDeviceProperty.usID;

                arrayDeviceList.Add((byte)(ReqUSID % 256));

                arrayDeviceList.Add((byte)(ReqUSID / 256));

                //----

                ReqUSType = (ushort)cVirtualDeviceProperty.enDeviceType;

                // Virtual devices add the same fields, with the VirtualDevice type and the None
                // protocol set at registration.
                arrayDeviceList.Add((byte)(ReqUSType % 256));

                arrayDeviceList.Add((byte)(ReqUSType / 256));

                arrayDeviceList.Add((byte)cVirtualDeviceProperty.enCommunicationProtocol);

                //----

                sDeviceTag = cVirtualDeviceProperty.sDeviceName;

                arrayDeviceList.Add((byte)(sDeviceTag.Length));

                foreach (char cc in sDeviceTag)
                {
                    arrayDeviceList.Add((byte)(cc % 256));

                    arrayDeviceList.Add((byte)(cc / 256));

                    Application.DoEvents();
                }

                Application.DoEvents();
            }

            //----

            byte[] byDeviceList = new byte[arrayDeviceList.Count];

            arrayDeviceList.ReadAll().CopyTo(byDeviceList, 0);

            //----

            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.usTransmitterID = usDeviceListID;

            // Transmitter 508 marks the packet as a pushed device list.
            cCalviTroPacket.byData = new CARRAYLIST(byDeviceList);

            //----                            

            if (cCalviTroPacket.CompositePacket() == true)
            {
                //----

                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                oAppResClient.bDataReadyForClient = true;

                //----

                if ((sIP == "") || (usPort == 0))
                {
                    // An empty IP or a zero port selects every registered client. Otherwise only
                    // the given endpoint receives the list, whether registered or not.
                    foreach (System.Collections.DictionaryEntry item in htClientConnection)
                    {
                        //----

                        cClientProperty cClientProperty = (cClientProperty)item.Value;

                        oAppResClient.sIP = cClientProperty.sIP;
                        oAppResClient.nPort = cClientProperty.usPort;
                        oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                        ResponseEvent(oAppResClient);

                        Application.DoEvents();
                    }
                }
                else
                {
                    oAppResClient.sIP = sIP;
                    oAppResClient.nPort = usPort;
                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                    ResponseEvent(oAppResClient);

                    Application.DoEvents();
                }
            }
            else
            {
                //----

                LogError("Error on compositting packet.");
            }
        }

        //----

        private void SendRefreshCameraList()
        {
            // Like the device list, empty IP and port 0 mean every client.
            SendRefreshCameraList("", 0, false);
        }

        //----

        private void SendRefreshCameraList(string sIP, ushort usPort)
        {
            SendRefreshCameraList(sIP, usPort, false);
        }

        //----

        private void SendRefreshCameraList(string sIP, ushort usPort, bool bSendToDevice)
        {
            //----

            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.usTransmitterID = usRefreshCameraListID;            

            //----                            

            if (cCalviTroPacket.CompositePacket() == true)
            {
                //----

                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                // The refresh packet carries no data; only its transmitter 507 tells receivers
                // what it means. Devices are not sent it.
                oAppResClient.bDataReadyForClient = true;

                //----

                if ((sIP == "") || (usPort == 0))
                {
                    foreach (System.Collections.DictionaryEntry item in htClientConnection)
                    {
                        //----

                        cClientProperty cClientProperty = (cClientProperty)item.Value;

                        oAppResClient.sIP = cClientProperty.sIP;
                        oAppResClient.nPort = cClientProperty.usPort;
                        oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                        ResponseEvent(oAppResClient);

                        Application.DoEvents();
                    }
                }
                else
                {
                    oAppResClient.sIP = sIP;
                    oAppResClient.nPort = usPort;
                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                    ResponseEvent(oAppResClient);

                    Application.DoEvents();
                }
            }
            else
            {
                //----

                LogError("Error on compositting packet.");
            }
        }

        //----

        public void DataFromDeviceReceived(string sDeviceName, Byte[] byData)
        {
            //----
            
            CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();

            //----

            cCalviTroPacket.byPacket = new CARRAYLIST(byData);

            //----

            if (cCalviTroPacket.ExtractPacket() == true)
            {
                // The sender is identified by device name rather than address. Every reply to it
                // is a device response carrying the packet object and that name.
                if (cCalviTroPacket.usTransmitterID >= usFirstNetworkID)
                {
                    //----

                    bool bTransmitterExist = false;

                    //----

                    if (cCalviTroPacket.usTransmitterID == usResolveTransmitterID)
                    {
                        //----

                        object objSndKey = (sDeviceName.Trim());

                        // A resolve request takes the ID registered under the trimmed device name.
                        object objSndValue = null;

                        //----

                        if (htDeviceConnection.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----

                            cCalviTroPacket.usTransmitterID = ((cDeviceProperty)objSndValue).usID;

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == true)
                            {
                                //----
                                
                                bTransmitterExist = true;
                            }
                            else
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                        }
                    }
                    else
                    {
                        //----

                        object objSndKey = cCalviTroPacket.usTransmitterID;

                        // An explicit transmitter must be a registered device ID for the packet to
                        // be routed.
                        object objSndValue = null;

                        //----

                        if (htDeviceConnectionByID.Value(objSndKey, ref objSndValue) == true)
                        {
                            //----
                            
                            bTransmitterExist = true;
                        }
                    }

                    //----

                    if (bTransmitterExist == true)
                    {
                        // Broadcasts to 65535 and 65534 skip the sending device by ID. Clients and
                        // virtual devices all receive device broadcasts.
                        switch(cCalviTroPacket.usReceiverID)
                        {
                            case usBroadcastToDevice:
                                {
                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    if (cDeviceProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        //----

                                        oAppResDevice.sDeviceName = cDeviceProperty.sDeviceName;
                                        oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                        ResponseEvent(oAppResDevice);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //----

                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                oAppResClient.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    //----

                                    oAppResClient.sIP = cClientProperty.sIP;
                                    oAppResClient.nPort = cClientProperty.usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //----

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    //----

                                    oAppResVirualDevice.sIP = cVirtualDeviceProperty.sIP;
                                    oAppResVirualDevice.nPort = cVirtualDeviceProperty.usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;
                                }

                            // Receiver 65534 reaches the other devices and every virtual device,
                            // and no clients.
                            case usBroadcastToVirtualDevice:

                                #region "BroadcastToDevice"

                                //----                                

                                CApplicationCommunicationResponse oAppResDevice2 = new CApplicationCommunicationResponse();

                                oAppResDevice2.bDataReadyForDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    //----

                                    if (cDeviceProperty.usID != cCalviTroPacket.usTransmitterID)
                                    {
                                        oAppResDevice2.sDeviceName = cDeviceProperty.sDeviceName;
                                        oAppResDevice2.cCalviTroPacket = cCalviTroPacket;

                                        ResponseEvent(oAppResDevice2);
                                    }

                                    Application.DoEvents();
                                }

                                //----

                                #endregion

                                //--

                                #region "BroadcastToVirtualDevice"

                                //----

                                CApplicationCommunicationResponse oAppResVirualDevice2 = new CApplicationCommunicationResponse();

                                oAppResVirualDevice2.bDataReadyForVirtualDevice = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htVirtualDeviceConnection)
                                {
                                    //----

                                    cVirtualDeviceProperty cVirtualDeviceProperty = (cVirtualDeviceProperty)item.Value;

                                    //----

                                    oAppResVirualDevice2.sIP = cVirtualDeviceProperty.sIP;
                                    oAppResVirualDevice2.nPort = cVirtualDeviceProperty.usPort;
                                    oAppResVirualDevice2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;

                            // Receiver 65533 reaches every client.
                            case usBroadcastToClient:
                                #region "BroadcastToClient"

                                //----

                                CApplicationCommunicationResponse oAppResClient2 = new CApplicationCommunicationResponse();

                                oAppResClient2.bDataReadyForClient = true;

                                //----

                                foreach (System.Collections.DictionaryEntry item in htClientConnection)
                                {
                                    //----

                                    cClientProperty cClientProperty = (cClientProperty)item.Value;

                                    //----

                                    oAppResClient2.sIP = cClientProperty.sIP;
                                    oAppResClient2.nPort = cClientProperty.usPort;
                                    oAppResClient2.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient2);

                                    Application.DoEvents();
                                }

                                //----

                                #endregion
                                
                                break;

                            default:

                                // Single-receiver lookup order is devices, then virtual devices,
                                // then clients; a device may address itself.
                                object objDstKey = cCalviTroPacket.usReceiverID;

                                object objDstValue = null;

                                //----

                                if (htDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Device"

                                    //----

                                    CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                    oAppResDevice.bDataReadyForDevice = true;

                                    oAppResDevice.sDeviceName = objDstValue.ToString().Trim();
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htVirtualDeviceConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To VirtualDevice"

                                    //----

                                    CApplicationCommunicationResponse oAppResVirualDevice = new CApplicationCommunicationResponse();

                                    oAppResVirualDevice.bDataReadyForVirtualDevice = true;

                                    oAppResVirualDevice.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResVirualDevice.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResVirualDevice.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResVirualDevice);

                                    Application.DoEvents();

                                    //----

                                    #endregion
                                    
                                    break;
                                }

                                if (htClientConnectionByID.Value(objDstKey, ref objDstValue) == true)
                                {
                                    //----

                                    #region "Data To Client"

                                    //----

                                    CApplicationCommunicationResponse oAppResClient = new CApplicationCommunicationResponse();

                                    oAppResClient.bDataReadyForClient = true;

                                    oAppResClient.sIP = ((CIPPort)objDstValue).sIP;
                                    oAppResClient.nPort = ((CIPPort)objDstValue).usPort;
                                    oAppResClient.byData = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());

                                    //----

                                    ResponseEvent(oAppResClient);

                                    Application.DoEvents();
                                    
                                    //----

                                    #endregion
                                    
                                    break;
                                }
                                
                                //----

                                #region "Error Receiver Not Exist"

                                //----

                                cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorReceiverNotExist;

                                // Error replies to a device go back under the sender's own name,
                                // with transmitter 1023.
                                cCalviTroPacket.SwapTransmission();

                                cCalviTroPacket.usTransmitterID = usApplicationID;

                                //----
                                
                                if (cCalviTroPacket.CompositePacket() == false)
                                {
                                    //----

                                    LogError("Error on compositting packet.");
                                }
                                else
                                {
                                    //----

                                    #region "Error Receiver Not Exist"
                                    
                                    CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                    oAppResDevice.bDataReadyForDevice = true;

                                    oAppResDevice.sDeviceName = sDeviceName;
                                    oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                    ResponseEvent(oAppResDevice);

                                    Application.DoEvents();

                                    #endregion
                                }

                                #endregion

                                break;
                        }
                        
                    }
                    else
                    {
                        //----

                        #region "Error Transmitter Not Exist"

                        //----

                        cCalviTroPacket.enResponseID = CCalviTroPacket.CalviTroResponse.ErrorTransmitterNotExist;

                        // The transmitter-not-exist reply also returns under the name the bytes
                        // arrived with, even when that name is not registered.
                        cCalviTroPacket.SwapTransmission();

                        cCalviTroPacket.usTransmitterID = usApplicationID;

                        //----
                        
                        if (cCalviTroPacket.CompositePacket() == false)
                        {
                            //----

                            LogError("Error on compositting packet.");
                        }
                        else
                        {
                            //----

                            #region "Error Transmitter Not Exist"

                            CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                            oAppResDevice.bDataReadyForDevice = true;

                            oAppResDevice.sDeviceName = sDeviceName;
                            oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                            ResponseEvent(oAppResDevice);

                            Application.DoEvents();

                            #endregion
                        }

                        #endregion
                    }
                }
                else
                {
                    // Command replies to a device include a client list for 1022, built with the
                    // same entry layout as the other handlers.
                    switch(cCalviTroPacket.usTransmitterID)
                    {
                        case usApplicationID:
                            #region "Sent Greeting Message"

                            //----

                            byte[] byGreeting = new byte[2];

                            //----

                            object objKey = (sDeviceName.Trim());

                            object objValue = null;

                            //----

                            if (htDeviceConnection.Value(objKey, ref objValue) == true)
                            {
                                //----
                                
                                byGreeting[0] = (byte)(((cDeviceProperty)objValue).usID % 256);
                                // The greeting gives the device its own ID, low byte first, or 0,
                                // 0 for an unknown name.
                                byGreeting[1] = (byte)(((cDeviceProperty)objValue).usID / 256);
                            }

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byGreeting);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                oAppResDevice.sDeviceName = sDeviceName;
                                oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                ResponseEvent(oAppResDevice);

                                Application.DoEvents();
                            }

                            #endregion

                            break;

                        case usClientListRequestID:

                            //----

                            #region "Sent ClientList"

                            //----

                            CARRAYLIST arrayClient = new CARRAYLIST();

                            ushort usClientID = 0;

                            string sClientIP = "";

                            foreach (System.Collections.DictionaryEntry item in htClientConnection)
                            {
                                //----

                                cClientProperty cClientProperty = (cClientProperty)item.Value;

                                //----

                                usClientID = cClientProperty.usID;

                                arrayClient.Add((byte)(usClientID % 256));

                                arrayClient.Add((byte)(usClientID / 256));

                                //----

                                sClientIP = cClientProperty.sIP;

                                arrayClient.Add((byte)(sClientIP.Length));

                                foreach (char cc in sClientIP)
                                {
                                    arrayClient.Add((byte)(cc % 256));

                                    arrayClient.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byClientList = new byte[arrayClient.Count];

                            arrayClient.ReadAll().CopyTo(byClientList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byClientList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                oAppResDevice.sDeviceName = sDeviceName;
                                oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                ResponseEvent(oAppResDevice);

                                Application.DoEvents();
                            }

                            #endregion
                            
                            break;

                        case usDeviceListRequestID:

                            //----

                            #region "Sent DeviceList"

                            //----

                            CARRAYLIST arrayDeviceList = new CARRAYLIST();

                            ushort usDeviceID = 0;

                            string sDeviceTag = "";

                            ushort usDeviceType = 0;

                            // Only physical devices are listed, as in the other handlers'
                            // device-list replies.
                            foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                            {
                                //----

                                cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                //----

                                usDeviceID = cDeviceProperty.usID;

                                arrayDeviceList.Add((byte)(usDeviceID % 256));

                                arrayDeviceList.Add((byte)(usDeviceID / 256));

                                //----

                                usDeviceType = (ushort)cDeviceProperty.enDeviceType;

                                arrayDeviceList.Add((byte)(usDeviceType % 256));

                                arrayDeviceList.Add((byte)(usDeviceType / 256));

                                arrayDeviceList.Add((byte)cDeviceProperty.enCommunicationProtocol);

                                //----

                                sDeviceTag = cDeviceProperty.sDeviceName;

                                arrayDeviceList.Add((byte)(sDeviceTag.Length));

                                foreach (char cc in sDeviceTag)
                                {
                                    arrayDeviceList.Add((byte)(cc % 256));

                                    arrayDeviceList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                Application.DoEvents();
                            }

                            //----

                            byte[] byDeviceList = new byte[arrayDeviceList.Count];

                            arrayDeviceList.ReadAll().CopyTo(byDeviceList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byDeviceList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                oAppResDevice.sDeviceName = sDeviceName;
                                oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                ResponseEvent(oAppResDevice);

                                Application.DoEvents();
                            }

                            #endregion

                            break;

                        case usCameraListRequestID:

                            #region "Sent Camera List"

                            //----

                            CARRAYLIST arrayCameraList = new CARRAYLIST();

                            string sCameraTag = "";

                            ushort usCameraID = 0;

                            // Camera entries follow the layout described in the client handler.
                            foreach (System.Collections.DictionaryEntry item in htCameraConnection)
                            {
                                //----

                                cCameraProperty cCameraProperty = (cCameraProperty)item.Value;

                                //----

                                usCameraID = cCameraProperty.usID;

                                arrayCameraList.Add((byte)(usCameraID % 256));

                                arrayCameraList.Add((byte)(usCameraID / 256));

                                //----

                                sCameraTag = cCameraProperty.sCameraName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                //----

                                #region "Security"

                                sCameraTag = cCameraProperty.sDomain;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sUserName;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sPassword;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                //----

                                #region "Proxy"

                                arrayCameraList.Add((cCameraProperty.bUseProxy == true) ? (byte)1 : (byte)0);

                                arrayCameraList.Add((cCameraProperty.bBypassOnLocal == true) ? (byte)1 : (byte)0);

                                sCameraTag = cCameraProperty.sProxyAddress;

                                arrayCameraList.Add((byte)(sCameraTag.Length));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sBypassList;

                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                sCameraTag = cCameraProperty.sURI;

                                arrayCameraList.Add((byte)(sCameraTag.Length % 256));

                                arrayCameraList.Add((byte)(sCameraTag.Length / 256));

                                foreach (char cc in sCameraTag)
                                {
                                    arrayCameraList.Add((byte)(cc % 256));

                                    arrayCameraList.Add((byte)(cc / 256));

                                    Application.DoEvents();
                                }

                                #endregion

                                Application.DoEvents();
                            }

                            //----

                            byte[] byCameraList = new byte[arrayCameraList.Count];

                            arrayCameraList.ReadAll().CopyTo(byCameraList, 0);

                            //----

                            cCalviTroPacket.byData = new CARRAYLIST(byCameraList);

                            //----                            

                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                oAppResDevice.sDeviceName = sDeviceName;
                                oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                ResponseEvent(oAppResDevice);

                                Application.DoEvents();
                            }

                            #endregion
                            
                            break;

                        // Unknown command codes are echoed back to the device unchanged.
                        default:
                            //----
                            
                            if (cCalviTroPacket.CompositePacket() == false)
                            {
                                //----

                                LogError("Error on compositting packet.");
                            }
                            else
                            {
                                //----
                                
                                CApplicationCommunicationResponse oAppResDevice = new CApplicationCommunicationResponse();

                                oAppResDevice.bDataReadyForDevice = true;

                                oAppResDevice.sDeviceName = sDeviceName;
                                oAppResDevice.cCalviTroPacket = cCalviTroPacket;

                                ResponseEvent(oAppResDevice);

                                Application.DoEvents();
                            }
                            break;
                    }
                }
            }
        }
        
        #endregion

        #region  "Private Methods to Working Jobs"

        //----

        private void UpdateWorkingJobs()
        {
            //----

            syncEvents = new CSyncEvents();
        }

        //----

        private void mcsjc_ResponseEvent(CApplicationCommunicationResponse response)
        {
            //----

            this.ResponseEvent(response);

            //----

            Application.DoEvents();
        }

        //----

        public class CApplicationCommunicationResponse
        {
            //----

            public volatile bool bDataReadyForDevice;

            /// <summary>
            /// Handlers pick an action from the flags. bDataReadyForDevice goes with sDeviceName
            /// and cCalviTroPacket. bDataReadyForClient or bDataReadyForVirtualDevice goes with
            /// sIP, nPort and byData. The three connection flags come from the monitoring thread
            /// with only sDeviceName set.
            /// </summary>
            public volatile bool bEstablishConnection;

            public volatile bool bReleaseConnection;

            public volatile bool bDataReadyForClient;

            //----

            public volatile bool bDataReadyForVirtualDevice;

            /// <summary>
            /// Raised when a Connected device has a recorded failure and its last primitive is not
            /// DL_CONNECT.
            /// </summary>
            public volatile bool bForceToDisconnect;

            //----

            public volatile string sDeviceName;

            public volatile CCalviTroPacket cCalviTroPacket;

            //----

            public volatile string sIP;

            /// <summary>
            /// The port is widened to int from the ushort the class keeps.
            /// </summary>
            public volatile int nPort;

            public volatile CARRAYLIST byData;

            //----

            public CApplicationCommunicationResponse()
            {
                // Starting from Reset leaves every flag false, the strings empty and the
                // references null.
                Reset();
            }

            //----

            public void Reset()
            {
                //----
                
                bDataReadyForDevice = false;

                bEstablishConnection = false;

                bReleaseConnection = false;

                bDataReadyForClient = false;

                //----

                bDataReadyForVirtualDevice = false;

                bForceToDisconnect = false;

                //----

                sDeviceName = "";

                cCalviTroPacket = null;

                //----

                sIP = "";

                nPort = 0;

                // The monitoring thread reuses one instance, so Reset must clear the previous
                // request's flag before the next one is set.
                byData = null;
            }
        }

        //----

        public delegate void ResponseEventDelegate(CApplicationCommunicationResponse response);
        /// <summary>
        /// Raised for every outgoing message. A handler receives objects that the routing loops and
        /// the monitoring thread reuse, so it must copy anything it keeps past the call.
        /// </summary>
        public event ResponseEventDelegate ResponseEvent;

        //----

        private class CMonitorConnectionStateJobClass
        {
            //----

            private CSyncEvents _syncEvents;
            /// <summary>
            /// The same table instance as the owner's htDeviceConnection; it is locked while being
            /// scanned.
            /// </summary>
            private CHASHTABLE htDeviceConnection;

            //----

            private bool bPauseState;

            //----

            private System.Threading.EventWaitHandle _eventAck;
            /// <summary>
            /// Signalling either of these events only ends the current wait early.
            /// </summary>
            private System.Threading.EventWaitHandle _eventNack;

            //----

            private System.Threading.WaitHandle[] _eventArray;

            //----

            public int nTimeBetweenAttempts;

            //----

            #region  "Response Event"

            //----

            public event ResponseEventDelegate ResponseEvent;

            //----

            #endregion

            //----

            public CMonitorConnectionStateJobClass(CSyncEvents syncEvents,
                                                   CHASHTABLE htDeviceConnectionValue)
            {
                //----

                try
                {
                    //----

                    _syncEvents = syncEvents;

                    htDeviceConnection = htDeviceConnectionValue;

                    //----

                    nTimeBetweenAttempts = 5000;

                    //----

                    bPauseState = false;

                    //----

                    _eventAck = new System.Threading.AutoResetEvent(false);

                    _eventNack = new System.Threading.AutoResetEvent(false);

                    //----

                    _eventArray = new System.Threading.WaitHandle[5];

                    // The array's order fixes the indexes the loop switches on: 0 ack, 1 nack, 2
                    // exit, 3 pause, 4 resume.
                    _eventArray[0] = _eventAck;

                    _eventArray[1] = _eventNack;

                    // The three shared events are reset here, so a pause, resume or exit signalled
                    // before the job existed is not seen.
                    syncEvents.ExitThreadEvent.Reset();

                    _eventArray[2] = syncEvents.ExitThreadEvent;

                    syncEvents.ServicePausedEvent.Reset();

                    _eventArray[3] = syncEvents.ServicePausedEvent;

                    syncEvents.ServiceResumedEvent.Reset();

                    _eventArray[4] = syncEvents.ServiceResumedEvent;
                }
                catch (Exception ex)
                {
                    // Construction errors go to the job's own logger, which ignores the service
                    // options.
                    LogError(ex.ToString());
                }
            }

            //----

            public void MonitorConnection()
            {
                //----

                try
                {
                    // One response object serves every request the loop raises; Reset before each
                    // use clears the previous flags.
                    CApplicationCommunicationResponse oAppRes = new CApplicationCommunicationResponse();

                    bool bExitThread = false;

                    //----

                    while (bExitThread == false)
                    {
                        // While paused the scan is skipped but the wait still runs, so resume and
                        // exit are still handled.
                        if (bPauseState == false)
                        {
                            //----

                            System.Windows.Forms.Application.DoEvents();

                            // The table is locked for the whole scan, including the ResponseEvent
                            // calls, so code on another thread that locks the same table waits
                            // until the scan ends.
                            lock (htDeviceConnection)
                            {
                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    // Decision table per device. Connected with DL_CONNECT:
                                    // nothing. Connected with anything else: forced disconnect if
                                    // a failure was counted, otherwise a connect request. Any
                                    // other state with DL_DISCONNECT: nothing. Any other state
                                    // with anything else: a release request.
                                    switch (cDeviceProperty.enCurrentState)
                                    {
                                        case CommunicationCurrentState.Connected:

                                            switch (cDeviceProperty.enPrimitiveName)
                                            {
                                                case PrimitiveName.DL_CONNECT:

                                                    break;

                                                case PrimitiveName.DL_DISCONNECT:
                                                default:

                                                    // The counted failure is cleared as the forced
                                                    // disconnect is raised. One DL_DISCONNECT therefore
                                                    // causes one forced disconnect, and if nothing else
                                                    // changes the next pass requests a connection
                                                    // instead.
                                                    if (cDeviceProperty.nProtocolFailedCounter > 0)
                                                    {
                                                        //----

                                                        cDeviceProperty.nProtocolFailedCounter = 0;

                                                        //----

                                                        oAppRes.Reset();

                                                        oAppRes.sDeviceName = cDeviceProperty.sDeviceName;

                                                        oAppRes.bForceToDisconnect = true;

                                                        //----

                                                        ResponseEvent(oAppRes);

                                                        Application.DoEvents();
                                                    }
                                                    else
                                                    {
                                                        //----

                                                        oAppRes.Reset();

                                                        oAppRes.sDeviceName = cDeviceProperty.sDeviceName;

                                                        // This request repeats at every wakeup while the
                                                        // device stays Connected without a recorded
                                                        // DL_CONNECT.
                                                        oAppRes.bEstablishConnection = true;

                                                        //----

                                                        ResponseEvent(oAppRes);

                                                        Application.DoEvents();
                                                    }

                                                    break;
                                            }

                                            break;

                                        // default is grouped with the named states, so every state
                                        // other than Connected, including unnamed values, takes
                                        // this branch.
                                        default:
                                        case CommunicationCurrentState.Disconnected:
                                        case CommunicationCurrentState.Connecting:
                                        case CommunicationCurrentState.Failed:
                                        case CommunicationCurrentState.NegotiatingProtocol:
                                        case CommunicationCurrentState.ProtocolNegotiated:

                                            switch (cDeviceProperty.enPrimitiveName)
                                            {
                                                // A device that is not connected and whose last
                                                // primitive was DL_DISCONNECT needs nothing.
                                                case PrimitiveName.DL_DISCONNECT:
                                                    break;

                                                case PrimitiveName.DL_CONNECT:
                                                default:

                                                    //----

                                                    oAppRes.Reset();

                                                    oAppRes.sDeviceName = cDeviceProperty.sDeviceName;

                                                    // Any primitive other than DL_DISCONNECT asks for a
                                                    // release. This repeats each pass until the
                                                    // primitive changes or the device becomes Connected.
                                                    oAppRes.bReleaseConnection = true;

                                                    //----

                                                    ResponseEvent(oAppRes);

                                                    Application.DoEvents();

                                                    break;
                                            }

                                            break;
                                    }
                                    

                                    //----

                                    Application.DoEvents();
                                }
                            }
                        }

                        System.Windows.Forms.Application.DoEvents();

                        //----
                        
                        switch (System.Threading.WaitHandle.WaitAny(_eventArray, nTimeBetweenAttempts, true))
                        {
                            // WaitAny blocks for up to nTimeBetweenAttempts milliseconds (5000 by
                            // default) and returns the index of a signalled handle, or
                            // WaitHandle.WaitTimeout. A timeout matches no case and just starts
                            // the next scan.
                            case 0: //_eventAck:
                                break;

                            case 1: //_eventNack:
                                break;

                            // Exit ends the loop after this switch, and the thread returns from
                            // MonitorConnection.
                            case 2: //_eventExitThread:

                                //----

                                bExitThread = true;

                                break;

                            // Pausing sets the local flag and clears every failed-protocol
                            // counter, so failures seen before the pause do not force a disconnect
                            // afterwards.
                            case 3: //_eventPause:

                                //----

                                bPauseState = true;

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    //----

                                    cDeviceProperty.nProtocolFailedCounter = 0;
                                }

                                break;

                            // Resume clears the counters again, so a DL_DISCONNECT recorded during
                            // the pause does not trigger a forced disconnect on the first scan.
                            case 4: //_eventResume:

                                //----

                                bPauseState = false;

                                foreach (System.Collections.DictionaryEntry item in htDeviceConnection)
                                {
                                    //----

                                    cDeviceProperty cDeviceProperty = (cDeviceProperty)item.Value;

                                    //----

                                    cDeviceProperty.nProtocolFailedCounter = 0;
                                }

                                break;
                        }

                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the monitoring loop; it is only logged, and the thread
                    // finishes.
                    LogError(ex.ToString());
                }
            }

            //----

            private void LogError(string sMessage)
            {
                try
                {
                    // Writes to the local machine's Application log under the application-layer
                    // source with event ID 100, whatever the service options say. Any failure,
                    // such as a source that cannot be registered, is swallowed.
                    using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService.ApplicationLayer"))
                    {
                        eventLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 100);
                    }
                }
                catch { }
            }
        }

        #endregion

        #region "Public Methods to Handle The Thread Log"

        //----

        public void LogError(string sMessage)
        {
            //----

            RefreshServiceOptions();

            //----

            if (_CServiceOptions.bLogErrors == true)
            {
                // The options file is re-read on every call, so logging switches take effect
                // without a restart. Entries here use event ID 1; the monitoring job's use 100.
                try
                {
                    using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService.ApplicationLayer"))
                    {
                        eventLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
                    }
                }
                catch { }
            }
        }

        //----

        public void LogWarning(string sMessage)
        {
            //----

            RefreshServiceOptions();

            //----

            if (_CServiceOptions.bLogWarnings == true)
            {
                // Warnings follow the same re-read and swallow rules, gated by bLogWarnings.
                try
                {
                    using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService.ApplicationLayer"))
                    {
                        eventLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning, 1);
                    }
                }
                catch { }
            }
        }

        //----

        public void LogInformation(string sMessage)
        {
            //----

            RefreshServiceOptions();

            //----

            if (_CServiceOptions.bLogInformations == true)
            {
                // Informational entries are gated by bLogInformations.
                try
                {
                    using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService.ApplicationLayer"))
                    {
                        eventLog.WriteEntry(sMessage.Trim(), EventLogEntryType.Information, 1);
                    }
                }
                catch { }
            }
        }

        #endregion

        #region "Private Methods And Variables To Handle Service Options"

        //----

        private CServiceOptions _CServiceOptions;

        //----

        private void UpdateServiceOptions()
        {
            //----

            _CServiceOptions = new CServiceOptions();

            //----

            RefreshServiceOptions();
        }

        //----

        private void RefreshServiceOptions()
        {
            //----

            CServiceCommon cServiceCommon = new CServiceCommon();

            //----

            object objRet = null;

            //----

            if (cServiceCommon.CheckServiceOptionsFileExist(Application.StartupPath, ref objRet) == true)
            {
                //----

                if (!cServiceCommon.ReadServiceOptionsFile(Application.StartupPath, _CServiceOptions, ref objRet))
                {
                    //----

                    if (objRet.ToString().Trim().Length > 0)
                    {
                        //----

                        try
                        {
                            // RefreshServiceOptions fills the one object the constructor created
                            // through UpdateServiceOptions. Errors about the options file go to
                            // the service's base event source rather than the application-layer
                            // one, and only when the returned message is non-empty.
                            using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService"))
                            {
                                eventLog.WriteEntry(objRet.ToString().Trim(), EventLogEntryType.Error, 1);
                            }
                        }
                        catch { }
                    }
                }
            }
            else
            {
                //----

                if (objRet.ToString().Trim().Length > 0)
                {
                    //----

                    try
                    {
                        // A missing options file is reported the same way, and _CServiceOptions
                        // keeps the values it already had.
                        using (EventLog eventLog = new EventLog("Application", ".", "PADevicesService"))
                        {
                            eventLog.WriteEntry(objRet.ToString().Trim(), EventLogEntryType.Error, 1);
                        }
                    }
                    catch { }
                }
            }
        }

        #endregion


    }
}
