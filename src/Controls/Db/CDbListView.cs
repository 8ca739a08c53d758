using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// A list of table rows, one per key, each column naming its attribute.
	/// </summary>
	public class CDbListView : ListView
	{
		private bool m_bEnableSorting;

		/// <summary>
		/// While true a click on a column header sorts the rows by that column; false leaves the
		/// rows in the order they were added.
		/// </summary>
		public bool EnableSorting
		{
			get { return m_bEnableSorting; }
			set
			{
				m_bEnableSorting = value;
				if (!value)
				{
					ListViewItemSorter = null;
				}
			}
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			base.OnColumnClick(e);
			if (m_bEnableSorting)
			{
				ListViewItemSorter = new CColumnComparer(e.Column);
			}
		}

		/// <summary>
		/// Selects and focuses the row alone, and scrolls it into view when bEnsureVisible is true.
		/// </summary>
		public void SelectItem(int nIndex, bool bEnsureVisible)
		{
			SelectedItems.Clear();
			Items[nIndex].Selected = true;
			Items[nIndex].Focused = true;
			if (bEnsureVisible)
			{
				EnsureVisible(nIndex);
			}
		}

		/// <summary>
		/// Reads the row of the item's key (its Tag) from the table again and shows it.
		/// </summary>
		public void UpdateRow(CDbObjectFactory dbObjectFactory, string sTableName, int nIndex)
		{
			ReadRow(dbObjectFactory, sTableName, Items[nIndex]);
		}

		/// <summary>
		/// Reads the row of the key from the table and adds it at the end, with the key as Tag.
		/// </summary>
		public void AppendRow(CDbObjectFactory dbObjectFactory, string sTableName, CDbKey dbKey)
		{
			ListViewItem item = new ListViewItem();
			item.Tag = dbKey;
			ReadRow(dbObjectFactory, sTableName, item);
			Items.Add(item);
		}

		/// <summary>
		/// Fills the item's cells, one per column, from the row of its key; a NULL shows as empty.
		/// </summary>
		private void ReadRow(CDbObjectFactory dbObjectFactory, string sTableName, ListViewItem item)
		{
			List<string> columns = new List<string>();
			foreach (ColumnHeader column in Columns)
			{
				columns.Add(column.Name);
			}

			using (DbConnection connection = dbObjectFactory.CreateConnection())
			{
				connection.Open();
				CDbKey dbKey = (CDbKey)item.Tag;
				DbCommand command = CDbRow.CreateCommand(connection, null,
					"SELECT " + string.Join(", ", columns) + " FROM " + sTableName + " WHERE " + dbKey.KeyCondition(), dbKey.KeyValues);

				using (DbDataReader reader = command.ExecuteReader())
				{
					if (reader.Read())
					{
						for (int i = 0; i < columns.Count; i++)
						{
							string sText = reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i), CultureInfo.CurrentCulture);
							if (i == 0)
							{
								item.Text = sText;
							}
							else if (i < item.SubItems.Count)
							{
								item.SubItems[i].Text = sText;
							}
							else
							{
								item.SubItems.Add(sText);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Orders rows by the text of one column, as numbers when both cells are numbers.
		/// </summary>
		private class CColumnComparer : IComparer
		{
			private readonly int m_nColumn;

			public CColumnComparer(int nColumn)
			{
				m_nColumn = nColumn;
			}

			public int Compare(object x, object y)
			{
				string sX = CellText((ListViewItem)x);
				string sY = CellText((ListViewItem)y);
				decimal dX, dY;
				if (decimal.TryParse(sX, NumberStyles.Number, CultureInfo.CurrentCulture, out dX) && decimal.TryParse(sY, NumberStyles.Number, CultureInfo.CurrentCulture, out dY))
				{
					return dX.CompareTo(dY);
				}
				return string.Compare(sX, sY, StringComparison.CurrentCulture);
			}

			private string CellText(ListViewItem item)
			{
				return m_nColumn < item.SubItems.Count ? item.SubItems[m_nColumn].Text : string.Empty;
			}
		}
	}
}
