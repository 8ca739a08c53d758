using System;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// A list of table rows, one per key, each column naming its attribute.
	/// </summary>
	public class CDbListView : ListView
	{
		public bool EnableSorting { get; set; }
		public void SelectItem(int nIndex, bool bEnsureVisible) { throw new NotImplementedException(); }
		public void UpdateRow(CDbObjectFactory dbObjectFactory, string sTableName, int nIndex) { throw new NotImplementedException(); }
		public void AppendRow(CDbObjectFactory dbObjectFactory, string sTableName, CDbKey dbKey) { throw new NotImplementedException(); }
	}
}
