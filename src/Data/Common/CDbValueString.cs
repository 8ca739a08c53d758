namespace Allador.Data.Common
{
	/// <summary>
	/// A string attribute; text longer than MaxLength (-1: no limit) is refused.
	/// </summary>
	public class CDbValueString : CDbValueBase
	{
		private int m_nMaxLength = -1;

		public CDbValueString(string sAttributeName, bool bNullable)
			: base(sAttributeName, typeof(string), bNullable)
		{
		}

		public int MaxLength
		{
			get { return m_nMaxLength; }
			set { m_nMaxLength = value; }
		}

		public override bool TryParse(string sText, out object value)
		{
			if (m_nMaxLength >= 0 && sText != null && sText.Length > m_nMaxLength)
			{
				value = null;
				return false;
			}
			return base.TryParse(sText, out value);
		}
	}
}
