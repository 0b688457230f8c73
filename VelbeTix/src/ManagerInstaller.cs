/*
 * Starts the installed program once an install commits, and ends a running copy of it during
 * uninstall. Both hooks catch any exception and show it in an error message box, so a failure does
 * not propagate out of the hook.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

namespace VelbeTix
{
    /// <summary>
    /// RunInstaller(true) lets installation tools find this class and run its Commit and Uninstall
    /// overrides.
    /// </summary>
    [RunInstallerAttribute(true)]
    public class ManagerInstaller : Installer
	{
        private System.ComponentModel.IContainer components;

        public ManagerInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        public override void Commit(IDictionary savedState)
        {
            try
            {
                // "assemblypath" is the installation context parameter that holds the path of the
                // assembly being installed, so starting it launches the freshly installed program.
                Process.Start(this.Context.Parameters["assemblypath"]);
            }
            catch (Exception exception)
            {
                // The exception is shown to the user rather than rethrown, so a failed launch does
                // not surface as an error from Commit.
                MessageBox.Show(exception.ToString(), "Launch The Software", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                Process[] RunningProcesses = Process.GetProcesses();
                foreach (Process RunningProcess in RunningProcesses)
                {
                    // The match is exact and case-sensitive on the process name without extension.
                    // The break stops the loop after the first match, so at most one process is
                    // killed.
                    if (RunningProcess.ProcessName.Equals("VelbeTix"))
                    {
                        RunningProcess.Kill();
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "Launch The Software", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
