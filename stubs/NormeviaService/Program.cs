// Starts the NormeviaService stand-in: http://localhost:PORT/NormeviaService on BasicHttpBinding and
// net.tcp://localhost:TCPPORT/NormeviaService on NetTcpBinding (for AD (Trusted Domain)), PORT and
// TCPPORT from the command line (8733 and 8735 by default). It runs until stopped with Ctrl+C.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Normevia.NormeviaService;

namespace NormeviaServiceStandIn
{
    public static class Program
    {
        public static ServiceHost Start(int port, int tcpPort)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var host = new ServiceHost(new NormeviaServiceStandIn(), new Uri("http://localhost:" + port + "/NormeviaService"));
            host.AddServiceEndpoint(typeof(INormeviaService), binding, "");
            // The add-in closes no channel, so each call leaves a net.tcp session open until the channel
            // is collected: no limit on their number.
            var tcpBinding = new NetTcpBinding { MaxReceivedMessageSize = int.MaxValue };
            host.AddServiceEndpoint(typeof(INormeviaService), tcpBinding, "net.tcp://localhost:" + tcpPort + "/NormeviaService");
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = int.MaxValue });
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            int tcpPort = args.Length > 1 ? int.Parse(args[1]) : 8735;
            Start(port, tcpPort);
            Console.WriteLine("NormeviaService stand-in listening on http://localhost:" + port + "/NormeviaService and net.tcp://localhost:" + tcpPort + "/NormeviaService");
            new ManualResetEvent(false).WaitOne();
        }
    }
}
