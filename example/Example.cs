// The client program's part: Example.exe SERVER PORT USER [STATEMENT]
using System;
using KNmPstctBD;

/// <summary>
/// Logs in to the application server named on the command line, prints the server's date, then
/// sends the optional statement to both AS_GetRecords and EjecutarSQL and prints each answer; it
/// returns 1 when login is refused and 0 otherwise, and disposes the client in either case.
/// </summary>
static class Example
{
	static string Show(object value)
	{
		// An array prints as its items joined by commas, so { "a", "b" } shows as a, b.
		return value is object[] ? string.Join(", ", (object[])value) : Convert.ToString(value);
	}

	static int Main(string[] args)
	{
		// There is no COM here, so the class that COM would create is created directly.
		var client = new KNmPstct();
		try
		{
			client.Set_Appserver(args[0], args[1]);
			object data;
			string error;
			int code = client.ProgramLogin(new object[] { args[2] }, out data, out error);
			Console.WriteLine("ProgramLogin: {0} [{1}] {2}", code, Show(data), error);
			if (code != 0 || error != "")
			{
				Console.WriteLine("Login refused: " + error);
				return 1;
			}
			Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
			string statement = args.Length > 3 ? args[3] : "";
			int recsOut;
			// A missing statement is sent as an empty string.
			object prms = DBNull.Value, owner = null;
			object records = client.AS_GetRecords("Example", -1, out recsOut, 0, statement, ref prms, ref owner);
			Console.WriteLine("AS_GetRecords: {0} ({1} params)", Show(records), recsOut);
			code = client.EjecutarSQL(new object[] { statement }, out data, out error);
			Console.WriteLine("EjecutarSQL: {0} [{1}] {2}", code, Show(data), error);
			return 0;
		}
		finally
		{
			client.Dispose();
		}
	}
}
