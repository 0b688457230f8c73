/*
 * Entry point that hands srvMain to ServiceBase.Run as the process's only service.
 */
namespace PADevicesService
{
    using System.ServiceProcess;

    internal static class Program
    {
        private static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new srvMain() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
