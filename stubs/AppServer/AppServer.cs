// Stand-in application server: the real one is not rebuilt. It hosts ServiceReference.IKNmPstctWCF
// at net.tcp://localhost:{port}/IKNmPstctWCF, one instance per session, and answers each call from
// the call's own input.
namespace AppServer
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using KNmPstctBD.ServiceReference;

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class AppServer : IKNmPstctWCF
	{
		static readonly List<string> providers = new List<string>();
		string user;
		object company;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
			Start(port);
			Console.WriteLine("Listening on net.tcp://localhost:{0}/IKNmPstctWCF", port);
			Thread.Sleep(Timeout.Infinite);
		}

		public static ServiceHost Start(int port)
		{
			var host = new ServiceHost(typeof(AppServer));
			host.AddServiceEndpoint(typeof(IKNmPstctWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmPstctWCF");
			host.Open();
			return host;
		}

		static string Join(IEnumerable<object> items)
		{
			return string.Join("|", items.Select(i => i is object[] ? Join((object[])i) : Convert.ToString(i)));
		}

		// Logs the call, refuses it before login and returns the text joining its arguments.
		string Call(string operation, params object[] args)
		{
			string text = Join(args);
			Console.WriteLine(operation + " " + text);
			if (user == null)
				throw new FaultException(operation + ": the session has not logged in");
			return text;
		}

		string Provider(string operation, string providerName, params object[] args)
		{
			lock (providers)
				if (!providers.Contains(providerName))
					providers.Add(providerName);
			return Call(operation, new object[] { providerName }.Concat(args).ToArray());
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Console.WriteLine("ProgramLogin " + Join(pDataIN ?? new object[0]));
			string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : null;
			pDataOUT = null;
			if (string.IsNullOrWhiteSpace(name))
			{
				pStError = "No user given";
				return 1;
			}
			user = name;
			pStError = "";
			pDataOUT = new object[] { user };
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Provider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = Delta == null ? 1 : 0;
			return Delta == null ? "No delta for provider " + ProviderName : null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			Provider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			RecsOut = Params.Length;
			return Join(new object[] { ProviderName, CommandText, Params });
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return Provider("AS_DataRequest", ProviderName, Data);
		}

		public object AS_GetProviderNames()
		{
			Call("AS_GetProviderNames");
			lock (providers)
				return string.Join(",", providers);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			return Provider("AS_GetParams", ProviderName, OwnerData);
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			return Provider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Provider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
			Params = Join(new object[] { ProviderName, CommandText, Params });
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Call("Generic", pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Call("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Call("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = pArrPrograma.Select(p => (object)Join(new[] { p, pStParams, pStTipUsua, pStCodUsua })).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Call("GenerarRMT", pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Call("AsignaEmpresa", pDataIN);
			company = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Call("EjecutarSQL", pDataIN);
			pDataOUT = null;
			if (string.IsNullOrWhiteSpace(Convert.ToString(pDataIN[0])))
			{
				pStError = "No statement given";
				return 1;
			}
			pStError = "";
			pDataOUT = new[] { company }.Concat(pDataIN).ToArray();
			return 0;
		}
	}
}
