using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Allador.Data.Common
{
	/// <summary>
	/// One row of a table: its key and data elements, read and written through CDbObjectFactory.
	/// The SQL names TableName and the elements' attributes; values go as "@name" parameters.
	/// </summary>
	public class CDbRow
	{
		private readonly List<CDbValueBase> m_DataValues = new List<CDbValueBase>();

		private bool m_bOptimisticLocking;
		private string m_sUserAttribute = string.Empty;
		private string m_sDateAttribute = string.Empty;
		// the stored date as SelectDb read it, or as the last save wrote it
		private object m_LoadedDate;

		public string TableName { get; set; } = string.Empty;
		public CDbKey DbKey { get; set; } = new CDbKey();
		public CDbObjectFactory DbObjectFactory { get; set; }

		/// <summary>
		/// Adds a data element: a CDbValueString for String, a CDbValueDateTime for DateTime,
		/// a CDbValueBase for any other type.
		/// </summary>
		public CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable)
		{
			CDbValueBase value;
			if (type == typeof(string))
			{
				value = new CDbValueString(sAttributeName, bNullable);
			}
			else if (type == typeof(DateTime))
			{
				value = new CDbValueDateTime(sAttributeName, bNullable);
			}
			else
			{
				value = new CDbValueBase(sAttributeName, type, bNullable);
			}
			m_DataValues.Add(value);
			return value;
		}

		public CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable, object value)
		{
			CDbValueBase dbValue = AddDataElement(sAttributeName, type, bNullable);
			dbValue.Value = value;
			return dbValue;
		}

		/// <summary>
		/// Adds a key attribute without a value; when DbKey already holds the attribute (the
		/// caller set the key first), that value is returned as it is.
		/// </summary>
		public CDbValueBase AddKeyElement(string sAttributeName, Type type)
		{
			CDbValueBase value = DbKey.GetDbValue(sAttributeName);
			if (value == null)
			{
				value = new CDbValueBase(sAttributeName, type, false);
				DbKey.KeyValues.Add(value);
			}
			return value;
		}

		public void SetDbValue(string sAttributeName, object value)
		{
			GetDbValue(sAttributeName).Value = value;
		}

		/// <summary>
		/// The data or key element of that name, or null.
		/// </summary>
		public CDbValueBase GetDbValue(string sAttributeName)
		{
			return m_DataValues.Find(v => v.AttributeName == sAttributeName) ?? DbKey.GetDbValue(sAttributeName);
		}

		/// <summary>
		/// Reads the data elements of the row DbKey names; false when there is no such row.
		/// </summary>
		public bool SelectDb()
		{
			using (DbConnection connection = DbObjectFactory.CreateConnection())
			{
				connection.Open();
				DbCommand command = CreateCommand(connection, null,
					"SELECT " + JoinNames(m_DataValues, "{0}", ", ") + " FROM " + TableName + " WHERE " + DbKey.KeyCondition(), DbKey.KeyValues);
				using (DbDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
					{
						return false;
					}
					for (int i = 0; i < m_DataValues.Count; i++)
					{
						m_DataValues[i].Value = reader.GetValue(i);
					}
				}
			}
			if (m_bOptimisticLocking)
			{
				m_LoadedDate = GetDbValue(m_sDateAttribute).Value;
			}
			return true;
		}

		/// <summary>
		/// Gives each integer key attribute without a value the next free number of the table;
		/// values already set stay.
		/// </summary>
		public bool QueryNewKey()
		{
			foreach (CDbValueBase key in DbKey.KeyValues)
			{
				if (key.Value == null && (key.DataType == typeof(short) || key.DataType == typeof(int) || key.DataType == typeof(long)))
				{
					using (DbConnection connection = DbObjectFactory.CreateConnection())
					{
						connection.Open();
						key.Value = CreateCommand(connection, null,
							"SELECT COALESCE(MAX(" + key.AttributeName + "), 0) + 1 FROM " + TableName, new CDbValueBase[0]).ExecuteScalar();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Inserts the key and data elements in the transaction; true when one row was written.
		/// </summary>
		public bool InsertDb(DbTransaction dbTransaction)
		{
			StampLocking();
			List<CDbValueBase> values = new List<CDbValueBase>(DbKey.KeyValues);
			values.AddRange(m_DataValues);
			string sSql = "INSERT INTO " + TableName + " (" + JoinNames(values, "{0}", ", ") + ") VALUES (" + JoinNames(values, "@{0}", ", ") + ")";
			return Execute(dbTransaction, sSql, values);
		}

		/// <summary>
		/// Updates the data elements of the row DbKey names in the transaction; true when one
		/// row was written.
		/// </summary>
		public bool UpdateDb(DbTransaction dbTransaction)
		{
			StampLocking();
			List<CDbValueBase> values = new List<CDbValueBase>(m_DataValues);
			values.AddRange(DbKey.KeyValues);
			string sSql = "UPDATE " + TableName + " SET " + JoinNames(m_DataValues, "{0} = @{0}", ", ") + " WHERE " + DbKey.KeyCondition();
			return Execute(dbTransaction, sSql, values);
		}

		/// <summary>
		/// True when optimistic locking is on and the stored date differs from the one loaded,
		/// that is, someone else saved the row since.
		/// </summary>
		public bool IsLocked()
		{
			if (!m_bOptimisticLocking)
			{
				return false;
			}
			using (DbConnection connection = DbObjectFactory.CreateConnection())
			{
				connection.Open();
				return IsLocked(connection, null);
			}
		}

		public bool IsLocked(DbTransaction dbTransaction)
		{
			return m_bOptimisticLocking && IsLocked(dbTransaction.Connection, dbTransaction);
		}

		/// <summary>
		/// Every save then writes the user (unless sUserAttribute is empty) and the date, and
		/// IsLocked compares the date. The dialogs add both data elements first.
		/// </summary>
		public void EnableOptimisticLocking(string sUserAttribute, string sDateAttribute)
		{
			m_bOptimisticLocking = true;
			m_sUserAttribute = sUserAttribute;
			m_sDateAttribute = sDateAttribute;
		}

		private bool IsLocked(DbConnection connection, DbTransaction dbTransaction)
		{
			CDbValueDateTime stored = new CDbValueDateTime(m_sDateAttribute, true);
			stored.DateTimeFormat = CDbValueDateTime.DtFormat.dtSecond;
			stored.Value = CreateCommand(connection, dbTransaction,
				"SELECT " + m_sDateAttribute + " FROM " + TableName + " WHERE " + DbKey.KeyCondition(), DbKey.KeyValues).ExecuteScalar();
			return !Equals(stored.Value, m_LoadedDate);
		}

		/// <summary>
		/// Sets the user and date elements for a save.
		/// </summary>
		private void StampLocking()
		{
			if (m_bOptimisticLocking)
			{
				if (m_sUserAttribute != string.Empty)
				{
					SetDbValue(m_sUserAttribute, Environment.UserName);
				}
				SetDbValue(m_sDateAttribute, DateTime.Now);
			}
		}

		/// <summary>
		/// Runs the INSERT or UPDATE; after one row was written, the date it wrote is the one
		/// IsLocked compares with.
		/// </summary>
		private bool Execute(DbTransaction dbTransaction, string sSql, List<CDbValueBase> values)
		{
			bool bRc = CreateCommand(dbTransaction.Connection, dbTransaction, sSql, values).ExecuteNonQuery() == 1;
			if (bRc && m_bOptimisticLocking)
			{
				m_LoadedDate = GetDbValue(m_sDateAttribute).Value;
			}
			return bRc;
		}

		/// <summary>
		/// A command on the connection (in the transaction, if any) with each value as the
		/// parameter "@" + its attribute name.
		/// </summary>
		internal static DbCommand CreateCommand(DbConnection connection, DbTransaction dbTransaction, string sSql, IEnumerable<CDbValueBase> values)
		{
			DbCommand command = connection.CreateCommand();
			command.Transaction = dbTransaction;
			command.CommandText = sSql;
			foreach (CDbValueBase value in values)
			{
				DbParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@" + value.AttributeName;
				parameter.Value = value.Value ?? DBNull.Value;
				command.Parameters.Add(parameter);
			}
			return command;
		}

		internal static string JoinNames(List<CDbValueBase> values, string sFormat, string sSeparator)
		{
			return string.Join(sSeparator, values.ConvertAll(v => string.Format(sFormat, v.AttributeName)).ToArray());
		}
	}
}
