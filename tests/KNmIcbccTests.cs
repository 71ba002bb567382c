using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KNmIcbccBD;
using Xunit;

namespace Tests
{
    // Each test starts the stand-in server on a port of its own and goes through KNmIcbcc as a COM
    // client does: Set_Appserver, ProgramLogin, then the call.
    public class KNmIcbccTests : IDisposable
    {
        const string Service = "KNmIcbccWCF";
        static int lastPort = 18600;
        /// <summary>
        /// The first instance gets 18601 and the next 18602; Interlocked keeps instances built at
        /// once from sharing a port.
        /// </summary>
        readonly int port = Interlocked.Increment(ref lastPort);
        ServiceHost host;
        readonly KNmIcbcc proxy = new KNmIcbcc();

        public KNmIcbccTests()
        {
            host = AppServer.Program.Open(port, Service);
            proxy.Set_Appserver("localhost:" + port, Service);
        }

        public void Dispose()
        {
            host.Abort();
        }

        void Login(string user)
        {
            object dataOut;
            string error;
            // The result and error are dropped; tests that check them call ProgramLogin directly.
            proxy.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        void CutConnection()
        {
            // The new host starts with no sessions, so the user and company the old session held
            // are gone.
            host.Close();
            host = AppServer.Program.Open(port, Service);
        }

        object GetRecords(string provider, string commandText, ref object param)
        {
            int recsOut;
            object ownerData = null;
            return proxy.AS_GetRecords(provider, -1, out recsOut, 0, commandText, ref param, ref ownerData);
        }

        [Fact]
        public void ProgramLogin_GivesTheServersAnswer()
        {
            object dataOut;
            string error;
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Set_Appserver_ReachesTheNamedServer()
        {
            Login("ana");
            host.Close();
            ServiceHost other = AppServer.Program.Open(port + 1000, "Otro");
            try
            {
                proxy.Set_Appserver("localhost:" + (port + 1000), "Otro");
                Login("bea");
                // The first host is closed, so the count of 1 can only come from the server on
                // port+1000 under the name Otro.
                Assert.Equal(1, proxy.GenerarRMT(new object[] { "a" }));
            }
            finally
            {
                other.Abort();
            }
        }

        [Fact]
        public void AS_GetRecords_SendsItsArgumentsAndResetsParams()
        {
            Login("ana");
            int recsOut;
            object param = new object[] { "a", "b" }, ownerData = null;
            object result = proxy.AS_GetRecords("clientes", -1, out recsOut, 0, "select", ref param, ref ownerData);
            // With no AsignaEmpresa the null company concatenates as nothing, giving
            // clientes@/ana, and RecsOut is the 2 elements of Params.
            Assert.Equal("clientes@/ana: select (a,b)", result);
            Assert.Equal(2, recsOut);
            Assert.Equal("", param);
        }

        [Fact]
        public void AS_ApplyUpdates_GivesDBNullForANullResult()
        {
            Login("ana");
            int errorCount = -1;
            object ownerData = null;
            Assert.Equal(DBNull.Value, proxy.AS_ApplyUpdates("clientes", "delta", 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void AS_DataRequest_SendsTheData()
        {
            Login("ana");
            Assert.Equal("clientes@/ana: x,y", proxy.AS_DataRequest("clientes", new object[] { "x", "y" }));
        }

        [Fact]
        public void AS_GetProviderNames_NamesTheProvidersUsed()
        {
            Login("ana");
            object param = "";
            GetRecords("clientes", "", ref param);
            proxy.AS_DataRequest("pedidos", new object[] { "x" });
            // Each provider is recorded on first use and kept in that order, so a repeat would not
            // be listed twice.
            Assert.Equal("clientes,pedidos", proxy.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams_SendsOwnerData()
        {
            Login("ana");
            object ownerData = "dueno";
            Assert.Equal("clientes@/ana: dueno", proxy.AS_GetParams("clientes", ref ownerData));
        }

        [Fact]
        public void AS_RowRequest_SendsTheRow()
        {
            Login("ana");
            object ownerData = null;
            Assert.Equal("clientes@/ana: fila 3", proxy.AS_RowRequest("clientes", "fila", 3, ref ownerData));
        }

        [Fact]
        public void AS_Execute_GivesBackOwnerData()
        {
            Login("ana");
            object param = "p", ownerData = null;
            proxy.AS_Execute("clientes", "update", ref param, ref ownerData);
            Assert.Equal("clientes@/ana: update (p)", ownerData);
        }

        [Fact]
        public void Generic_GivesBackWhatItSent()
        {
            Login("ana");
            object dataOut;
            Assert.Equal(2, proxy.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_GivesTheServersDate()
        {
            Login("ana");
            // Both ends read the same clock, so a minute either side leaves room for the call's
            // delay.
            Assert.InRange(proxy.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_FaultReachesTheCallerAsCOMException()
        {
            Login("ana");
            proxy.ActualizarSalidas("P1");
            COMException ex = Assert.Throws<COMException>(() => proxy.ActualizarSalidas(""));
            Assert.Equal("Codigo de programa vacio", ex.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesAPathEachProgram()
        {
            Login("ana");
            object dataOut;
            proxy.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "ana", out dataOut);
            // Each name becomes programas/ + user type + / + name + .exe + space + params, e.g. P1
            // gives programas/A/P1.exe -x; the user code is not used.
            Assert.Equal(new object[] { "programas/A/P1.exe -x", "programas/A/P2.exe -x" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_GivesTheServersCount()
        {
            Login("ana");
            Assert.Equal(3, proxy.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_GivesTheServersAnswer()
        {
            Login("ana");
            object dataOut;
            string error;
            Assert.Equal(0, proxy.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "/ana: select 1" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void AsignaEmpresa_SetsTheSessionsCompany()
        {
            Login("ana");
            // The company is held by the server session, so EjecutarSQL in the same session sees
            // emp.
            proxy.AsignaEmpresa(new object[] { "emp" });
            object dataOut;
            string error;
            proxy.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error);
            Assert.Equal(new object[] { "emp/ana: select 1" }, (object[])dataOut);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login("ana");
            proxy.Dispose();
            COMException ex = Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
            // After Dispose the call fails with the ObjectDisposedException's type name inside the
            // COMException's message.
            Assert.Contains("ObjectDisposedException", ex.Message);
        }

        [Fact]
        public void DBNullAndNull_AreSentAsEmptyValues()
        {
            Login("ana");
            object param = DBNull.Value;
            Assert.Equal("clientes@/ana:  ()", GetRecords("clientes", null, ref param));
            Assert.Equal("", param);

            object dataOut;
            Assert.Equal(1, proxy.Generic(DBNull.Value, out dataOut));
            // DBNull in place of the array arrives as a one-element array holding an empty string.
            Assert.Equal(new object[] { "" }, (object[])dataOut);

            Assert.Equal("clientes@/ana: ", proxy.AS_DataRequest("clientes", DBNull.Value));
        }

        [Fact]
        public void ConnectionCut_RetryingCallsLogInAgain()
        {
            Login("ana");
            // Reads the private channel field by reflection to keep the channel from before the
            // cut; if that field is renamed, GetField returns null and this line throws.
            ICommunicationObject oldChannel = (ICommunicationObject)typeof(KNmIcbcc).GetField("channel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
            CutConnection();
            object param = "";
            // The new session starts without a user, so ana in the answer shows KNmIcbcc logged in
            // again before retrying; the old channel is expected closed.
            Assert.Equal("clientes@/ana:  ()", GetRecords("clientes", "", ref param));
            Assert.Equal(CommunicationState.Closed, oldChannel.State);

            CutConnection();
            object dataOut;
            string error;
            proxy.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error);
            Assert.Equal(new object[] { "/ana: select 1" }, (object[])dataOut);
        }

        [Fact]
        public void ConnectionCut_RefusedLoginGivesTheRefusal()
        {
            Login("");
            CutConnection();
            object param = "";
            COMException ex = Assert.Throws<COMException>(() => GetRecords("clientes", "", ref param));
            Assert.Equal("Usuario no informado", ex.Message);
        }

        [Fact]
        public void ConnectionCut_GenericGivesTheInactivityText()
        {
            Login("ana");
            CutConnection();
            object dataOut;
            COMException ex = Assert.Throws<COMException>(() => proxy.Generic(new object[] { "a" }, out dataOut));
            // Unlike GetRecords, Generic is expected to fail after a cut, its message ending in
            // this text.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        }

        [Fact]
        public void ProgramLogin_NoServerGivesZeroAndTheError()
        {
            Login("ana");
            host.Close();
            object dataOut;
            string error;
            // With no server, ProgramLogin is expected to return 0 and put 0 in dataOut, with the
            // failure only in error, rather than throw.
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }
    }
}
