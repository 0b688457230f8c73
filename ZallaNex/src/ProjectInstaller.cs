/*
 * Installs the agent as an automatic LocalSystem Windows service, starting it right after
 * installation and stopping it before uninstallation. InitializeComponent adds the process and
 * service installers to Installers. OnAfterInstall and OnBeforeUninstall each open a
 * ServiceController by the service name, request the state change, wait up to 30 seconds, and on
 * failure show a message box asking for a manual start or stop.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.ServiceProcess;
using System.Windows.Forms;
namespace ZallaNex{
    /// <summary>
    /// RunInstaller(true) lets the installer tool find and run this class when it installs the
    /// assembly.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer{

        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller(){
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the service is registered; the name must match the ServiceName set in
        /// InitializeComponent.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState){
            // The service is addressed by name, so this string must stay equal to
            // serviceInstaller.ServiceName.
            ServiceController serviceController = new ServiceController("Minolin Talbetec Devices Service Agent");
            Application.DoEvents();
            try{
                Application.DoEvents();
                serviceController.Start();
                Application.DoEvents();
                // Waits up to 30 s for the service to report Running; a start that fails is reported below.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                Application.DoEvents();
            }catch (System.Exception exception) when (exception is System.InvalidOperationException || exception is System.ServiceProcess.TimeoutException){
                Application.DoEvents();
                MessageBox.Show("Error, 'Minolin Talbetec Devices Service Agent' can not start automatically. Please start the Service manually.", "Starting Minolin Talbetec Devices Service Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.DoEvents();
            }
            // Reached after a successful start or a reported failure; it releases the controller's
            // service handle.
            serviceController.Close();
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            ServiceController serviceController = new ServiceController("Minolin Talbetec Devices Service Agent");
            Application.DoEvents();
            // Only a paused or running service is stopped; in any other state the uninstall goes
            // straight on.
            if ((serviceController.Status == ServiceControllerStatus.Paused) ||
                (serviceController.Status == ServiceControllerStatus.Running)){
                try{
                    Application.DoEvents();
                    serviceController.Stop();
                    Application.DoEvents();
                    // WaitForStatus throws System.ServiceProcess.TimeoutException if the service
                    // has not reached Stopped after 30 s; the filter below catches it.
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    Application.DoEvents();
                }catch (System.Exception exception) when (exception is System.InvalidOperationException || exception is System.ServiceProcess.TimeoutException){
                    Application.DoEvents();
                    MessageBox.Show("Error, 'Minolin Talbetec Devices Service Agent' can not stop automatically. Please stop the Service manually.", "Stopping Minolin Talbetec Devices Service Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.DoEvents();
                }
            }
            serviceController.Close();
        }

        /// <summary>
        /// The base Installer dispose runs after components, whether components is null or not.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LocalSystem needs no credentials, hence the null user name and password.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            // 
            // serviceInstaller
            // 
            this.serviceInstaller.Description = "I am just an Agent!";
            this.serviceInstaller.DisplayName = "Minolin Talbetec Devices Service Agent";
            this.serviceInstaller.ServiceName = "Minolin Talbetec Devices Service Agent";
            this.serviceInstaller.StartType = ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller,
                this.serviceInstaller});
        }
    }
}
