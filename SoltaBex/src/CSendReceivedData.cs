/*
 * Carries one message's connection type, port or IP address, client flag, payload, state and
 * exception details as public fields; the constructor sets them to None, zero, empty or null
 * defaults.
 */
using System;

namespace SoltaBex
{
    public sealed class CSendReceivedData
    {
        public ConnectionType enConnectionType;
        public ushort usPortNumber;
        public String sIP;
        public Boolean bConnectAsClient;
        public byte[] byData;
        public CommunicationCurrentState enCurrentState;
        public ExceptionType enExceptionType;
        public String sExceptionMessage;

        public CSendReceivedData()
        {
            enConnectionType = ConnectionType.None;
            usPortNumber = 0;
            sIP = "";
            bConnectAsClient = false;
            byData = null;
            enCurrentState = CommunicationCurrentState.Unspecified;
            enExceptionType = ExceptionType.None;
            sExceptionMessage = "";
        }
    }
}
