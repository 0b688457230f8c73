using System;

namespace PADeviceServiceCommon
{
    public enum EHostToClientDelegateType
    {
        Event_DeviceServiceMonitoring
    };

    public delegate void HostToClientDelegate(object[] args, EHostToClientDelegateType enType);

    /// <summary>
    /// The object the devices service publishes over remoting: RaiseHostToClient delivers to every
    /// client that subscribed to HostToClientEvent; a client that is gone is dropped.
    /// </summary>
    public class CClientServerRemoteService : MarshalByRefObject
    {
        public event HostToClientDelegate HostToClientEvent;

        public void RaiseHostToClient(object[] args, EHostToClientDelegateType enType)
        {
            HostToClientDelegate handler = HostToClientEvent;
            if (handler == null)
            {
                return;
            }
            foreach (HostToClientDelegate client in handler.GetInvocationList())
            {
                try
                {
                    client(args, enType);
                }
                catch (Exception)
                {
                    HostToClientEvent -= client;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// Lives in the client: the service calls HostToClient back over the client's channel, and
    /// the client handles HostToClientEvent.
    /// </summary>
    public class CHostToClientEventSink : MarshalByRefObject
    {
        public event HostToClientDelegate HostToClientEvent;

        public void HostToClient(object[] args, EHostToClientDelegateType enType)
        {
            HostToClientDelegate handler = HostToClientEvent;
            if (handler != null)
            {
                handler(args, enType);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
