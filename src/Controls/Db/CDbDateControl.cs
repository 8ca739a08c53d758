namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// Date entry bound to a CDbValueDateTime.
	/// </summary>
	public class CDbDateControl : CDbTextBox
	{
	}
}
