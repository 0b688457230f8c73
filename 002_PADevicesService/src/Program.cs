namespace PADevicesService
{
    using System;
    using System.IO;
    using System.ServiceProcess;

    internal static class Program
    {
        private static void Main()
        {
            // Mono runs a service only inside mono-service; started otherwise, ServiceBase.Run only
            // prints that mono-service is needed, so no service is built that would keep running.
            if (Type.GetType("Mono.Runtime") != null && Path.GetFileName(Environment.GetCommandLineArgs()[0]) != "mono-service.exe")
            {
                ServiceBase.Run(new ServiceBase[0]);
                return;
            }

            // Hosts srvMain as the only Windows service in this process.
            ServiceBase[] ServicesToRun = new ServiceBase[] { new srvMain() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
