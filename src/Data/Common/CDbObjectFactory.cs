using System;
using System.Data.Common;

namespace Allador.Data.Common
{
	/// <summary>
	/// Opens connections of one ADO.NET provider, named by its invariant name or its class,
	/// with one connection string.
	/// </summary>
	public class CDbObjectFactory
	{
		public enum DataProviderClass
		{
			Unknown = 0,
			ADONET_SQLServer,
			NativeSqlServer,
			ManagedOracle,
			MySqlConnectNet,
			DB2DataServer,
		}

		/// <summary>
		/// How a connection signs in.
		/// </summary>
		public enum eAuthentificationMethod
		{
			eNone = 0,
			// the database's or server's own login
			eServerAuthentification = 1,
			// the Windows or operating system login
			WindowsAuthentification = 2,
		}

		// ADO.NET invariant names, indexed by DataProviderClass; the Data Links dialog gives an OLE DB string
		private static readonly string[] s_ProviderNames =
		{
			string.Empty,
			"System.Data.OleDb",
			"System.Data.SqlClient",
			"Oracle.ManagedDataAccess.Client",
			"MySql.Data.MySqlClient",
			"IBM.Data.DB2",
		};

		private DbProviderFactory m_DbProviderFactory;
		private string m_sConnectionString = string.Empty;
		private string m_sLastErrorMessage = string.Empty;

		/// <summary>
		/// Why the last Initialize failed.
		/// </summary>
		public string LastErrorMessage
		{
			get { return m_sLastErrorMessage; }
		}

		public static string GetProviderNameFromClass(DataProviderClass eClass)
		{
			int nIndex = (int)eClass;
			return nIndex >= 0 && nIndex < s_ProviderNames.Length ? s_ProviderNames[nIndex] : string.Empty;
		}

		public static DataProviderClass GetProviderClassFromName(string sProviderName)
		{
			int nIndex = string.IsNullOrEmpty(sProviderName) ? -1 : Array.IndexOf(s_ProviderNames, sProviderName);
			return nIndex > 0 ? (DataProviderClass)nIndex : DataProviderClass.Unknown;
		}

		public bool Initialize(DataProviderClass eClass, string sConnectionString)
		{
			return Initialize(GetProviderNameFromClass(eClass), sConnectionString);
		}

		/// <summary>
		/// True only when the provider is registered and a connection with the string opens;
		/// otherwise LastErrorMessage says why.
		/// </summary>
		public bool Initialize(string sProviderName, string sConnectionString)
		{
			try
			{
				m_DbProviderFactory = DbProviderFactories.GetFactory(sProviderName);
				m_sConnectionString = sConnectionString;
				using (DbConnection connection = CreateConnection())
				{
					connection.Open();
				}
				m_sLastErrorMessage = string.Empty;
				return true;
			}
			catch (Exception e)
			{
				m_sLastErrorMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// A new, closed connection with the string given to Initialize.
		/// </summary>
		public DbConnection CreateConnection()
		{
			DbConnection connection = m_DbProviderFactory.CreateConnection();
			connection.ConnectionString = m_sConnectionString;
			return connection;
		}
	}
}
