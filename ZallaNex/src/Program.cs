/*
 * Entry point that hands a single srvMain instance to the Windows service runtime.
 */
using System.ServiceProcess;

namespace ZallaNex
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new srvMain() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
