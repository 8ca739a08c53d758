// Stand-in for the ADO.NET providers of Oracle (Oracle.ManagedDataAccess.Client) and IBM DB2 (IBM.Data.DB2),
// which are not served for .NET Framework here, and for their servers, which do not run here: a provider
// registered under both names whose connections go to MariaDB through MySql.Data.
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace Stubs
{
	/// <summary>
	/// The factory that DbProviderFactories hands out for both names.
	/// </summary>
	public sealed class StandInProviderFactory : DbProviderFactory
	{
		public static readonly StandInProviderFactory Instance = new StandInProviderFactory();

		public override DbConnection CreateConnection()
		{
			return new StandInConnection();
		}
	}

	/// <summary>
	/// A connection to MariaDB: Data Source or Server, User ID or UID, Password or PWD, Initial
	/// Catalog or Database become MySql.Data's Server, Uid, Pwd and Database, and every other key
	/// goes on as it is. Commands and transactions are MySql.Data's own.
	/// </summary>
	public sealed class StandInConnection : DbConnection
	{
		// each key of the Oracle or DB2 string that MySql.Data names otherwise, and its MySql.Data name
		static readonly string[,] s_KeyMap = { { "Data Source", "Server" }, { "User ID", "Uid" }, { "Password", "Pwd" }, { "Initial Catalog", "Database" } };

		readonly MySqlConnection m_Connection = new MySqlConnection();
		string m_sConnectionString = string.Empty;

		public override string ConnectionString
		{
			get { return m_sConnectionString; }
			set
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = value;
				for (int i = 0; i < s_KeyMap.GetLength(0); i++)
				{
					object oValue;
					if (builder.TryGetValue(s_KeyMap[i, 0], out oValue))
					{
						builder.Remove(s_KeyMap[i, 0]);
						builder[s_KeyMap[i, 1]] = oValue;
					}
				}
				m_Connection.ConnectionString = builder.ConnectionString;
				m_sConnectionString = value;
			}
		}

		public override string Database { get { return m_Connection.Database; } }
		public override string DataSource { get { return m_Connection.DataSource; } }
		public override string ServerVersion { get { return m_Connection.ServerVersion; } }
		public override ConnectionState State { get { return m_Connection.State; } }

		public override void ChangeDatabase(string sDatabase)
		{
			m_Connection.ChangeDatabase(sDatabase);
		}

		public override void Open()
		{
			m_Connection.Open();
		}

		public override void Close()
		{
			m_Connection.Close();
		}

		public override DataTable GetSchema(string sCollectionName)
		{
			return m_Connection.GetSchema(sCollectionName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return m_Connection.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return m_Connection.CreateCommand();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_Connection.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
