// Stand-in for the remote application server, which is a whole back end and is not rebuilt here.
// It serves the IKEdCaldpWCF contract on net.tcp://localhost:PORT/KEdCaldpWCF and computes each
// answer from what the call sends: a login per session, one provider store for the server's life,
// and an echo of what it received for the calls whose real work lies in the back end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusDiscovery;
using KEdCaldpBD.ServiceReference;

namespace KEdCaldpWCF
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServiceHost host = Open(args[0]);
            Console.WriteLine("KEdCaldpWCF listening on net.tcp://localhost:" + args[0] + "/KEdCaldpWCF; Enter stops it");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>Opens the stand-in server on net.tcp://localhost:port/KEdCaldpWCF.</summary>
        public static ServiceHost Open(String port)
        {
            ServiceHost host = new ServiceHost(typeof(KEdCaldpService));
            ServiceWrapper<IKEdCaldpWCF>.UseKnownTypes(host.AddServiceEndpoint(typeof(IKEdCaldpWCF),
                new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KEdCaldpWCF"));
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KEdCaldpService : IKEdCaldpWCF
    {
        private static readonly Dictionary<String, Object> providers = new Dictionary<String, Object>();
        private String user;
        private Object company;

        /// <summary>Logs the call and refuses it when the session has not logged in.</summary>
        private void Receive(String operation, params Object[] values)
        {
            Console.WriteLine(operation + " " + Show(values));
            if (user == null)
                throw new FaultException(operation + ": debe iniciar sesión con ProgramLogin");
        }

        private static String Show(Object value)
        {
            Object[] array = value as Object[];
            if (array != null)
                return "{" + String.Join(", ", array.Select(Show)) + "}";
            return value == null ? "null" : value.ToString();
        }

        /// <summary>{ operation, user, company, values received }, an array argument giving its elements.</summary>
        private Object[] Echo(String operation, params Object[] values)
        {
            Receive(operation, values);
            return new Object[] { operation, user, company }
                .Concat(values.SelectMany(value => value as Object[] ?? new[] { value })).ToArray();
        }

        private int EchoOut(String operation, Object[] values, out Object[] dataOut, out String error)
        {
            dataOut = Echo(operation, (Object)values);
            error = "";
            return dataOut.Length - 3;
        }

        public int ProgramLogin(Object[] pDataIN, out Object[] pDataOUT, out String pStError)
        {
            Console.WriteLine("ProgramLogin " + Show(pDataIN));
            String login = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as String : null;
            if (String.IsNullOrEmpty(login))
            {
                pDataOUT = new Object[0];
                pStError = "ProgramLogin: falta el usuario";
                return 1;
            }
            user = login;
            pDataOUT = new Object[] { user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(Object[] pDataIN)
        {
            Receive("AsignaEmpresa", pDataIN);
            company = pDataIN[0];
        }

        public DateTime BuscarFechaServidor()
        {
            Receive("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            Receive("ActualizarSalidas", pStCodProg);
        }

        public Object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            Receive("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (providers)
                providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref Object[] Params, ref Object OwnerData)
        {
            Receive("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Object data;
            lock (providers)
                providers.TryGetValue(ProviderName, out data);
            RecsOut = Count;
            return new Object[] { data, CommandText, Params };
        }

        public Object AS_GetProviderNames()
        {
            Receive("AS_GetProviderNames");
            lock (providers)
                return String.Join(",", providers.Keys);
        }

        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            return Echo("AS_GetParams", ProviderName, OwnerData);
        }

        public Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            return Echo("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public Object AS_DataRequest(String ProviderName, Object[] Data)
        {
            return Echo("AS_DataRequest", ProviderName, Data);
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            Receive("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(Object[] pDataIN, out Object[] pDataOUT)
        {
            String error;
            return EchoOut("Generic", pDataIN, out pDataOUT, out error);
        }

        public void BuscarPathProgramaArreglo(Object[] pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object[] pDataOUT)
        {
            pDataOUT = Echo("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
        }

        public int GenerarRMT(Object[] pDataIN)
        {
            return Echo("GenerarRMT", (Object)pDataIN).Length - 3;
        }

        public int EjecutarSQL(Object[] pDataIN, out Object[] pDataOUT, out String pStError)
        {
            return EchoOut("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(Object[] pDataIn, out Object[] pDataOut, out String pStError)
        {
            return EchoOut("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(Object[] pDataIn, out Object[] pDataOut, out String pStError)
        {
            return EchoOut("Progreso", pDataIn, out pDataOut, out pStError);
        }
    }
}
