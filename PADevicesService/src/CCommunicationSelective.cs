/*
 * Keeps one protocol object per trimmed device name, forwards connection, send and receive calls
 * to it by name, and passes every device's responses out through one ResponseEvent. Devices are
 * registered with AddNewConnection. Only devices using CustomizedLAP_D get a LAPD protocol
 * instance, whose data link layer starts at registration and whose connection can be established
 * or released. Other protocols answer locally: they turn incoming bytes into composed packets, or
 * echo outgoing data back as transparency data. Stop, Pause and Resume act on every registered
 * device, and the logging helpers reread the options file before each write to decide whether to
 * log.
 */
namespace PADevicesService
{
    using global::PADeviceServiceCommon;
    using global::SoltaBex;
    using global::PALAPDProtocol;
    using System;
    using System.Collections;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Forms;

    public class CCommunicationSelective
    {
        /// <summary>
        /// Keyed by the trimmed device name, with CProtocol values, so every lookup must trim the
        /// name the same way.
        /// </summary>
        private CHASHTABLE htDeviceProtocolList;
        /// <summary>
        /// Holds the logging switches; RefreshServiceOptions refills this same instance, so it must
        /// exist before any Log method runs.
        /// </summary>
        private CServiceOptions _CServiceOptions;
        /// <summary>
        /// Options are loaded before the table is created, and the table starts empty.
        /// </summary>
        public CCommunicationSelective()
        {
            this.UpdateServiceOptions();
            this.UpdateWorkingJobs();
        }

        public void Dispose()
        {
        }

        public void Start()
        {
            try
            {
                // Entries are dropped without DisposeProtocol being called on them, so devices
                // must be added again after Start.
                this.htDeviceProtocolList.Clear();
            }
            catch (Exception exception)
            {
                this.LogError(exception.ToString());
            }
        }

        public void Stop()
        {
            try
            {
                // Every connection is released before any protocol is disposed; an exception is
                // logged and ends the whole sequence, so later entries then stay undisposed and
                // the table is not cleared.
                this.ReleaseConnection();
                Application.DoEvents();
                foreach (DictionaryEntry entry in this.htDeviceProtocolList)
                {
                    CProtocol protocol = (CProtocol)entry.Value;
                    protocol.DisposeProtocol();
                    Application.DoEvents();
                }
                this.htDeviceProtocolList.Clear();
            }
            catch (Exception exception)
            {
                this.LogError(exception.ToString());
            }
        }

        public void Pause()
        {
            try
            {
                // Devices stay registered, so Resume re-establishes the same set.
                this.ReleaseConnection();
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.LogError(exception.ToString());
            }
        }

        public void Resume()
        {
            try
            {
                this.EstablishConnection();
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.LogError(exception.ToString());
            }
        }

        private void UpdateWorkingJobs()
        {
            // Replaces the table rather than clearing it; only the constructor calls this.
            this.htDeviceProtocolList = new CHASHTABLE();
        }

        public void AddNewConnection(string sDeviceName, CommunicationProtocol enCommunicationProtocol)
        {
            // A name already present after trimming is ignored, so the first protocol choice wins:
            // adding " A " and then "A" keeps one entry. The protocol stores and reports the
            // untrimmed name.
            object key = sDeviceName.Trim();
            if (!this.htDeviceProtocolList.ContainsKey(key))
            {
                CProtocol cProtocol = new CProtocol(sDeviceName, enCommunicationProtocol);
                // Routes this device's responses into the shared ResponseEvent of the outer class.
                cProtocol.ResponseEvent += new ResponseEventDelegate(this.cProtocol_ResponseEvent);
                this.htDeviceProtocolList.Add(key, cProtocol);
            }
        }

        public void EstablishConnection(string sDeviceName)
        {
            object key = sDeviceName.Trim();
            object oProtocol = null;
            // An unknown name does nothing; the other per-device methods below use the same
            // lookup.
            if (this.htDeviceProtocolList.Value(key, ref oProtocol))
            {
                ((CProtocol)oProtocol).EstablishConnection();
                Application.DoEvents();
            }
        }

        public void EstablishConnection()
        {
            foreach (DictionaryEntry entry in this.htDeviceProtocolList)
            {
                CProtocol protocol = (CProtocol)entry.Value;
                // For devices that are not LAPD, this only pumps the message loop.
                protocol.EstablishConnection();
                Application.DoEvents();
            }
        }

        private void cProtocol_ResponseEvent(CCommunicationResponse response)
        {
            // Runs synchronously on whatever thread the protocol raised its event on, before the
            // message loop is pumped.
            this.ResponseEvent(response);
            Application.DoEvents();
        }

