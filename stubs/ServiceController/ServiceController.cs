// Stand-in for System.ServiceProcess.ServiceController and the Windows service control manager
// behind it, which Mono does not implement (NotImplementedException). Compiled into ZallaNex only
// where ServiceController is not implemented; declared in namespace AgentService, so the agent uses
// it in its place. It keeps each named service's status; SetStatus is what the control manager
// would report (a test sets it), and Start marks a stopped service Running.
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;

namespace AgentService
{
    public class ServiceController : IDisposable
    {
        private static readonly Dictionary<string, ServiceControllerStatus> dictStatus = new Dictionary<string, ServiceControllerStatus>();
        private static readonly Dictionary<string, int> dictStartCount = new Dictionary<string, int>();

        private readonly string sServiceName;

        public ServiceController(string sName)
        {
            sServiceName = sName;
        }

        public static void SetStatus(string sName, ServiceControllerStatus enStatus)
        {
            lock (dictStatus) dictStatus[sName] = enStatus;
        }

        /// <summary>
        /// How many times Start was called for the service.
        /// </summary>
        public static int GetStartCount(string sName)
        {
            int nCount;
            lock (dictStatus) return dictStartCount.TryGetValue(sName, out nCount) ? nCount : 0;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                ServiceControllerStatus enStatus;
                lock (dictStatus)
                {
                    if (!dictStatus.TryGetValue(sServiceName, out enStatus))
                    {
                        throw new InvalidOperationException("Service " + sServiceName + " was not found on computer '.'.");
                    }
                }
                return enStatus;
            }
        }

        public void Start()
        {
            lock (dictStatus)
            {
                int nCount;
                dictStartCount.TryGetValue(sServiceName, out nCount);
                dictStartCount[sServiceName] = nCount + 1;
                if (Status != ServiceControllerStatus.Stopped)
                {
                    throw new InvalidOperationException("An instance of the service " + sServiceName + " is already running.");
                }
                dictStatus[sServiceName] = ServiceControllerStatus.Running;
            }
        }

        public void WaitForStatus(ServiceControllerStatus enDesiredStatus, TimeSpan timeout)
        {
            DateTime dtEnd = DateTime.UtcNow + timeout;
            while (Status != enDesiredStatus)
            {
                if (DateTime.UtcNow >= dtEnd)
                {
                    throw new System.ServiceProcess.TimeoutException("Time out has expired and the operation has not been completed.");
                }
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
        }
    }
}
