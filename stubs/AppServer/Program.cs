// Stand-in for the application server that KNmIcbcc talks to, which can't be had here. It serves
// the IKNmIcbccWCF contract over net.tcp and answers each call from what it received and from what
// its session was told before (user, company, providers used).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmIcbccBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>Opens the stand-in at net.tcp://localhost:port/service.</summary>
        public static ServiceHost Open(int port, string service)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmIcbccWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/" + service);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            string service = args.Length > 1 ? args[1] : "KNmIcbccWCF";
            Open(port, service);
            Console.WriteLine("Serving at net.tcp://localhost:" + port + "/" + service);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    // Values in object-typed slots are strings, numbers or dates: Mono's WCF drops the contract's
    // ServiceKnownType, so an object[] there would not serialize. Mono's WCF sends a FaultException's
    // own text only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmIcbccWCF
    {
        string user;
        string company;
        readonly List<string> providers = new List<string>();

        string Use(string provider)
        {
            if (!providers.Contains(provider))
            {
                providers.Add(provider);
            }
            return provider + "@" + company + "/" + user;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Use(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Use(ProviderName) + ": " + CommandText.Trim() + " (" + string.Join(",", Params) + ")";
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Use(ProviderName) + ": " + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Use(ProviderName) + ": " + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Use(ProviderName) + ": " + Row + " " + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Use(ProviderName) + ": " + CommandText + " (" + Params + ")";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(login))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no informado";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Codigo de programa vacio");
            }
            Console.WriteLine("Salida de " + pStCodProg + " (" + user + ")");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)("programas/" + pStTipUsua + "/" + p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = pDataIN[0] as string;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { company + "/" + user + ": " + pDataIN[0] };
            pStError = "";
            return 0;
        }
    }
}
