// Starts the NormeviaService stand-in: http://localhost:PORT/NormeviaService on BasicHttpBinding and
// net.tcp://localhost:TCPPORT/NormeviaService on NetTcpBinding (for AD (Trusted Domain)), PORT and
// TCPPORT from the command line (8733 and 8735 by default). It runs until stopped with Ctrl+C.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using Normevia.NormeviaService;

namespace NormeviaServiceStandIn
{
    public static class Program
    {
        public static ServiceHost Start(int port, int tcpPort)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            var host = new Host(new NormeviaServiceStandIn(), new Uri("http://localhost:" + port + "/NormeviaService"));
            host.AddServiceEndpoint(typeof(INormeviaService), binding, "");
            // The add-in closes no channel, so each call leaves a net.tcp session open until the channel
            // is collected: no limit on their number. Mono accepts a session only while fewer are open than
            // both limits, and blocks a pool thread on each, adding threads slowly once all are busy.
            var tcpBinding = new NetTcpBinding { MaxReceivedMessageSize = int.MaxValue };
            host.AddServiceEndpoint(typeof(INormeviaService), tcpBinding, "net.tcp://localhost:" + tcpPort + "/NormeviaService");
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = int.MaxValue, MaxConcurrentCalls = int.MaxValue });
            ThreadPool.SetMaxThreads(1000, 1000);
            ThreadPool.SetMinThreads(1000, 1000);
            host.Open();
            return host;
        }

        /// <summary>
        /// Mono's net.tcp listener (TcpChannelListener) drops a connection it has accepted, unread, when a
        /// session it keeps is being closed meanwhile: it compares the new connection's address with each
        /// session's, and reading a closed socket's address throws. It also waits past a connection that
        /// comes in as it starts to wait. This host lets it keep no sessions (each closes itself when its
        /// client's socket closes) and wakes a wait that starts with a connection already queued.
        /// </summary>
        private class Host : ServiceHost
        {
            private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

            public Host(object service, Uri address) : base(service, address)
            {
            }

            protected override void InitializeRuntime()
            {
                base.InitializeRuntime();
                IChannelListener outer = ChannelDispatchers.Single(d => d.Listener.Uri.Scheme == Uri.UriSchemeNetTcp).Listener;
                object listener = outer.GetType().GetField("inner_listener", Private).GetValue(outer);
                var queued = (Queue<TcpClient>)listener.GetType().GetField("accepted_clients", Private).GetValue(listener);
                listener.GetType().GetField("accepted_channels", Private).SetValue(listener, new NoSessions());
                listener.GetType().GetField("accept_handles", Private).SetValue(listener, new Waits(queued));
            }
        }

        private class NoSessions : SynchronizedCollection<IDuplexSessionChannel>
        {
            protected override void InsertItem(int index, IDuplexSessionChannel item)
            {
            }
        }

        private class Waits : SynchronizedCollection<ManualResetEvent>
        {
            private readonly Queue<TcpClient> queued;

            public Waits(Queue<TcpClient> queued)
            {
                this.queued = queued;
            }

            protected override void InsertItem(int index, ManualResetEvent item)
            {
                base.InsertItem(index, item);
                if (queued.Count > 0)
                    item.Set();
            }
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
