// Stand-in for System.ServiceProcess.ServiceController and the Windows service control manager
// behind it, which Mono does not implement (NotImplementedException). Compiled into ZallaNex only
// where ServiceController is not implemented; declared in namespace AgentService, so the agent uses
// it in its place. Here a service runs under mono-service as the README starts it: it is Running
// while its lock file names a live process, and Start runs that start command.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace AgentService
{
    public class ServiceController : IDisposable
    {
        // What Windows setup registers: the devices service's ProjectInstaller installs PADevicesService.exe under this name.
        private static readonly Dictionary<string, string> dictProgram = new Dictionary<string, string> { { "Minolin Talbetec Devices Service", "PADevicesService" } };

        private readonly string sServiceName;

        public ServiceController(string sName)
        {
            sServiceName = sName;
        }

        private string Program()
        {
            string sProgram;
            if (!dictProgram.TryGetValue(sServiceName, out sProgram))
            {
                throw new InvalidOperationException("Service " + sServiceName + " was not found on computer '.'.");
            }
            return sProgram;
        }

        private string LockFile()
        {
            return "/tmp/" + Program() + ".lock";
        }

        public ServiceControllerStatus Status
        {
            get
            {
                int nProcessId;
                try
                {
                    if (int.TryParse(File.ReadAllLines(LockFile())[0], out nProcessId))
                    {
                        using (Process process = Process.GetProcessById(nProcessId))
                        {
                            if (!process.HasExited)
                            {
                                return ServiceControllerStatus.Running;
                            }
                        }
                    }
                }
                catch (IOException) { }
                catch (IndexOutOfRangeException) { }
                catch (ArgumentException) { }
                return ServiceControllerStatus.Stopped;
            }
        }

        /// <summary>
        /// Runs the README's start command in the program folder (the agent's own, as the parts are
        /// installed together): under xvfb-run, mono-service through the link there, the lock file, the folder as -d:.
        /// </summary>
        public void Start()
        {
            if (Status != ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException("An instance of the service " + sServiceName + " is already running.");
            }
            // mono-service creates the lock file exclusively, so one left by a process that ended unstopped goes first.
            File.Delete(LockFile());
            string sFolder = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(new ProcessStartInfo("xvfb-run", "-a mono \"" + Path.Combine(sFolder, "mono-service.exe") + "\" -d:\"" + sFolder + "\" -l:\"" + LockFile() + "\" \"" + Path.Combine(sFolder, Program() + ".exe") + "\"") { UseShellExecute = false }).Dispose();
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
