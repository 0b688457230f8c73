/*
 * Windows service that passes each lifecycle event to one CAgent built in the constructor: start
 * and stop go straight through, shutdown also disposes it, and recognised custom commands call
 * matching agent refresh methods.
 */
using System.ComponentModel;
using System.ServiceProcess;
using PADeviceServiceCommon;
using AgentService;
namespace ZallaNex
{
    public class srvMain : ServiceBase
    {
        private IContainer components;

        CAgent cAgent;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// CanShutdown lets OnShutdown be called at system shutdown, and AutoLog off stops the base
        /// class writing automatic event log entries.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // srvMain
            // 
            this.AutoLog = false;
            this.CanShutdown = true;
            this.ServiceName = "srvMain";
        }

        public srvMain()
        {
            InitializeComponent();
            cAgent = new CAgent("Minolin Talbetec Devices Service", "Minolin Talbetec Devices Service Agent");
        }

        protected override void OnStart(string[] args)
        {
            cAgent.Start();
        }

        protected override void OnStop()
        {
            cAgent.Stop();
        }

        protected override void OnShutdown()
        {
            // Unlike OnStop, shutdown also disposes the agent after stopping it.
            cAgent.Stop();
            cAgent.Dispose();
        }

        protected override void OnCustomCommand(int command)
        {
            // Only the command's low byte is used for the enum cast, and unmatched values are
            // ignored by the default case.
            switch ((CustomAgentServiceCommand)(byte)command)
            {
                case CustomAgentServiceCommand.RefreshPropertiesCommand:
                    cAgent.RefreshAgentServiceProperties();
                    break;
                case CustomAgentServiceCommand.TimeIntervalChanged:
                    cAgent.TimeIntervalChanged();
                    break;
                case CustomAgentServiceCommand.MessageLevelChanged:
                    cAgent.MessageLevelChanged();
                    break;
                default:
                    break;
            }
        }
    }
}
