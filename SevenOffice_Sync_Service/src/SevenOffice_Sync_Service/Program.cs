namespace SevenOffice_Sync_Service
{
    using System.ServiceProcess;

    /// <summary>   A program. </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new SO_Service()
            };
            // Run blocks until the service stops and expects the process to be started by the
            // Windows service controller.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
