// Plays the COM client's part: dotnet run --project example -- SERVER SERVICE USER PROVIDER COMMAND
using System;
using System.Runtime.InteropServices;
using KNmIcbccBD;

namespace Example
{
    /// <summary>
    /// Within Main, fewer than five arguments throw IndexOutOfRangeException on the args lookups,
    /// and the COMException catch does not take it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            KNmIcbcc proxy = new KNmIcbcc();
            try
            {
                proxy.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                int login = proxy.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                // dataOut is typed object, so it is cast back; when it is not an array, such as
                // the 0 the tests expect when no server answers, the value itself is printed.
                object[] data = dataOut as object[];
                Console.WriteLine("ProgramLogin: " + login + " [" + (data != null ? string.Join(",", data) : dataOut) + "] " + error);

                int recsOut;
                // The tests show DBNull sent as an empty value, with param coming back as an empty
                // string.
                object param = DBNull.Value, ownerData = null;
                object records = proxy.AS_GetRecords(args[3], -1, out recsOut, 0, args[4], ref param, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " " + records);

                Console.WriteLine("BuscarFechaServidor: " + proxy.BuscarFechaServidor());
                proxy.Dispose();
                return 0;
            }
            catch (COMException ex)
            {
                Console.WriteLine("COMException: " + ex.Message);
                return 1;
            }
        }
    }
}
