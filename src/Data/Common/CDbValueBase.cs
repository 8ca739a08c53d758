using System;
using System.Globalization;

namespace Allador.Data.Common
{
	/// <summary>
	/// One attribute of a row: its name, .NET type, whether it may be null, and its value.
	/// </summary>
	public class CDbValueBase
	{
		private readonly string m_sAttributeName;
		private readonly Type m_DataType;
		private readonly bool m_bNullable;
		private object m_Value;

		public CDbValueBase(string sAttributeName, Type type, bool bNullable)
		{
			m_sAttributeName = sAttributeName;
			m_DataType = type;
			m_bNullable = bNullable;
		}

		public string AttributeName
		{
			get { return m_sAttributeName; }
		}

		public Type DataType
		{
			get { return m_DataType; }
		}

		public bool Nullable
		{
			get { return m_bNullable; }
		}

		/// <summary>
		/// Null stands for a database NULL (DBNull is taken as null); anything else is converted
		/// to DataType.
		/// </summary>
		public object Value
		{
			get { return m_Value; }
			set { m_Value = (value == null || value is DBNull) ? null : Normalize(Convert.ChangeType(value, m_DataType, CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Converts text typed by a user. False when the text cannot be converted to DataType or
		/// is empty for a value that is not nullable; empty text gives null.
		/// </summary>
		public virtual bool TryParse(string sText, out object value)
		{
			value = null;
			if (string.IsNullOrEmpty(sText))
			{
				return m_bNullable;
			}
			try
			{
				value = Normalize(Convert.ChangeType(sText, m_DataType, CultureInfo.CurrentCulture));
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				return false;
			}
		}

		/// <summary>
		/// The value as a user reads it; empty for null.
		/// </summary>
		public virtual string ToText()
		{
			return m_Value == null ? string.Empty : Convert.ToString(m_Value, CultureInfo.CurrentCulture);
		}

		protected virtual object Normalize(object value)
		{
			return value;
		}
	}
}
