/*
 * Lets COM callers reach a WCF service through one object that implements both this project's COM
 * contract and the Midas IAppServer interface. Set_Appserver must run first: it stores the server
 * and service values and builds the channel every call goes through. ProgramLogin saves its input
 * in g_data_in. On failure, InicializaServer rebuilds the channel from the stored values and
 * replays that login before a retrying method repeats its call. Most methods first turn DBNull or
 * variant arguments into the object[] shapes the WCF contract expects. Dispose then closes or
 * aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmIcbccBD
{
    #region //Encabezado CLASS Interna.

    /// <summary>
    /// COM-visible proxy that forwards each call to the WCF channel and turns WCF faults
    /// into COMException so COM callers see an HRESULT error. Some methods reconnect and retry once
    /// on CommunicationException or TimeoutException; the others report the timeout text instead.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmIcbccBD.KNmIcbcc")]
    [Guid("600EA38A-B5CE-41E9-8212-4A7BE65D5754")]
    public class KNmIcbcc : IAppServerProxy, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until Set_Appserver runs and is replaced on each reconnect. A call made
        /// before Set_Appserver fails inside its try block and reaches the caller as a COMException
        /// from the final catch.
        /// </summary>
        ServiceReference.IKNmIcbccWCF channel;

        /// <summary>
        /// Appended to the exception type name when a method reports a lost connection or timeout
        /// instead of retrying.
        /// </summary>
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input saved by ProgramLogin and sent again by InicializaServer after a reconnect.
        /// It is null until a login has run.
        /// </summary>
        object g_data_in;

        /// <summary>
        /// Receives the output of the replayed login in InicializaServer; no shown code reads it
        /// afterwards.
        /// </summary>
        object g_data_out;

        /// <summary>
        /// Error text from the replayed login. It becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;

        /// <summary>
        /// Last values passed to Set_Appserver, kept so InicializaServer can build an identical
        /// channel again.
        /// </summary>
        string g_server;

        string g_service;

        #region INTERFACE WCF WEB

        #region INTERFACE SERVIDOR DCOM

        //OBTENER APPLYUPDATES
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is replaced with DBNull.Value, which COM interop hands to the
                // caller as a Null variant rather than Empty.
                object objIcbcc = this.channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objIcbcc == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return objIcbcc;
                }
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // This catch must stay ahead of CommunicationException, which FaultException
                // derives from. The server's fault message becomes the COM error text unchanged.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects, logs in again and repeats the call once. An exception from this
                // repeat is thrown inside the catch block, so the catches below do not convert it.
                InicializaServer();
                object objIcbcc = this.channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objIcbcc == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return objIcbcc;
                }                
            }
            catch (System.TimeoutException)
            {
                // A timeout gets the same single reconnect-and-repeat as a lost connection, with
                // the same null-to-DBNull mapping.
                InicializaServer();
                object objIcbcc = this.channel.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objIcbcc == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return objIcbcc;
                }
            }
            catch (Exception ex)
            {
                // Any other exception's message starts with its full type name, followed directly
                // by the text with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //OBTENER GETRECORDS
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }

            // DBNull becomes an empty string here so that the else branch below wraps it in an
            // array.
            if (Params is System.DBNull)
            {
                Params = "";
            }

            object[] arrParams; 
            // SOLO puede venir:
            //      =u el  objeto como string vacio:  ""
            //      =o un objeto como arreglo: object[]
            if (Params is object[] && !(Params is System.DBNull))
            {
                // An array is forwarded as is, so its elements go to the server unchanged.
                arrParams = (object[])Params;
            }
            else
            {
                // Anything else, including the "" set above, becomes the only element: for
                // example, Params = DBNull gives arrParams = {""}.
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            try  
            {
                // The server may rewrite arrParams through ref, but that change never reaches the
                // caller's Params.
                object objIcbcc = this.channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // On success and on the retry path the caller's Params always comes back as "",
                // whatever the server returned.
                Params = "";
                return objIcbcc;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Retries on the fresh channel with the same CommandText, arrParams and OwnerData
                // references built before the first attempt.
                InicializaServer();
                object objIcbcc = this.channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return objIcbcc;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object objIcbcc = this.channel.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return objIcbcc;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //OBTENER DATAREQUEST
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrParams;
            // A null Data is not DBNull, so it is cast as null and forwarded as a null array.
            if (!(Data is System.DBNull))
            {
                // This cast sits outside the try block. A non-array Data therefore surfaces as an
                // InvalidCastException instead of passing through the catches below.
                arrParams = (object[])Data;
            }
            else
            {
                arrParams = new object[1];
                arrParams[0] = "";
            }

            try
            {
                return this.channel.AS_DataRequest(ProviderName, arrParams);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a lost connection retries here. A timeout is reported to the caller with
                // the inactivity text instead.
                InicializaServer();
                return this.channel.AS_DataRequest(ProviderName, arrParams);
            }
            catch (System.TimeoutException ex)
            {
                // The message is the exception type name followed directly by InactivityMessage,
                // with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //OBTENER PROVIDERNAMES
        public object AS_GetProviderNames()
        {
            try
            {
                return this.channel.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single reconnect-and-repeat as AS_DataRequest; a failure in the repeat is
                // not converted.
                InicializaServer();
                return this.channel.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //OBTENER GETPARAMS
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // OwnerData is passed by ref to both attempts, so the caller sees whatever the
                // call that completed wrote into it.
                InicializaServer();
                return this.channel.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        // OBTENER ROWREQUEST
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Repeats the row request once on the rebuilt channel after a lost connection.
                InicializaServer();
                return this.channel.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //OBTENER EXECUTE
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // This method never retries. Params and OwnerData come back as the server set
                // them.
                this.channel.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Unlike the other methods, a lost connection passes its own message through
                // rather than the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        //Inicio Login
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Carga Datos Para RE-Logins
                g_data_in = p_data_in;

                // g_data_in is saved before this cast, so a non-array input is still stored and
                // fails the same way when InicializaServer replays it.
                object[] pData_in = (object[])p_data_in;
                object[] pdataOut;
                // The result code is passed through. InicializaServer treats exactly 1 as a failed
                // login.
                int result = this.channel.ProgramLogin(pData_in, out pdataOut, out p_txtError);
                p_data_out = pdataOut;
               
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                
                // Connection failures and timeouts do not throw: the caller gets 0, a boxed 0 as
                // output and the exception text. Because InicializaServer only rejects 1, a replay
                // that fails this way does not stop the retry that follows.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                
                p_data_out = 0;
                p_txtError =ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Other exceptions carry only their message here, without the type name the other
                // methods add.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        //Metodo Generico
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pData_in;
            // DBNull input is sent as a one-element array holding "", the same shape
            // AS_DataRequest builds.
            if (pDataIN is System.DBNull)
            {
                pData_in = new object[1];
                pData_in[0] = "";
            }
            else
            {
                // This cast is outside the try block, so a non-array input escapes as
                // InvalidCastException rather than a COMException.
                pData_in = (object[])pDataIN;
            }

            try
            {
               
                object[] pdataOut;
                int result = this.channel.Generic(pData_in, out pdataOut);
                pDataOUT = pdataOut;
                
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No retry: a lost connection and a timeout both become the type name followed by
                // the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        //BuscarFechaServidor
        public DateTime BuscarFechaServidor()
        {
            try
           {
                // Returns the server's date and time directly with no local conversion.
                return this.channel.BuscarFechaServidor();
           }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here on the methods put two spaces between the type name and the text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  "+ InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //ActualizarSalidas
        public void ActualizarSalidas(string pStCodProg) 
        {
            try
            {
                // This method never retries; any failure becomes a COMException.
                this.channel.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        //BuscarPathPrograma
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        { 
            try 
            {
                // The cast is inside the try block, so a non-array argument becomes a COMException
                // through the final catch.
                object[] pArrPrograma_in = (object[])pArrPrograma;
                object[] pdataOut;
                this.channel.BuscarPathProgramaArreglo(pArrPrograma_in, pStParams, pStTipUsua, pStCodUsua, out pdataOut);
                pDataOUT = pdataOut; 
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        //GenerarRMT
        public int GenerarRMT(object pDataIN)
        {
                try
                {
                    object[] pData_in = (object[])pDataIN;
                    // The cast is inside the try block, so a non-array input is reported through
                    // the final catch rather than escaping uncaught.
                    return this.channel.GenerarRMT(pData_in);
                }
                catch (System.ServiceModel.FaultException ex)
                {
                    throw new System.Runtime.InteropServices.COMException(ex.Message);
                }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (System.TimeoutException ex)
                {
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (Exception ex)
                {
                    throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
                }
        }

        //AsignaEmpresa
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pData_in = (object[])pDataIN;
                // The cast is inside the try block, so a non-array input is reported through the
                // final catch as a COMException.
                this.channel.AsignaEmpresa(pData_in);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //EjecutarSQL
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // This method retries on both a lost connection and a timeout, like
                // AS_ApplyUpdates.
                object[] pData_in = (object[])pDataIN;
                object[] pdataOut;
                int result = this.channel.EjecutarSQL(pData_in, out pdataOut, out pStError);
                pDataOUT = pdataOut;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The cast and locals are repeated because those declared in the try block are out
                // of scope inside the catch. An exception from this second call reaches the caller
                // unconverted.
                InicializaServer();
                //Llamado a la funcion  
                object[] pData_in = (object[])pDataIN;
                object[] pdataOut;
                int result = this.channel.EjecutarSQL(pData_in, out pdataOut, out pStError);
                pDataOUT = pdataOut;
                return result;
            }
            catch (System.TimeoutException)
            {
                // The timeout path repeats the same reconnect and single retry.
                InicializaServer();
                //Llamado a la funcion  
                object[] pData_in = (object[])pDataIN;
                object[] pdataOut;
                int result = this.channel.EjecutarSQL(pData_in, out pdataOut, out pStError);
                pDataOUT = pdataOut;
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            

        }

        // Inicializa Server
        private void InicializaServer()
        {
            // Rebuilds the channel from the stored server and service values before logging in,
            // because the login must travel over the new channel.
            Set_Appserver(g_server, g_service);
            // A result of 1 aborts the retry with the server's error text. Any other result,
            // including the 0 that ProgramLogin returns on a connection failure, lets the caller
            // repeat its call.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        // 'aplicación/servicio' es para dar información de conección
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored first so that InicializaServer can repeat this exact setup later.
            g_server = valueA;
            g_service = valueB;
            // The channel being replaced, often faulted after a reconnect, is aborted so it isn't left open.
            if (this.channel != null)
            {
                ((System.ServiceModel.IClientChannel)this.channel).Abort();
            }
            // Every method call after this uses the new channel, so calls made before a reconnect
            // and calls made after it never share a channel.
            channel = new ServiceWrapper<ServiceReference.IKNmIcbccWCF>(valueA, valueB).Channel;   
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
           
        }
                
        #endregion

        #region "SubProgramas internas de la Clase"
        /// <summary>
        /// Releases the current channel. An unset channel is skipped, so disposing before
        /// Set_Appserver does nothing.
        /// </summary>
        public void Dispose() 
        {
            if (this.channel != null)
            {
                // A faulted channel is aborted because calling Close on a WCF channel in the
                // Faulted state throws.
                if (((System.ServiceModel.IClientChannel)this.channel).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)this.channel).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)this.channel).Close();
                }
            }
        }
        #endregion
    }
    #endregion
}
