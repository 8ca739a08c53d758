using System.Collections.Generic;

namespace Allador.Data.Common
{
	/// <summary>
	/// The key of one row: its attributes and their values.
	/// </summary>
	public class CDbKey
	{
		private readonly List<CDbValueBase> m_KeyValues = new List<CDbValueBase>();

		public CDbKey()
		{
		}

		/// <summary>
		/// Names the key of a record, for example new CDbKey("ID, SUB", 5, 2): the
		/// comma-separated attributes, then their values in the same order.
		/// </summary>
		public CDbKey(string sKeyAttributes, params object[] values)
		{
			string[] names = sKeyAttributes.Replace(" ", "").Split(',');
			for (int i = 0; i < names.Length; i++)
			{
				CDbValueBase value = new CDbValueBase(names[i], values[i].GetType(), false);
				value.Value = values[i];
				m_KeyValues.Add(value);
			}
		}

		/// <summary>
		/// The attribute names, comma-separated.
		/// </summary>
		public string KeyAttributes
		{
			get { return string.Join(",", m_KeyValues.ConvertAll(v => v.AttributeName).ToArray()); }
		}

		internal List<CDbValueBase> KeyValues
		{
			get { return m_KeyValues; }
		}

		/// <summary>
		/// "a = @a AND b = @b": the WHERE condition of the key, with its values as parameters.
		/// </summary>
		internal string KeyCondition()
		{
			return CDbRow.JoinNames(m_KeyValues, "{0} = @{0}", " AND ");
		}

		/// <summary>
		/// Null when the key has no attribute of that name.
		/// </summary>
		public CDbValueBase GetDbValue(string sAttributeName)
		{
			return m_KeyValues.Find(v => v.AttributeName == sAttributeName);
		}
	}
}
