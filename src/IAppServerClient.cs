/*
 * Declares the COM-visible operations that a client calls to choose the application server
 * endpoint, log in, and run calls that pass object arrays or strings and return status codes or
 * output data.
 */
namespace KNmPstctBD
{
	/* 
	 * 2015/03/04
	 */	
	#region usings
	
	using System;
	using System.Runtime.InteropServices;
	
	#endregion // usings
	
	/// <summary>
	/// Interface for the KNmPstct class.
	/// </summary>
    [ComVisible(true)]
	[Guid("88E112D7-C874-4D9E-A6ED-4AEA2FB3D22D")]
	public interface IAppServerClient
	{
		/// <summary>
		/// In KNmPstct this must be called before any other member, because it builds the channel
		/// that all the other calls use.
		/// </summary>
		void Set_Appserver(string server, string port);
		int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
		int Generic(Object pDataIN, out Object pDataOUT);
		DateTime BuscarFechaServidor();
		void ActualizarSalidas(string pStCodProg);
		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
		int GenerarRMT (object pDataIN);
		void AsignaEmpresa (object pDataIN);
		int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

	}
}
