using System;
using System.ServiceModel;
using System.Threading;
using KEdCaldpBD;
using Xunit;

// Mono's configuration reader is not safe when service hosts are created in parallel test classes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KEdCaldpBD.Tests
{
    /// <summary>The stand-in server, hosted in-process on a loopback port of its own for one test class.</summary>
    public class Server : IDisposable
    {
        private static int lastPort = 18410;
        public readonly String Port;
        private readonly ServiceHost host;

        public Server()
        {
            Port = Interlocked.Increment(ref lastPort).ToString();
            host = KEdCaldpWCF.Program.Open(Port);
        }

        public void Dispose()
        {
            host.Abort();
        }

        /// <summary>Creates KEdCaldp as its COM caller does, connects it and logs in.</summary>
        public static KEdCaldp LogIn(String port, String user = "ana")
        {
            KEdCaldp client = new KEdCaldp();
            client.Set_Appserver("localhost", port);
            Object dataOut;
            String error;
            Assert.Equal(0, client.ProgramLogin(new Object[] { user }, out dataOut, out error));
            return client;
        }
    }
}
