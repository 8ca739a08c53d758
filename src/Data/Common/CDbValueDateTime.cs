using System;
using System.Globalization;

namespace Allador.Data.Common
{
	/// <summary>
	/// A date attribute, kept, shown and compared at the precision DateTimeFormat names.
	/// </summary>
	public class CDbValueDateTime : CDbValueBase
	{
		public enum DtFormat
		{
			/// <summary>The date alone.</summary>
			dtDate = 0,
			/// <summary>Date and time to the whole second.</summary>
			dtSecond = 1,
		}

		private DtFormat m_eDateTimeFormat = DtFormat.dtDate;

		public CDbValueDateTime(string sAttributeName, bool bNullable)
			: base(sAttributeName, typeof(DateTime), bNullable)
		{
		}

		public DtFormat DateTimeFormat
		{
			get { return m_eDateTimeFormat; }
			set
			{
				m_eDateTimeFormat = value;
				Value = Value;
			}
		}

		public override string ToText()
		{
			if (Value == null)
			{
				return string.Empty;
			}
			return ((DateTime)Value).ToString(m_eDateTimeFormat == DtFormat.dtDate ? "d" : "G", CultureInfo.CurrentCulture);
		}

		protected override object Normalize(object value)
		{
			DateTime dt = (DateTime)value;
			if (m_eDateTimeFormat == DtFormat.dtDate)
			{
				return dt.Date;
			}
			return new DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerSecond, dt.Kind);
		}
	}
}
