/*
 * Defines the COM-visible contract, with a fixed GUID, through which COM clients reach the login,
 * generic call, server date, SQL and related operations. KNmIcbcc implements it and casts the
 * loosely typed object parameters to arrays before calling the WCF service.
 */
using System;
using System.Runtime.InteropServices;


namespace KNmIcbccBD
{
    [ComVisible(true)]
    [Guid("944C28E4-97F4-4391-9148-D6EA85C6BDBF")]
    public interface IAppServerProxy
    {
        void Set_Appserver(string valueA, string valueB);
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
    }
}
