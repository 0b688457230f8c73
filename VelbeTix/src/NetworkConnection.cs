using System.Net.Sockets;

using PADeviceServiceCommon;


namespace VelbeTix
{
    /// <summary>
    /// As raised by CRequestConnection, this port is the device port used as the record key, as in
    /// the state-change delegate.
    /// </summary>
    public delegate void NetworkConnectionDataReceivedEventDelegate(ushort usPortNumber, string sIP, byte[] byData);
    public delegate void NetworkConnectionChannelStateChangedEventDelegate(ushort usPortNumber, string sIP, SoltaBex.CommunicationCurrentState enNewState);
    public delegate void NetworkConnectionChannelStateChangedExtendedEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, SoltaBex.CommunicationCurrentState enNewState);
    public delegate void NetworkConnectionErrorEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP);
    public delegate void NetworkConnectionStatusEventDelegate(ushort usServerPortNumber, ushort usClientPortNumber, string sClientIP, SoltaBex.CommunicationCurrentState enNewState, Socket cSocket);
}
