using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using PADeviceServiceCommon;

namespace AgentService
{
    /// <summary>
    /// Keeps a service running: at each time interval it checks the watched service and starts it
    /// again when it is stopped. It writes what it does to the Application event log under its own
    /// name, keeping only messages at or above its message level. The interval and the level are
    /// read from the agent's settings file in the program folder at Start and again when told.
    /// </summary>
    class CAgent
    {
        private readonly string sServiceName;
        private readonly string sAgentName;
        private readonly object oLock = new object();
        private readonly CAgentServiceProperties cProperties = new CAgentServiceProperties();
        private System.Threading.Timer timerCheck;

        /// <param name="sServiceNameValue">The service to keep running.</param>
        /// <param name="sAgentNameValue">The agent's own name, its event source.</param>
        public CAgent(string sServiceNameValue, string sAgentNameValue)
        {
            sServiceName = sServiceNameValue;
            sAgentName = sAgentNameValue;
        }

        /// <summary>
        /// Reads the settings and arms the timer; the first check comes one interval later.
        /// </summary>
        public void Start()
        {
            RefreshAgentServiceProperties();
            lock (oLock)
            {
                if (timerCheck == null)
                {
                    timerCheck = new System.Threading.Timer(CheckService, null, cProperties.nTimeInterval, Timeout.Infinite);
                }
            }
            LogMessage("Started; '" + sServiceName + "' is checked every " + cProperties.nTimeInterval + " ms.", EventLogEntryType.Information);
        }

        public void Stop()
        {
            lock (oLock)
            {
                if (timerCheck == null)
                {
                    return;
                }
                timerCheck.Dispose();
                timerCheck = null;
            }
            LogMessage("Stopped.", EventLogEntryType.Information);
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Reads the interval and the message level again; the timer is re-armed with the interval.
        /// </summary>
        public void RefreshAgentServiceProperties()
        {
            CAgentServiceProperties cRead = ReadProperties();
            if (cRead == null)
            {
                return;
            }
            lock (oLock)
            {
                cProperties.nTimeInterval = cRead.nTimeInterval;
                cProperties.enMessageLevel = cRead.enMessageLevel;
                ArmTimer();
            }
        }

        public void TimeIntervalChanged()
        {
            CAgentServiceProperties cRead = ReadProperties();
            if (cRead == null)
            {
                return;
            }
            lock (oLock)
            {
                cProperties.nTimeInterval = cRead.nTimeInterval;
                ArmTimer();
            }
        }

        public void MessageLevelChanged()
        {
            CAgentServiceProperties cRead = ReadProperties();
            if (cRead == null)
            {
                return;
            }
            lock (oLock)
            {
                cProperties.enMessageLevel = cRead.enMessageLevel;
            }
        }

        /// <summary>
        /// The settings file's values, or null when it is missing or can not be read (the error is
        /// logged); the values in use then stay.
        /// </summary>
        private CAgentServiceProperties ReadProperties()
        {
            CServiceCommon cServiceCommon = new CServiceCommon();
            CAgentServiceProperties cRead = new CAgentServiceProperties();
            object oErrorMessage = null;
            if (cServiceCommon.CheckAgentServicePropertiesFileExist(Application.StartupPath, ref oErrorMessage) == true &&
                cServiceCommon.ReadAgentServicePropertiesFile(Application.StartupPath, cRead, ref oErrorMessage) == true)
            {
                return cRead;
            }
            if (oErrorMessage.ToString().Trim().Length != 0)
            {
                LogMessage(oErrorMessage.ToString(), EventLogEntryType.Error);
            }
            return null;
        }

        /// <summary>
        /// Called with oLock held: the next check comes one interval from now.
        /// </summary>
        private void ArmTimer()
        {
            if (timerCheck != null)
            {
                timerCheck.Change(cProperties.nTimeInterval, Timeout.Infinite);
            }
        }

        private void CheckService(object oState)
        {
            try
            {
                using (ServiceController serviceController = new ServiceController(sServiceName))
                {
                    if (serviceController.Status == ServiceControllerStatus.Stopped)
                    {
                        LogMessage("'" + sServiceName + "' is stopped; starting it.", EventLogEntryType.Warning);
                        serviceController.Start();
                        serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(cProperties.nTimeInterval));
                        LogMessage("'" + sServiceName + "' is running again.", EventLogEntryType.Information);
                    }
                }
            }
            catch (Exception exception)
            {
                LogMessage("'" + sServiceName + "': " + exception.Message, EventLogEntryType.Error);
            }
            lock (oLock)
            {
                ArmTimer();
            }
        }

        /// <summary>
        /// Writes the message when its type is at or above the message level (Error is the highest).
        /// </summary>
        private void LogMessage(string sMessage, EventLogEntryType enType)
        {
            if (enType > cProperties.enMessageLevel)
            {
                return;
            }
            try
            {
                using (EventLog eventLog = new EventLog("Application", ".", sAgentName))
                {
                    eventLog.WriteEntry(sMessage.Trim(), enType, 1);
                }
            }
            catch
            {
            }
        }
    }
}
