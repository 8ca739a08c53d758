using System;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// A text box bound to one database value.
	/// </summary>
	public class CDbTextBox : TextBox, IDbControl
	{
		public CDbValueBase DbValue { get; set; }
		public bool ErrorState { get; set; }
		public bool NoUserInput { get; set; }
		public virtual void UpdateControl() { throw new NotImplementedException(); }
		public virtual bool ValidateControl() { throw new NotImplementedException(); }
		public virtual bool UpdateData() { throw new NotImplementedException(); }
		public virtual bool IsModified() { throw new NotImplementedException(); }
	}
}
