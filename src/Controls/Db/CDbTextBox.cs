using System.Drawing;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// A text box bound to one database value: it shows the value as text and converts the
	/// text back through the value's rules (type, nullable, MaxLength).
	/// </summary>
	public class CDbTextBox : TextBox, IDbControl
	{
		private CDbValueBase m_DbValue;
		private bool m_bErrorState;
		private bool m_bNoUserInput;

		// the text UpdateControl or UpdateData last left in the box
		private string m_sShownText = string.Empty;

		public CDbValueBase DbValue
		{
			get { return m_DbValue; }
			set { m_DbValue = value; }
		}

		/// <summary>
		/// An invalid entry shows as a red background.
		/// </summary>
		public bool ErrorState
		{
			get { return m_bErrorState; }
			set
			{
				m_bErrorState = value;
				if (value)
				{
					BackColor = Color.MistyRose;
				}
				else
				{
					ResetBackColor();
				}
			}
		}

		public bool NoUserInput
		{
			get { return m_bNoUserInput; }
			set { m_bNoUserInput = value; }
		}

		public virtual void UpdateControl()
		{
			m_sShownText = m_DbValue.ToText();
			Text = m_sShownText;
		}

		public virtual bool ValidateControl()
		{
			object value;
			ErrorState = !m_DbValue.TryParse(Text, out value);
			return !ErrorState;
		}

		public virtual bool UpdateData()
		{
			object value;
			if (!m_DbValue.TryParse(Text, out value))
			{
				ErrorState = true;
				return false;
			}
			m_DbValue.Value = value;
			m_sShownText = Text;
			return true;
		}

		public virtual bool IsModified()
		{
			return Text != m_sShownText;
		}
	}
}
