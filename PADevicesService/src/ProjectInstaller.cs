/*
 * An installer (marked by RunInstaller) adds one process installer and one service installer
 * together, and the service registers only when both are in Installers.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
namespace PADevicesService{
    /// <summary>
    /// Registers the devices service under the name the agent service watches.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer{

        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller(){
            InitializeComponent();
        }

        /// <summary>
        /// LocalSystem runs the service with full local machine rights, and no account password is
        /// asked for at install.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.ServiceName = "Minolin Talbetec Devices Service";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller,
                this.serviceInstaller});
        }
    }
}
