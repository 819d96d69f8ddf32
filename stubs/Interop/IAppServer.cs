// Stand-in for MIDAS's IAppServer COM interface (an outside type library): only the members that
// KNmPstct implements.
namespace Midas
{
	using System;

	public interface IAppServer
	{
		Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);
		Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData);
		Object AS_DataRequest(string ProviderName, Object Data);
		Object AS_GetProviderNames();
		Object AS_GetParams(string ProviderName, ref Object OwnerData);
		Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData);
		void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);
	}
}
