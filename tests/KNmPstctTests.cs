using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KNmPstctBD;
using Xunit;

public class KNmPstctTests
{
	const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

	static KNmPstct Login(int port, string user)
	{
		var client = new KNmPstct();
		client.Set_Appserver("localhost", port.ToString());
		object data;
		string error;
		Assert.Equal(0, client.ProgramLogin(new object[] { user }, out data, out error));
		Assert.Equal("", error);
		Assert.Equal(new object[] { user }, data);
		return client;
	}

	[Fact]
	public void SessionCallsGoThroughTheServer()
	{
		using (AppServer.AppServer.Start(18101))
		{
			var client = Login(18101, "ana");
			Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			client.ActualizarSalidas("P01");
			object paths;
			client.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "x", "T", "U", out paths);
			Assert.Equal(new object[] { "P01|x|T|U", "P02|x|T|U" }, paths);
			Assert.Equal(2, client.GenerarRMT(new object[] { "a", "b" }));
			object generic;
			// DBNull reaches the server as a one-element array, as the count of 1 shows, and comes
			// back as { "" }.
			Assert.Equal(1, client.Generic(DBNull.Value, out generic));
			Assert.Equal(new object[] { "" }, generic);
			client.AsignaEmpresa(new object[] { "E1" });
			object rows;
			string error;
			Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out rows, out error));
			// The company from AsignaEmpresa is kept by this session's server instance and placed
			// ahead of the statement.
			Assert.Equal(new object[] { "E1", "SELECT 1" }, rows);
			Assert.Equal("", error);
			client.Dispose();
		}
	}

	[Fact]
	public void ProviderCallsSendTheirInputs()
	{
		using (AppServer.AppServer.Start(18102))
		{
			var client = Login(18102, "ana");
			object prms = DBNull.Value, owner = "o";
			int count;
			// Null CommandText joins as empty and DBNull params as one empty element, so "P1", ""
			// and "" give "P1||"; RecsOut is the length of params, 1.
			Assert.Equal("P1||", client.AS_GetRecords("P1", -1, out count, 0, null, ref prms, ref owner));
			Assert.Equal(1, count);
			Assert.Equal("", prms);
			prms = new object[] { "a", "b" };
			Assert.Equal("P1|C|a|b", client.AS_GetRecords("P1", -1, out count, 0, "C", ref prms, ref owner));
			Assert.Equal(2, count);
			// The server returns null for a non-null delta, and the client hands that back as
			// DBNull.
			Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("P2", "delta", 0, out count, ref owner));
			Assert.Equal(0, count);
			Assert.Equal("P3|a|b", client.AS_DataRequest("P3", new object[] { "a", "b" }));
			Assert.Equal("P3|", client.AS_DataRequest("P3", DBNull.Value));
			Assert.Equal("P4|o", client.AS_GetParams("P4", ref owner));
			Assert.Equal("o", owner);
			Assert.Equal("P5|r|2|o", client.AS_RowRequest("P5", "r", 2, ref owner));
			object exec = "x";
			client.AS_Execute("P6", "C", ref exec, ref owner);
			Assert.Equal("P6|C|x", exec);
			// The server's provider list is static, so it outlives hosts and may hold names from
			// other tests; the check only needs P1 to P6 to be among them.
			Assert.Subset(new HashSet<string>(((string)client.AS_GetProviderNames()).Split(',')), new HashSet<string> { "P1", "P2", "P3", "P4", "P5", "P6" });
			client.Dispose();
		}
	}

	[Fact]
	public void ServiceRefusalsComeBack()
	{
		using (AppServer.AppServer.Start(18103))
		{
			var client = new KNmPstct();
			client.Set_Appserver("localhost", "18103");
			// The FaultException the server throws before login arrives as a COMException with the
			// same message.
			var e = Assert.Throws<COMException>(() => client.BuscarFechaServidor());
			Assert.Equal("BuscarFechaServidor: the session has not logged in", e.Message);
			object data;
			string error;
			Assert.Equal(1, client.ProgramLogin(new object[] { " " }, out data, out error));
			Assert.Equal("No user given", error);
			client.Dispose();
		}
	}

	[Fact]
	public void NoServerIsReportedAndItsFaultedChannelDisposed()
	{
		var client = new KNmPstct();
		client.Set_Appserver("localhost", "18104");
		object data;
		string error;
		// Nothing listens on 18104: login still returns 0 but with a non-empty error, and later
		// calls fail with a message ending in the inactivity text.
		Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out data, out error));
		Assert.NotEmpty(error);
		var e = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out data));
		Assert.EndsWith(Inactivity, e.Message);
		client.Dispose();
	}

	[Fact]
	public void DroppedConnectionLogsInAgain()
	{
		var host = AppServer.AppServer.Start(18105);
		var client = Login(18105, "ana");
		// Aborting drops the session, and the new host's instance has no user and refuses calls
		// until ProgramLogin, so this call's success shows that the client logged in again.
		host.Abort();
		host = AppServer.AppServer.Start(18105);
		object prms = new object[] { "a" }, owner = null;
		int count;
		Assert.Equal("P7|C|a", client.AS_GetRecords("P7", -1, out count, 0, "C", ref prms, ref owner));
		host.Abort();
		host = AppServer.AppServer.Start(18105);
		object rows;
		string error;
		Assert.Equal(0, client.EjecutarSQL(new object[] { "S" }, out rows, out error));
		// The restarted session never ran AsignaEmpresa, so its company is null.
		Assert.Equal(new object[] { null, "S" }, rows);
		host.Abort();
		host = AppServer.AppServer.Start(18105);
		object exec = "x";
		Assert.Throws<COMException>(() => client.AS_Execute("P8", "C", ref exec, ref owner));
		client.Dispose();
		host.Abort();
	}
}
