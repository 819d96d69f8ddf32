/*
 * Exposes a WCF service channel to COM callers and forwards each IAppServer and IAppServerClient
 * call to the operation of the same name on the channel held in com. Set_Appserver must run first,
 * because it builds that channel and saves the server and port. ProgramLogin saves its input so
 * that InicializaServer can later rebuild the channel and log in again. A service fault becomes a
 * COMException carrying the fault message. On a communication or timeout failure, some methods
 * reconnect through InicializaServer and retry once, and the others raise a COMException carrying
 * the inactivity text. Dispose aborts a faulted channel and closes a healthy one.
 */
namespace KNmPstctBD
{
	/* 
	 * 2015/03/04
	 */
	#region usings

	using System;
	using System.ServiceModel;
	using Midas;
	using System.Runtime.InteropServices;
	#endregion // usings

	/// <summary>
	/// This class implements the IAppServerClient interface. 
	/// </summary>
	[ComVisible(true)]
	[Guid("A6266FEE-64C3-4E61-B7B0-BD16AA9E19DC"), ProgId("KNmPstctBD.KNmPstct")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class KNmPstct : IAppServerClient, IAppServer, IDisposable
	{
		// WCF 
		#region Instancia WCF 
		ServiceReference.IKNmPstctWCF com;
		#endregion

		#region IAppServer Members

		/// <summary>
		/// This Spanish text follows the exception type name in the COM errors raised when a
		/// channel failure is not retried.
		/// </summary>
		private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
		{
			Object tObject;
			// The FaultException handler must stay ahead of the CommunicationException handler,
			// because FaultException derives from CommunicationException; a service-side fault is
			// therefore reported to the caller and not retried.
			try
			{
				tObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null reply is returned as DBNull.Value, both here and in each retry below.
				if (tObject == null)
					return DBNull.Value;
				else
					return tObject;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			  
			catch (CommunicationException )
			{				
				// The retry runs outside any try block, so a second failure is not converted to a
				// COMException here. InicializaServer can also throw a COMException that carries
				// the login error.
				InicializaServer();				
				tObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (tObject == null)
					return DBNull.Value;
				else
					return tObject;
			}
			catch (TimeoutException )
			{
				// In this method a timeout is handled like a communication failure: the client
				// reconnects, logs in again and retries once.
				InicializaServer();				
				tObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (tObject == null)
					return DBNull.Value;
				else
					return tObject;
			}
			catch (Exception e)
			{
				// The COMException message is the exception's full type name followed directly by
				// its message, with no separator between them.
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// COM inputs are normalized before the call. For example, Params = 5 is sent as object[] {
		/// 5 }, and DBNull is sent as object[] { "" }.
		/// </summary>
		public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
		{

			// Ocurre cuando se envia un null
			if (CommandText == null)
				CommandText = "";

			// Ocurre cuando se envia un null
			if (Params is DBNull)
				Params = "";

			// Coloco los parámetros en un arreglo de tipo objeto.
			object[] rParams;
			// Any non-array value, including the empty string that replaced DBNull, is wrapped as
			// a one-element array.
			if (Params is object[])
				rParams = (object[])Params;
			else
			{
				rParams = new object[1];
				rParams[0] = Params;
			}

			object tReturn;
			try
			{
				tReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref rParams, ref OwnerData);
				// Params is a ref argument that goes back to the COM caller. After a successful
				// call it is overwritten with an empty string, and values the service returns in
				// rParams are not copied back.
				Params = "";
				return tReturn;
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException )
			{				
				InicializaServer();				
				// The retry reuses the same rParams array and ends the same way, by clearing
				// Params.
				tReturn = com.AS_GetRecords(ProviderName, Count, out 	RecsOut, Options, CommandText, ref rParams, ref OwnerData);
				Params = "";
				return tReturn;
			}
			catch (TimeoutException )
			{
				InicializaServer();				
				tReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref rParams, ref OwnerData);
				Params = "";
				return tReturn;
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// DBNull is sent as a one-element array that holds an empty string. Any other Data must be
		/// an object[]; a different type makes the cast throw InvalidCastException before the try,
		/// so that exception is not converted to a COMException here.
		/// </summary>
		public Object AS_DataRequest(string ProviderName, Object Data)
		{
			object[] rParams;
			// Coloco los parámetros en un arreglo de tipo objeto.
			if (!(Data is DBNull))
				rParams = (object[])Data;
			else
			{
				rParams = new object[1];
				rParams[0] = "";
			}
			try
			{
				return com.AS_DataRequest(ProviderName, rParams);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException )
			{				
				InicializaServer();				
				return com.AS_DataRequest(ProviderName, rParams);
			}
			catch (TimeoutException e)
			{
				// Unlike AS_ApplyUpdates and AS_GetRecords, this method does not retry on a
				// timeout; it reports the inactivity text instead.
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public Object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException )
			{				
				InicializaServer();				
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public Object AS_GetParams(string ProviderName, ref Object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException )
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		/// <summary>
		/// The call is forwarded unchanged. As in AS_GetParams and AS_GetProviderNames, a
		/// communication failure triggers one reconnect and retry, while a timeout is reported with
		/// the inactivity text.
		/// </summary>
		public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException )
			{				
				InicializaServer();				
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
			catch (CommunicationException e)
			{
				// This method never reconnects; a communication failure is passed on with the
				// exception's own message.
				throw new COMException(e.Message);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		#endregion

		#region IAppServerClient Members

		/// <summary>
		/// The input is stored in g_data_in before the call, even if the call then fails, so that
		/// InicializaServer can replay this login later. p_data_in must be an object[].
		/// </summary>
		public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
		{
			try
			{
				g_data_in = p_data_in;
				object[] rDataOut;
				int tReturn = com.ProgramLogin((object[])p_data_in, out rDataOut, out p_txtError);
				p_data_out = rDataOut;
				return tReturn;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// Communication and timeout failures do not throw. They return 0, set p_data_out
				// to 0 and put the exception message in p_txtError, and InicializaServer treats
				// that combination as a failed login.
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (TimeoutException e)
			{
				p_data_out = 0;
				p_txtError = e.Message;
				return 0;
			}
			catch (Exception e)
			{
				throw new COMException(e.Message);
			}
		}

		public int Generic(Object pDataIN, out Object pDataOUT)
		{
			// DBNull input becomes object[] { "" }. Any other value must be an object[], or the
			// cast throws before the try.
			object[] rParams;
			// Coloco los parámetros en un arreglo de tipo objeto.
			if (pDataIN is DBNull)
			{
				rParams = new object[1];
				rParams[0] = "";
			}
			else
				rParams = (object[])pDataIN;
			try
			{
				object[] rDataOut;
				int tReturn = com.Generic(rParams, out rDataOut);
				pDataOUT = rDataOut;
				return tReturn;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// This method never retries on a channel failure; both kinds of failure report the
				// inactivity text after the type name.
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + e.Message);
			}
		}

		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				// From this method on, two spaces separate the type name from the text, unlike in
				// the methods above.
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
		{
			try
			{
				object[] rDataOut;
				// The cast sits inside the try, so a pArrPrograma that is not an array is reported
				// as a COMException that names InvalidCastException.
				com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out rDataOut);
				pDataOUT = rDataOut;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public int GenerarRMT(object pDataIN)
		{
			try
			{
				return com.GenerarRMT((object[])pDataIN);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				// pDataIN must be an object[]. A mismatch surfaces through the generic handler as
				// a COMException.
				com.AsignaEmpresa((object[])pDataIN);
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (TimeoutException e)
			{
				throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		/// <summary>
		/// EjecutarSQL is the only IAppServerClient method that reconnects and retries once after a
		/// communication or timeout failure.
		/// </summary>
		public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
		{
			object[] rParams;
			object[] rDataOut;
			int tReturn;
			try
			{
				rParams = (object[])pDataIN;
				tReturn = com.EjecutarSQL(rParams, out rDataOut, out pStError);
				pDataOUT = rDataOut;
				return tReturn;
			}
			catch (FaultException e)
			{
				throw new COMException(e.Message);
			}
			catch (CommunicationException )
			{
				InicializaServer();
				// The cast is repeated in each handler because, under C# definite-assignment
				// rules, rParams assigned in the try is not definitely assigned inside a catch.
				rParams = (object[])pDataIN;
				tReturn = com.EjecutarSQL(rParams, out rDataOut, out pStError);
				pDataOUT = rDataOut;
				return tReturn;
			}
			catch (TimeoutException )
			{
				InicializaServer();
				rParams = (object[])pDataIN;
				tReturn = com.EjecutarSQL(rParams, out rDataOut, out pStError);
				pDataOUT = rDataOut;
				return tReturn;
			}
			catch (Exception e)
			{
				throw new COMException(e.GetType().FullName + "  " + e.Message);
			}
		}

		#endregion

        /// <summary>
        /// These fields hold state for InicializaServer. g_data_in keeps the last ProgramLogin
        /// input, and g_server and g_port keep the last endpoint passed to Set_Appserver.
        /// g_data_out and g_Txterror receive the outputs of the replayed login.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_server;
        string g_port;

        /// <summary>
        /// Reconnects to the endpoint saved by the last Set_Appserver and replays the login data
        /// saved by the last ProgramLogin; a login result of 1, or of 0 with an error text (a
        /// communication or timeout failure), is raised as a COM error carrying that text.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver aborts the current channel and builds a new one, so the caller's retry
            // after this method returns uses a fresh channel.
            Set_Appserver(g_server, g_port);
            // ProgramLogin stores the same g_data_in again. It turns channel failures into a 0
            // result with error text, so a failed replay reaches the throw below rather than
            // calling InicializaServer again.
            int tLogin = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (tLogin == 1 || (tLogin == 0 && !string.IsNullOrEmpty(g_Txterror)))
            {
                throw new COMException(g_Txterror);
            }
        }

		public void Set_Appserver(string server, string port)
		{
            // The endpoint is saved before the channel is built, so that InicializaServer can
            // rebuild the channel from it later.
            g_server = server;
            g_port = port;

            // Every call to Set_Appserver creates a new channel; the previous one is aborted, as
            // it may be broken and Close would wait on it.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The returned channel is later cast to IClientChannel for Abort, State and Close, so
            // it must implement that interface.
            com = new ValreviaDiscovery.ServiceWrapper<ServiceReference.IKNmPstctWCF>(server, port).Channel;
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{

		}

		#region IDisposable Members

		public void Dispose()
		{
			// Nothing happens if Set_Appserver was never called. A faulted channel is aborted
			// because it cannot be closed gracefully, and a healthy channel is closed.
			if (com != null)
				if (((IClientChannel)com).State == CommunicationState.Faulted)
					((IClientChannel)com).Abort();
				else
					((IClientChannel)com).Close();
		}

		#endregion
	}
}