        public void DeleteExistConnection(string sDeviceName)
        {
            object key = sDeviceName.Trim();
            object oProtocol = null;
            if (this.htDeviceProtocolList.Value(key, ref oProtocol))
            {
                ((CProtocol)oProtocol).DisposeProtocol();
                Application.DoEvents();
                this.htDeviceProtocolList.Remove(key);
            }
        }

        public void ReleaseConnection(string sDeviceName)
        {
            object key = sDeviceName.Trim();
            object oProtocol = null;
            if (this.htDeviceProtocolList.Value(key, ref oProtocol))
            {
                ((CProtocol)oProtocol).ReleaseConnection();
                Application.DoEvents();
            }
        }

        public void ReleaseConnection()
        {
            foreach (DictionaryEntry entry in this.htDeviceProtocolList)
            {
                CProtocol protocol = (CProtocol)entry.Value;
                protocol.ReleaseConnection();
                Application.DoEvents();
            }
        }

        public void SendPacket(string sDeviceName, CCalviTroPacket cCalviTroPacket)
        {
            object key = sDeviceName.Trim();
            object oProtocol = null;
            if (this.htDeviceProtocolList.Value(key, ref oProtocol))
            {
                ((CProtocol)oProtocol).SendPacket(cCalviTroPacket);
                Application.DoEvents();
            }
        }

