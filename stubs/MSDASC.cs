// Stand-in for MSDASC.DataLinksClass, Windows' OLE DB Data Links dialog (a COM component): there is no COM here.
// PromptEdit shows a plain dialog in which the connection string is edited as text.
using System.Drawing;
using System.Windows.Forms;

namespace MSDASC
{
	public class DataLinksClass
	{
		/// <summary>
		/// Shows the string of the ADODB.Connection for editing; on OK writes the edited string
		/// back into that Connection and returns true, on Cancel leaves it and returns false.
		/// </summary>
		public bool PromptEdit(ref object connection)
		{
			ADODB.Connection oConnection = (ADODB.Connection)connection;
			using (Form form = new Form())
			{
				TextBox textBox = new TextBox { Name = "textBoxConnectionString", Multiline = true, Location = new Point(12, 12), Size = new Size(396, 60), Text = oConnection.ConnectionString };
				Button buttonOk = new Button { Name = "buttonOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 84) };
				Button buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 84) };
				form.Controls.AddRange(new Control[] { textBox, buttonOk, buttonCancel });
				form.Text = "Data Link Properties";
				form.ClientSize = new Size(420, 120);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.AcceptButton = buttonOk;
				form.CancelButton = buttonCancel;
				if (form.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
				oConnection.ConnectionString = textBox.Text;
				return true;
			}
		}
	}
}
