using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KEdCaldpBD.Tests
{
    /// <summary>One test for each job of KEdCaldp, against the stand-in server.</summary>
    public class JobTests : IClassFixture<Server>
    {
        private readonly String port;

        public JobTests(Server server)
        {
            port = server.Port;
        }

        private KEdCaldp LogIn()
        {
            // The echoes in these tests expect the user "ana" from this login and a null company
            // until AsignaEmpresa is called.
            return Server.LogIn(port);
        }

        [Fact]
        public void SetAppserverConnectsAndDisposeClosesTheChannel()
        {
            KEdCaldp client = LogIn();
            client.Dispose();
            // The client reports failures as COMException and names the underlying exception in
            // the message.
            COMException closed = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", closed.Message);
        }

        [Fact]
        public void ProgramLoginReturnsZeroAndTheUser()
        {
            // Logs in by hand because this test checks ProgramLogin itself.
            using (KEdCaldp client = new KEdCaldp())
            {
                client.Set_Appserver("localhost", port);
                Object dataOut;
                String error;
                Assert.Equal(0, client.ProgramLogin(new Object[] { "beto" }, out dataOut, out error));
                Assert.Equal(new Object[] { "beto" }, dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void ProviderReads()
        {
            using (KEdCaldp client = LogIn())
            {
                int errors, recsOut;
                Object owner = "o", parameters = new Object[] { "p", 2 };
                // Stores "fila" under READS, so AS_GetRecords below returns it as its first
                // element.
                client.AS_ApplyUpdates("READS", "fila", 0, out errors, ref owner);
                Object records = client.AS_GetRecords("READS", 5, out recsOut, 0, "SELECT 1", ref parameters, ref owner);
                Assert.Equal(5, recsOut);
                // The result is { stored delta, command text, params }, and RecsOut is the Count
                // that was sent.
                Assert.Equal(new Object[] { "fila", "SELECT 1", new Object[] { "p", 2 } }, records);
                // Echoes are { operation, user, company, arguments... }.
                Assert.Equal(new Object[] { "AS_GetParams", "ana", null, "READS", "o" }, client.AS_GetParams("READS", ref owner));
                Assert.Equal(new Object[] { "AS_RowRequest", "ana", null, "READS", "r", 3, "o" },
                    client.AS_RowRequest("READS", "r", 3, ref owner));
                // An array argument is flattened into the echo, so { "d", 4 } appears as "d", 4.
                Assert.Equal(new Object[] { "AS_DataRequest", "ana", null, "READS", "d", 4 },
                    client.AS_DataRequest("READS", new Object[] { "d", 4 }));
                // The provider store lasts as long as the server and is shared by all sessions, so
                // names from other tests may also be present.
                Assert.Contains("READS", ((String)client.AS_GetProviderNames()).Split(','));
            }
        }

        [Fact]
        public void ProviderWrites()
        {
            using (KEdCaldp client = LogIn())
            {
                int errors, recsOut;
                Object owner = "o", parameters = "";
                // The server answers null, and the caller receives DBNull.Value.
                Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("WRITES", new Object[] { "a", 1 }, 0, out errors, ref owner));
                Assert.Equal(0, errors);
                Object records = client.AS_GetRecords("WRITES", 1, out recsOut, 0, "", ref parameters, ref owner);
                Assert.Equal(new Object[] { "a", 1 }, ((Object[])records)[0]);
                Object executeParams = new Object[] { "x", 7 }, executeOwner = "e";
                client.AS_Execute("WRITES", "DELETE", ref executeParams, ref executeOwner);
                // AS_Execute leaves both ref arguments as they were.
                Assert.Equal(new Object[] { "x", 7 }, executeParams);
                Assert.Equal("e", executeOwner);
            }
        }

        [Fact]
        public void GenericEchoesItsInput()
        {
            using (KEdCaldp client = LogIn())
            {
                Object dataOut;
                // The result is the echo length minus the three header entries: 5 - 3 = 2.
                Assert.Equal(2, client.Generic(new Object[] { "g", 1 }, out dataOut));
                Assert.Equal(new Object[] { "Generic", "ana", null, "g", 1 }, dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidorGivesTheServerDate()
        {
            using (KEdCaldp client = LogIn())
            {
                // One minute either way covers the round trip.
                Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            using (KEdCaldp client = new KEdCaldp())
            {
                client.Set_Appserver("localhost", port);
                // Before login the server refuses the call, which shows that it was forwarded.
                Assert.Equal("ActualizarSalidas: debe iniciar sesión con ProgramLogin",
                    Assert.Throws<COMException>(() => client.ActualizarSalidas("P1")).Message);
            }
            // Once logged in, the same call must not throw.
            using (KEdCaldp client = LogIn())
            {
                client.ActualizarSalidas("P1");
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloEchoesItsArguments()
        {
            using (KEdCaldp client = LogIn())
            {
                Object dataOut;
                client.BuscarPathProgramaArreglo(new Object[] { "PRG" }, "params", "A", "ana", out dataOut);
                Assert.Equal(new Object[] { "BuscarPathProgramaArreglo", "ana", null, "PRG", "params", "A", "ana" }, dataOut);
            }
        }

        [Fact]
        public void GenerarRMTReturnsTheServerResult()
        {
            using (KEdCaldp client = LogIn())
            {
                // The three elements are flattened into the echo: 6 - 3 = 3.
                Assert.Equal(3, client.GenerarRMT(new Object[] { 1, 2, 3 }));
            }
        }

        [Fact]
        public void AsignaEmpresaSetsTheSessionCompany()
        {
            using (KEdCaldp client = LogIn())
            {
                client.AsignaEmpresa(new Object[] { "ACME" });
                Object dataOut;
                // Empty input leaves only the header, so the company shows on its own.
                client.Generic(new Object[0], out dataOut);
                Assert.Equal(new Object[] { "Generic", "ana", "ACME" }, dataOut);
            }
        }

        [Fact]
        public void EjecutarSQLReturnsTheServerResult()
        {
            using (KEdCaldp client = LogIn())
            {
                Object dataOut;
                String error;
                Assert.Equal(1, client.EjecutarSQL(new Object[] { "UPDATE T" }, out dataOut, out error));
                Assert.Equal(new Object[] { "EjecutarSQL", "ana", null, "UPDATE T" }, dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void ProcesarAndProgresoReturnTheServerResult()
        {
            using (KEdCaldp client = LogIn())
            {
                Object dataOut;
                String error;
                Assert.Equal(1, client.Procesar(new Object[] { "job" }, out dataOut, out error));
                Assert.Equal(new Object[] { "Procesar", "ana", null, "job" }, dataOut);
                Assert.Equal(2, client.Progreso(new Object[] { "job", 50 }, out dataOut, out error));
                Assert.Equal(new Object[] { "Progreso", "ana", null, "job", 50 }, dataOut);
                Assert.Equal("", error);
            }
        }
    }
}
