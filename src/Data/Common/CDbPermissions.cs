using System;
using System.Data.Common;

namespace Allador.Data.Common
{
	/// <summary>
	/// Asks the server which privileges the logged-in user holds.
	/// </summary>
	public static class CDbPermissions
	{
		// The user's grants globally, on the current database (whose name a grant may give as a
		// LIKE pattern) and on the table; GRANTEE reads 'user'@'host', CURRENT_USER() user@host.
		private const string SQL_HAS_PRIVILEGE =
			"SELECT COUNT(*) FROM (" +
			"SELECT GRANTEE, PRIVILEGE_TYPE FROM information_schema.USER_PRIVILEGES " +
			"UNION ALL SELECT GRANTEE, PRIVILEGE_TYPE FROM information_schema.SCHEMA_PRIVILEGES WHERE DATABASE() LIKE TABLE_SCHEMA " +
			"UNION ALL SELECT GRANTEE, PRIVILEGE_TYPE FROM information_schema.TABLE_PRIVILEGES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table" +
			") p, (SELECT CURRENT_USER() AS u, SUBSTRING_INDEX(CURRENT_USER(), '@', -1) AS h) c " +
			"WHERE p.GRANTEE = CONCAT('''', LEFT(c.u, CHAR_LENGTH(c.u) - CHAR_LENGTH(c.h) - 1), '''@''', c.h, '''') " +
			"AND p.PRIVILEGE_TYPE = @privilege";

		/// <summary>
		/// Whether the user of the factory's connection holds the privilege ("UPDATE", "INSERT")
		/// on the table, granted on the table, its database or globally.
		/// </summary>
		public static bool HasObjectPermission(string sTableName, string sPrivilege, CDbObjectFactory dbObjectFactory)
		{
			using (DbConnection connection = dbObjectFactory.CreateConnection())
			{
				connection.Open();
				DbCommand command = connection.CreateCommand();
				command.CommandText = SQL_HAS_PRIVILEGE;
				AddParameter(command, "@table", sTableName);
				AddParameter(command, "@privilege", sPrivilege);
				return Convert.ToInt64(command.ExecuteScalar()) > 0;
			}
		}

		private static void AddParameter(DbCommand command, string sName, string sValue)
		{
			DbParameter parameter = command.CreateParameter();
			parameter.ParameterName = sName;
			parameter.Value = sValue;
			command.Parameters.Add(parameter);
		}
	}
}
