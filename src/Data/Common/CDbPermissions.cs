using System;

namespace Allador.Data.Common
{
	/// <summary>
	/// Asks the server which privileges the logged-in user holds.
	/// </summary>
	public static class CDbPermissions
	{
		/// <summary>
		/// Whether the user of the factory's connection holds the privilege ("UPDATE", "INSERT")
		/// on the table, granted on the table, its database or globally.
		/// </summary>
		public static bool HasObjectPermission(string sTableName, string sPrivilege, CDbObjectFactory dbObjectFactory)
		{
			throw new NotImplementedException();
		}
	}
}
