namespace Allador.Windows.Controls.Db
{
	/// <summary>
	/// Date entry bound to a CDbValueDateTime: the text is the date in the value's
	/// DateTimeFormat, in the user's culture.
	/// </summary>
	public class CDbDateControl : CDbTextBox
	{
	}
}
