using System;
using System.Data.Common;

namespace Allador.Data.Common
{
	/// <summary>
	/// One row of a table: its key and data elements, read and written through CDbObjectFactory.
	/// </summary>
	public class CDbRow
	{
		public string TableName { get; set; } = string.Empty;
		public CDbKey DbKey { get; set; } = new CDbKey();
		public CDbObjectFactory DbObjectFactory { get; set; }

		public CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable) { throw new NotImplementedException(); }
		public CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable, object value) { throw new NotImplementedException(); }
		public CDbValueBase AddKeyElement(string sAttributeName, Type type) { throw new NotImplementedException(); }
		public void SetDbValue(string sAttributeName, object value) { throw new NotImplementedException(); }
		public CDbValueBase GetDbValue(string sAttributeName) { throw new NotImplementedException(); }
		public bool SelectDb() { throw new NotImplementedException(); }
		public bool QueryNewKey() { throw new NotImplementedException(); }
		public bool InsertDb(DbTransaction dbTransaction) { throw new NotImplementedException(); }
		public bool UpdateDb(DbTransaction dbTransaction) { throw new NotImplementedException(); }
		public bool IsLocked() { throw new NotImplementedException(); }
		public bool IsLocked(DbTransaction dbTransaction) { throw new NotImplementedException(); }
		public void EnableOptimisticLocking(string sUserAttribute, string sDateAttribute) { throw new NotImplementedException(); }
	}
}
