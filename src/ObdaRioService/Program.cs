using System.ServiceProcess;

namespace ObdaRio
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] servicesToRun = new ServiceBase[]
            {
                new ObdaRioService()
            };
            // Blocks until the service stops. The Service Control Manager must start the process.
            ServiceBase.Run(servicesToRun);
        }

    }
}
