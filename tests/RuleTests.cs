using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KEdCaldpWCF;
using Xunit;

namespace KEdCaldpBD.Tests
{
    /// <summary>The rules that the jobs of KEdCaldp rest on.</summary>
    public class RuleTests : IClassFixture<Server>
    {
        private readonly String port;

        public RuleTests(Server server)
        {
            port = server.Port;
        }

        [Fact]
        public void FaultsAndRefusedLoginsReachTheCaller()
        {
            using (KEdCaldp client = new KEdCaldp())
            {
                client.Set_Appserver("localhost", port);
                int recsOut;
                Object parameters = "", owner = "";
                // The server's fault text arrives unchanged as the COMException message.
                Assert.Equal("AS_GetRecords: debe iniciar sesión con ProgramLogin", Assert.Throws<COMException>(
                    () => client.AS_GetRecords("P", 1, out recsOut, 0, "", ref parameters, ref owner)).Message);
                Object dataOut;
                String error;
                // An empty user is refused with 1 and an error text, not with an exception.
                Assert.Equal(1, client.ProgramLogin(new Object[] { "" }, out dataOut, out error));
                Assert.Equal("ProgramLogin: falta el usuario", error);
                // A login argument that is not an array throws.
                Assert.Throws<COMException>(() => client.ProgramLogin("ana", out dataOut, out error));
            }
        }

        [Fact]
        public void InputIsShapedForTheContract()
        {
            using (KEdCaldp client = Server.LogIn(port))
            {
                int recsOut;
                Object parameters = "x", owner = "";
                // A null command text is sent as "", and a non-array params value is sent wrapped
                // as { "x" }. The ref params comes back as "".
                Object records = client.AS_GetRecords("SHAPE", 1, out recsOut, 0, null, ref parameters, ref owner);
                Assert.Equal(new Object[] { null, "", new Object[] { "x" } }, records);
                Assert.Equal("", parameters);
                // DBNull params is sent as { "" }.
                parameters = DBNull.Value;
                records = client.AS_GetRecords("SHAPE", 1, out recsOut, 0, "", ref parameters, ref owner);
                Assert.Equal(new Object[] { "" }, ((Object[])records)[2]);
                Assert.Equal(new Object[] { "AS_DataRequest", "ana", null, "SHAPE", "" }, client.AS_DataRequest("SHAPE", DBNull.Value));
                Object dataOut;
                // DBNull input becomes { "" }, so one element follows the header.
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new Object[] { "Generic", "ana", null, "" }, dataOut);
            }
        }
    }

    /// <summary>Calls after the server went away; each test stops a server on a port of its own.</summary>
    public class LostConnectionTests
    {
        [Fact]
        public void RetryingCallsReconnectAndLogInAgainOthersReportTheLoss()
        {
            // Uses its own port so that aborting the host does not touch the shared fixture
            // server.
            const String port = "18401";
            ServiceHost host = Program.Open(port);
            // "rosa" lets the echoes show that a reconnect logs in again as the original user.
            KEdCaldp records = Server.LogIn(port, "rosa"), sql = Server.LogIn(port, "rosa"),
                execute = Server.LogIn(port), process = Server.LogIn(port), updates = Server.LogIn(port),
                progress = Server.LogIn(port, "rosa");
            // The new host starts with no logged-in sessions.
            host.Abort();
            host = Program.Open(port);
            try
            {
                int recsOut;
                Object parameters = "x", owner = "";
                // Retried after reconnecting and logging in again. Nothing was stored under LOST,
                // so the data is null.
                Assert.Equal(new Object[] { null, "q", new Object[] { "x" } },
                    records.AS_GetRecords("LOST", 1, out recsOut, 0, "q", ref parameters, ref owner));
                Object dataOut;
                String error;
                // A timed-out statement or delta may have reached the server, so it is not sent again.
                Assert.Contains("TimeoutException", Assert.Throws<COMException>(
                    () => sql.EjecutarSQL(new Object[] { "U" }, out dataOut, out error)).Message);
                int errors;
                Assert.Contains("TimeoutException", Assert.Throws<COMException>(
                    () => updates.AS_ApplyUpdates("LOST", "d", 0, out errors, ref owner)).Message);
                // Retried and logged in again as rosa.
                Assert.Equal(1, progress.Progreso(new Object[] { "U" }, out dataOut, out error));
                Assert.Equal(new Object[] { "Progreso", "rosa", null, "U" }, dataOut);
                Assert.Throws<COMException>(() => execute.AS_Execute("LOST", "DELETE", ref parameters, ref owner));
                // Procesar reports the loss as 0, with dataOut 0 and an error text, instead of
                // throwing.
                Assert.Equal(0, process.Procesar(new Object[] { "p" }, out dataOut, out error));
                Assert.Equal(0, dataOut);
                Assert.NotEmpty(error);
            }
            finally
            {
                // Frees the port even when an assertion fails.
                host.Abort();
            }
        }

        [Fact]
        public void DisposeDoesNothingBeforeSetAppserverAndReleasesALostChannel()
        {
            // Dispose before Set_Appserver must not throw.
            new KEdCaldp().Dispose();
            const String port = "18402";
            ServiceHost host = Program.Open(port);
            KEdCaldp client = Server.LogIn(port);
            host.Abort();
            // Dispose on a lost channel must not throw, and later calls see
            // ObjectDisposedException.
            client.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
        }
    }
}