        public void ReceiveTransparency(string sDeviceName, byte[] byData)
        {
            object key = sDeviceName.Trim();
            object oProtocol = null;
            if (this.htDeviceProtocolList.Value(key, ref oProtocol))
            {
                ((CProtocol)oProtocol).ReceiveTransparency(byData);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Carries responses from all devices; subscribers tell them apart by sDeviceName.
        /// </summary>
        public event ResponseEventDelegate ResponseEvent;

        public void LogError(string sMessage)
        {
            // Rereads the options file on every call, so a changed switch takes effect on the next
            // message; failures to write to the event log are swallowed.
            this.RefreshServiceOptions();
            if (this._CServiceOptions.bLogErrors)
            {
                try
                {
                    // Uses a different event source than RefreshServiceOptions, which logs under
                    // the plain service name.
                    using (EventLog log = new EventLog("Application", ".", "PADevicesService.OldVersionCommunication"))
                    {
                        log.WriteEntry(sMessage.Trim(), EventLogEntryType.Error, 1);
                    }
                }
                catch
                {
                }
            }
        }

        public void LogWarning(string sMessage)
        {
            // Same pattern as LogError, gated by the warnings switch.
            this.RefreshServiceOptions();
            if (this._CServiceOptions.bLogWarnings)
            {
                try
                {
                    using (EventLog log = new EventLog("Application", ".", "PADevicesService.OldVersionCommunication"))
                    {
                        log.WriteEntry(sMessage.Trim(), EventLogEntryType.Warning, 1);
                    }
                }
                catch
                {
                }
            }
        }

        public void LogInformation(string sMessage)
        {
            // Same pattern as LogError, gated by the informations switch.
            this.RefreshServiceOptions();
            if (this._CServiceOptions.bLogInformations)
            {
                try
                {
                    using (EventLog log = new EventLog("Application", ".", "PADevicesService.OldVersionCommunication"))
                    {
                        log.WriteEntry(sMessage.Trim(), EventLogEntryType.Information, 1);
                    }
                }
                catch
                {
                }
            }
        }

        private void UpdateServiceOptions()
        {
            // Creates the options object that RefreshServiceOptions fills in place.
            this._CServiceOptions = new CServiceOptions();
            this.RefreshServiceOptions();
        }

        private void RefreshServiceOptions()
        {
            CServiceCommon common = new CServiceCommon();
            object oErrorMessage = null;
            // A missing or unreadable options file is reported regardless of the logging switches,
            // and only when the returned error text is not blank.
            if (common.CheckServiceOptionsFileExist(Application.StartupPath, ref oErrorMessage))
            {
                if (!common.ReadServiceOptionsFile(Application.StartupPath, this._CServiceOptions, ref oErrorMessage) && (oErrorMessage.ToString().Trim().Length != 0))
                {
                    try
                    {
                        using (EventLog log = new EventLog("Application", ".", "PADevicesService"))
                        {
                            log.WriteEntry(oErrorMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else if (oErrorMessage.ToString().Trim().Length != 0)
            {
                try
                {
                    using (EventLog log = new EventLog("Application", ".", "PADevicesService"))
                    {
                        log.WriteEntry(oErrorMessage.ToString().Trim(), EventLogEntryType.Error, 1);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Wraps one device's protocol. For CustomizedLAP_D it owns a LAPD instance and turns that
        /// instance's callbacks into responses; for other protocol values it handles data itself,
        /// with no link layer.
        /// </summary>
        private class CProtocol
        {
            private string sDeviceName;
            private CommunicationProtocol enCommunicationProtocol;
            /// <summary>
            /// Stays null unless the protocol is CustomizedLAP_D; every use below sits behind a
            /// check for that value.
            /// </summary>
            private CPALAPDProtocol paLAPDProtocol;
            

            /// <summary>
            /// Its delegate value is passed to the LAPD instance as the callback for unframed
            /// bytes.
            /// </summary>
            private event TransceiverStreamDelegate ReceiveTransparencyDG;

            private event PacketTransceiverEventDelegate PacketTransceiverDG;
            

            public event ResponseEventDelegate ResponseEvent;

            public CProtocol(string sDeviceNameValue, CommunicationProtocol enCommunicationProtocolValue)
            {
                this.sDeviceName = sDeviceNameValue;
                this.enCommunicationProtocol = enCommunicationProtocolValue;
                if (this.enCommunicationProtocol == CommunicationProtocol.CustomizedLAP_D)
                {
                    // Both events must be subscribed before the LAPD constructor call, because
                    // their current delegate values are what get passed; an unsubscribed event
                    // would pass null.
                    this.ReceiveTransparencyDG += new TransceiverStreamDelegate(this.CProtocol_ReceiveTransparencyDG);
                    this.PacketTransceiverDG += new PacketTransceiverEventDelegate(this.CProtocol_PacketTransceiverDG);
                    this.paLAPDProtocol = new CPALAPDProtocol(this.ReceiveTransparencyDG, this.PacketTransceiverDG);
                    this.paLAPDProtocol.DataLinkLayerCurrentStateEvent += new DataLinkLayerCurrentStateEventDelegate(this.paLAPDProtocol_DataLinkLayerCurrentStateEvent);
                    // Transparency is started before the data link layer, and DisposeProtocol
                    // stops them in reverse order.
                    this.paLAPDProtocol.StartTransparency();
                    this.paLAPDProtocol.StartDataLinkLayer();
                }
                Application.DoEvents();
            }

            /// <summary>
            /// Only the primitive name and type are forwarded; the timeout and FCS flags are not
            /// copied into the response.
            /// </summary>
            private void paLAPDProtocol_DataLinkLayerCurrentStateEvent(PrimitiveName Name, PrimitiveType Type, bool bFrameReceptionTimeout, bool bFCSGenerationFailed, bool bFCSDetectionFailed)
            {
                CCommunicationResponse response = new CCommunicationResponse();
                response.sDeviceName = this.sDeviceName;
                response.bCurrentStateChanged = true;
                response.enPrimitiveName = Name;
                response.enPrimitiveType = Type;
                this.ResponseEvent(response);
                Application.DoEvents();
            }

            private void CProtocol_PacketTransceiverDG(CCalviTroPacket cCalviTroPacket)
            {
                CCommunicationResponse response = new CCommunicationResponse();
                response.sDeviceName = this.sDeviceName;
                response.bPacketReceived = true;
                // The raw bytes of the composed packet are sent on, not the packet object;
                // cCalviTroPacket in the response stays null.
                response.byDataArray = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());
                this.ResponseEvent(response);
                Application.DoEvents();
            }

            private void CProtocol_ReceiveTransparencyDG(byte[] byData)
            {
                // Bytes the LAPD layer passes up unframed are reported as transparency data.
                CCommunicationResponse response = new CCommunicationResponse();
                response.sDeviceName = this.sDeviceName;
                response.bTransparencyDataReceived = true;
                response.byDataArray = new CARRAYLIST(byData);
                this.ResponseEvent(response);
                Application.DoEvents();
            }

            public void SendPacket(CCalviTroPacket cCalviTroPacket)
            {
                // LAPD hands the packet to the link layer; all other protocols echo byData back as
                // transparency data and do nothing when it is null or empty.
                switch (this.enCommunicationProtocol)
                {
                    case CommunicationProtocol.CustomizedLAP_D:
                        this.paLAPDProtocol.SendPalizAfzarPacket(cCalviTroPacket);
                        return;

                    case CommunicationProtocol.TransparentTypeA:
                        {
                            if ((cCalviTroPacket.byData != null) && (cCalviTroPacket.byData.Count > 0))
                            {
                                CCommunicationResponse response = new CCommunicationResponse();
                                response.sDeviceName = this.sDeviceName;
                                response.bTransparencyDataReceived = true;
                                response.byDataArray = new CARRAYLIST(cCalviTroPacket.byData.ReadAllToByte());
                                this.ResponseEvent(response);
                                Application.DoEvents();
                            }
                            return;
                        }
                }
                // Reached only for protocol values other than the two cases above; the echo is the
                // same, followed by a 50 ms pause with the message loop pumped before and after.
                if ((cCalviTroPacket.byData != null) && (cCalviTroPacket.byData.Count > 0))
                {
                    CCommunicationResponse echoResponse = new CCommunicationResponse();
                    echoResponse.sDeviceName = this.sDeviceName;
                    echoResponse.bTransparencyDataReceived = true;
                    echoResponse.byDataArray = new CARRAYLIST(cCalviTroPacket.byData.ReadAllToByte());
                    this.ResponseEvent(echoResponse);
                    Application.DoEvents();
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
            }

            public void ReceiveTransparency(byte[] byData)
            {
                // Without LAPD, the incoming bytes become the data of a new packet with receiver
                // 65533 (ushort.MaxValue - 2) and transmitter 65535, and the composed packet's
                // bytes are reported as a received packet.
                if (this.enCommunicationProtocol != CommunicationProtocol.CustomizedLAP_D)
                {
                    CCalviTroPacket cCalviTroPacket = new CCalviTroPacket();
                    cCalviTroPacket.usReceiverID = ushort.MaxValue - 2;
                    cCalviTroPacket.usTransmitterID = ushort.MaxValue;
                    cCalviTroPacket.byData = new CARRAYLIST(byData);
                    Application.DoEvents();
                    // If composing fails, nothing is raised and the bytes are dropped.
                    if (cCalviTroPacket.CompositePacket())
                    {
                        CCommunicationResponse response = new CCommunicationResponse();
                        response.sDeviceName = this.sDeviceName;
                        response.bPacketReceived = true;
                        response.byDataArray = new CARRAYLIST(cCalviTroPacket.byPacket.ReadAllToByte());
                        this.ResponseEvent(response);
                        Application.DoEvents();
                    }
                }
                else
                {
                    // With LAPD, the bytes go to the link layer, which reports back through the
                    // callbacks above.
                    this.paLAPDProtocol.ReceiveTransparency(byData);
                }
            }

            public string DeviceName
            {
                get
                {
                    return this.sDeviceName;
                }
            }

            public CommunicationProtocol DeviceCommunicationProtocol
            {
                get
                {
                    return this.enCommunicationProtocol;
                }
            }

            public void DisposeProtocol()
            {
                if (this.enCommunicationProtocol == CommunicationProtocol.CustomizedLAP_D)
                {
                    // Stops the link layer before transparency, the reverse of the start order in
                    // the constructor.
                    this.paLAPDProtocol.StopDataLinkLayer();
                    this.paLAPDProtocol.StopTransparency();
                }
                Application.DoEvents();
            }

            public void EstablishConnection()
            {
                if (this.enCommunicationProtocol == CommunicationProtocol.CustomizedLAP_D)
                {
                    this.paLAPDProtocol.EstablishConnection();
                }
                Application.DoEvents();
            }

            public void ReleaseConnection()
            {
                if (this.enCommunicationProtocol == CommunicationProtocol.CustomizedLAP_D)
                {
                    this.paLAPDProtocol.ReleaseConnection();
                }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The flags record which kind of event a response carries; Reset puts all of them back to
        /// defaults, with no data and MPH_ACTIVATE/Request.
        /// </summary>
        public class CCommunicationResponse
        {
            /// <summary>
            /// Volatile fields; an instance is filled in on a protocol callback and then handed to
            /// ResponseEvent subscribers.
            /// </summary>
            public volatile bool bTransparencyDataReceived;
            public volatile bool bPacketReceived;
            public volatile bool bCurrentStateChanged;
            public volatile string sDeviceName;
            public volatile CARRAYLIST byDataArray;
            public volatile CCalviTroPacket cCalviTroPacket;
            public volatile PrimitiveName enPrimitiveName;
            public volatile PrimitiveType enPrimitiveType;

            public CCommunicationResponse()
            {
                this.Reset();
            }

            public void Reset()
            {
                this.bTransparencyDataReceived = false;
                this.bPacketReceived = false;
                this.bCurrentStateChanged = false;
                this.sDeviceName = "";
                this.byDataArray = null;
                this.cCalviTroPacket = null;
                this.enPrimitiveName = PrimitiveName.MPH_ACTIVATE;
                this.enPrimitiveType = PrimitiveType.Request;
            }
        }

        /// <summary>
        /// Used by both CProtocol's event and the outer class's event, so the outer handler
        /// subscribes to each protocol directly.
        /// </summary>
        public delegate void ResponseEventDelegate(CCommunicationSelective.CCommunicationResponse response);
    }
}
