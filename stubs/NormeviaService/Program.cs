// Starts the NormeviaService stand-in: http://localhost:PORT/NormeviaService on BasicHttpBinding,
// PORT from the command line (8733 by default). It runs until stopped with Ctrl+C.
using System;
using System.ServiceModel;
using System.Threading;
using Normevia.NormeviaService;

namespace NormeviaServiceStandIn
{
    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var host = new ServiceHost(new NormeviaServiceStandIn(), new Uri("http://localhost:" + port + "/NormeviaService"));
            host.AddServiceEndpoint(typeof(INormeviaService), binding, "");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            Start(port);
            Console.WriteLine("NormeviaService stand-in listening on http://localhost:" + port + "/NormeviaService");
            new ManualResetEvent(false).WaitOne();
        }
    }
}
