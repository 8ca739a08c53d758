using Allador.Data.Common;

namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// A control bound to one database value by the record dialogs.
	/// </summary>
	public interface IDbControl
	{
		CDbValueBase DbValue { get; set; }

		/// <summary>
		/// Shown on the control while its input is invalid.
		/// </summary>
		bool ErrorState { get; set; }

		/// <summary>
		/// A control that only displays; the dialogs leave its state alone.
		/// </summary>
		bool NoUserInput { get; }

		/// <summary>Shows the value.</summary>
		void UpdateControl();

		/// <summary>False, with ErrorState set, when the input cannot become the value.</summary>
		bool ValidateControl();

		/// <summary>Writes the input into the value.</summary>
		bool UpdateData();

		/// <summary>True when the input differs from what UpdateControl showed.</summary>
		bool IsModified();
	}
}
