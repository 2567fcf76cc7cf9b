// Does the desktop client's part on a machine without COM: creates KEdCaldp and calls it.
// Usage: Example.exe HOST PORT USER [COMPANY]
using System;
using System.Linq;
using KEdCaldpBD;

public static class Program
{
    public static void Main(string[] args)
    {
        // Set_Appserver comes first so that every later call has a server to go to. HOST, PORT and
        // USER are required; a missing one throws before anything is sent.
        KEdCaldp server = new KEdCaldp();
        server.Set_Appserver(args[0], args[1]);
        Object dataOut;
        String error;
        int result = server.ProgramLogin(new Object[] { args[2] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + result + " " + Show(dataOut) + " error: " + error);
        // Only a 0 from ProgramLogin goes on. Any other result means the login was refused, and
        // error says why.
        if (result == 0)
        {
            server.AsignaEmpresa(new Object[] { args.Length > 3 ? args[3] : "" });
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            int recsOut;
            Object parameters = "1";
            Object ownerData = "";
            Object records = server.AS_GetRecords("EMPLEADOS", 10, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " " + Show(records));
            result = server.EjecutarSQL(new Object[] { "UPDATE EMPLEADOS SET ACTIVO = 1" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + Show(dataOut) + " error: " + error);
        }
        server.Dispose();
    }

    /// <summary>
    /// Prints nested arrays recursively, e.g. {a, {b, 1}}, and prints null as "null".
    /// </summary>
    private static String Show(Object value)
    {
        Object[] array = value as Object[];
        if (array != null)
            return "{" + String.Join(", ", array.Select(Show)) + "}";
        return value == null ? "null" : value.ToString();
    }
}
