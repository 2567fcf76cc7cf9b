/*
 * Exposes a COM object that relays each call from a COM client to a WCF service over a session
 * channel, which ServiceWrapper builds from a host and port. Set_Appserver must run first, because
 * until then com is null and every call fails. ProgramLogin keeps its input in g_data_in so that
 * InicializaServer can rebuild the channel and log in again when a connection is lost. Each method
 * casts the COM variant input to object[], calls the operation of the same name on com and turns
 * the exceptions into COMException. Faults keep only their message. Some methods reconnect and
 * retry once after a CommunicationException, while others report the inactivity message. Dispose
 * closes the channel, or aborts it if it has faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;

 

[assembly: ComVisibleAttribute(true)]
namespace KEdCaldpBD
{
    /// <summary>
    /// COM interface for the non-provider operations. The AS_ members that COM clients also call
    /// come from Midas.IAppServer, which the class implements alongside this interface.
    /// </summary>
    [Guid("6FFB9D22-DF4D-434D-B60C-91B60D02C708")]
    [ComVisible(true)]
    public interface IKEdCaldp
    {
        /// <summary>
        /// Stores the host and port and builds the channel. It must come before any other call.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// A return value of 1 counts as a failed login in InicializaServer. Lost connections and
        /// timeouts also report 1, with the text in p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);

    }

    /// <summary>
    /// AutoDual gives COM clients both early-bound and late-bound access to the class's public
    /// members. The ProgId is the name clients use to create it.
    /// </summary>
    [Guid("5D32CA73-4DCF-4074-ABC8-7C70F388A1FD")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KEdCaldpBD.KEdCaldp")]
    public class KEdCaldp : IKEdCaldp,Midas.IAppServer, IDisposable  
    {
        /// <summary>
        /// Spanish text telling the user that the inactivity time was exceeded and asking them to
        /// log in again. Most timeout handlers append it after the exception type name, either
        /// directly or after two spaces.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Session proxy that every operation goes through. Only Set_Appserver replaces it.
        /// </summary>
        private ServiceReference.IKEdCaldpWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call. InicializaServer replays it to log in on a new
        /// channel.
        /// </summary>
        Object g_data_in;
        /// <summary>
        /// Receive the output and error text of a replayed login. A failed replay throws g_Txterror
        /// as a COMException.
        /// </summary>
        Object g_data_out;
        String g_Txterror;
        /// <summary>
        /// Kept by Set_Appserver so InicializaServer can reconnect to the same endpoint.
        /// </summary>
        String g_host;
        String g_port;
        /// <summary>
        /// Creates no channel. Set_Appserver has to be called before any operation.
        /// </summary>
        public KEdCaldp()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then repeats the last login. The
        /// retry handlers call it before they repeat an operation. If the login returns 1, it
        /// throws instead, so the retry never runs.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
         }
        public void Set_Appserver(String host, String port)
        {
            g_host = host;
            g_port = port;
            // Each call aborts the previous channel, which may be faulted, and creates a new one;
            // g_host and g_port are kept so that InicializaServer can build the same channel
            // again.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.IKEdCaldpWCF>(host, port).Channel;

        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Relays a provider delta to the service. A null result comes back as DBNull.Value, so the
        /// COM caller receives a Null variant.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object lPObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lPObject == null)
                    return DBNull.Value;
                else
                    return lPObject;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // Only the fault message reaches the COM caller. The exception type name is
                // dropped.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // A lost connection triggers one reconnect and one retry. If the retry throws,
                // that exception leaves the method unwrapped, because the later catch clauses of
                // the same try do not handle it.
                InicializaServer();
                Object lPObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lPObject == null)
                    return DBNull.Value;
                else
                    return lPObject;
            }
            catch (System.TimeoutException e)
            {
                // The server may already have applied the delta, so a timeout is not retried.
                throw new COMException(e.GetType().FullName + Message);
            }

            catch (Exception e)
            {
                // The type name and the message are joined with no separator. For example,
                // "System.InvalidCastException" is followed directly by its message text.
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Normalizes the COM arguments to the shapes the service contract expects, then fetches
        /// records. Both lost connections and timeouts reconnect and retry once.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options,
                             String CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params becomes "", so the wrapping below sends it as the one-element array
            // {""}.
            if (Params is DBNull)
            {
                Params = "";
            }


            Object[] pParams;
            // An object[] is passed through as is. Any other value is wrapped, so a single string
            // "abc" is sent as {"abc"}.
            if ((Params is Object[]) && !(Params is DBNull))
            {
                pParams = (Object[])Params;
            }
            else
            {
                pParams = new Object[1];
                pParams[0] = Params;
            }

            try
            {
                Object pData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // The caller's Params comes back as an empty string, not as the pParams array the
                // service returned by reference.
                Params = "";
                return pData;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                Object pData =  com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return pData;

            }
            catch (System.TimeoutException)
            {
                // Here a timeout also reconnects and retries once, unlike in AS_ApplyUpdates.
                InicializaServer();
                Object pData = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return pData;

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// A DBNull Data becomes {""}. Any other value is cast to object[] before the try, so a
        /// value that is not an array throws InvalidCastException to the caller without being
        /// turned into a COMException.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] pData;
            if (!(Data is DBNull))
            {
                pData = (Object[])Data;
            }
            else
            {
                pData = new Object[1];
                pData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and logs in again, then repeats the request once.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }


        }

        /// <summary>
        /// Follows the AS_ pattern: faults keep their message, a lost connection gets one reconnect
        /// and retry, and a timeout reports the inactivity message.
        /// </summary>
        public Object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames. OwnerData is passed by reference in both the
        /// first call and the retry.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }


        }

        /// <summary>
        /// Same error handling as AS_GetParams, with the row and request type passed straight
        /// through.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Runs a provider command with no retry. Every failure is reported to the caller as a
        /// COMException.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException le)
            {
                // A lost connection reports only the channel's message, not the inactivity text.
                throw new COMException(le.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
 
        /// <summary>
        /// Logs in through the current channel and returns the service's code. A lost connection or
        /// timeout returns 1 rather than throwing.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {

            try
            {
                // Stored before the cast, so the input is kept for replay even if the cast throws.
                g_data_in = p_data_in;
                // Inside the try, a non-array input ends in the last catch clause as a
                // COMException that carries only the message.
                Object[] lPdataIN = (object[])(p_data_in);
                Object[] lPdataOUT;
                int ret = com.ProgramLogin(lPdataIN, out lPdataOUT, out p_txtError);
                p_data_out = lPdataOUT;
                return ret;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // On lost connection or timeout the login reports 1, a failed login, with the
                // message in p_txtError instead of throwing; InicializaServer then throws it.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Unlike most methods, no type name is prepended here.
                throw new COMException(e.Message);
            }

        }

        /// <summary>
        /// Relays a generic request. A DBNull input is sent as {""}, and the cast of any other
        /// value happens outside the try.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] lPdataIN;
            if (pDataIN is DBNull)
            {
                lPdataIN = new Object[1];
                lPdataIN[0] = "";
            }
            else
            {
                lPdataIN = (object[])(pDataIN);
            }

            try
            {
                Object[] lPdataOUT;

                int ret = com.Generic(lPdataIN, out lPdataOUT);
                pDataOUT = lPdataOUT;
                return ret;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Lost connections are not retried in this method. They are reported with the
                // inactivity message, just like timeouts.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime with no retry. The handlers put two spaces between the
        /// type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Sends the program code to the service. It does not retry, and it reports failures the
        /// same way BuscarFechaServidor does.
        /// </summary>
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {

                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// The program array is cast inside the try, so a non-array input becomes a COMException
        /// prefixed with the type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] lPdataIN = (object[])(pArrPrograma);
                Object[] lPdataOUT;
                com.BuscarPathProgramaArreglo(lPdataIN, pStParams, pStTipUsua, pStCodUsua, out lPdataOUT);
                pDataOUT = lPdataOUT;
                return;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }


        }

        /// <summary>
        /// Returns the service's integer result unchanged. Communication errors are thrown rather
        /// than encoded in the return value.
        /// </summary>
        public int GenerarRMT(Object pDataIN)
        {
            try
            {

                Object[] lPdataIN = (object[])(pDataIN);

                return com.GenerarRMT(lPdataIN);



            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Forwards the array to the service, with no output and no retry.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                Object[] lPdataIN = (object[])(pDataIN);
                com.AsignaEmpresa(lPdataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Runs the request through the service. A lost connection gets one reconnect and retry,
        /// while a timeout is reported without a retry.
        /// </summary>
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            Object[] lPdataIN;
            Object[] lPdataOUT;
            int retorno;

            try
            {
                // The input is cast again in the retry handler because a variable assigned inside
                // the try cannot be used in a catch block.
                lPdataIN = (object[])(pDataIN);
                retorno = com.EjecutarSQL(lPdataIN, out lPdataOUT, out pStError);
                pDataOUT = lPdataOUT;
                return retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // If InicializaServer throws because the repeated login fails, the statement is
                // not sent a second time.
                InicializaServer();
                Object[] plPdataIN = (object[])(pDataIN);
                retorno = com.EjecutarSQL(plPdataIN, out lPdataOUT, out pStError);
                pDataOUT = lPdataOUT;
                return retorno;
            }
            catch (System.TimeoutException e)
            {
                // The server may already have run the statement, so a timeout is not retried.
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Lost connections and timeouts do not throw here. The method returns 0, puts the
        /// exception message in pStError and sets pDataOut to the integer 0 rather than to an
        /// array.
        /// </summary>
        public int Procesar(Object pDataIn, out Object pDataOut, out string pStError)
        {
            try
            {

                Object[] lPdataIN = (object[])(pDataIn);

                Object[] lPdataOUT;
                int ret = com.Procesar(lPdataIN, out lPdataOUT, out pStError);
                pDataOut = lPdataOUT;
                return ret;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                pDataOut = 0;
                pStError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// Both lost connections and timeouts reconnect, log in again and repeat the request once.
        /// As in AS_GetRecords, a timeout is retried.
        /// </summary>
        public int Progreso(Object pDataIn, out Object pDataOut, out string pStError)
        {
            Object[] lPdataIN;
            Object[] lPdataOUT;
            Object[] plPdataIN;
            Object[] plPdataOUT;
            int retorno;

            try
            {
                lPdataIN = (object[])(pDataIn);

                retorno = com.Progreso(lPdataIN, out lPdataOUT, out pStError);
                pDataOut = lPdataOUT;
                return retorno;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The input is cast again because lPdataIN, assigned inside the try, cannot be
                // used in this catch block.
                plPdataIN = (object[])(pDataIn);
                retorno = com.Progreso(plPdataIN, out plPdataOUT, out pStError);
                pDataOut = plPdataOUT;
                return retorno;

            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                plPdataIN = (object[])(pDataIn);
                retorno = com.Progreso(plPdataIN, out plPdataOUT, out pStError);
                pDataOut = plPdataOUT;
                return retorno;

            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        //Destruye las referencia del Proxy //
        public void Dispose()
        {  
            // Calling Close on a faulted WCF channel throws, so a faulted channel is aborted and
            // only a healthy one is closed.
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)(com)).Close();
                }
            }
        }
 
    }
}
