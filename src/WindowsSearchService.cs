using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace Library.WindowsSearch
{
    /// <summary>
    /// The Windows Search service and its troubleshooter.
    /// </summary>
    internal static class WindowsSearchService
    {
        private const string ServiceName = "WSearch";

        /// <summary>
        /// False when the service is stopped or not installed.
        /// </summary>
        public static bool IsRunning()
        {
            try
            {
                using (var service = new ServiceController(ServiceName))
                {
                    return service.Status == ServiceControllerStatus.Running;
                }
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public static void RunTroubleshooter()
        {
            Process.Start("msdt.exe", "-ep WindowsHelp id SearchDiagnostic")?.Dispose();
        }
    }
}
