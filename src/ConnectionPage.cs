using System.Drawing;
using System.Windows.Forms;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// What the pages of CDbDatasourcePicker that are laid out in code share: the heading and the
	/// placing of fields.
	/// </summary>
	internal static class ConnectionPage
	{
		/// <summary>
		/// Adds the white heading panel (heading, description, blank picture box) and the line
		/// under it to a page of 500 x 340.
		/// </summary>
		public static void AddHeading(UserControl page, string sHeading, string sDescription)
		{
			Panel panel1 = new Panel();
			panel1.Name = "panel1";
			panel1.BackColor = Color.White;
			panel1.Location = new Point(0, 0);
			panel1.Size = new Size(500, 60);
			Label labelHeading = Place(panel1, new Label(), "labelHeading", 12, 10, 400, sHeading, 0);
			labelHeading.Font = new Font(page.Font, FontStyle.Bold);
			Place(panel1, new Label(), "labelDescription", 24, 30, 400, sDescription, 1).Height = 28;
			Place(panel1, new PictureBox(), "pictureBoxIcon", 440, 6, 48, null, 2).Height = 48;
			Label label1 = Place(page, new Label(), "label1", 0, 60, 500, null, 1);
			label1.BorderStyle = BorderStyle.Fixed3D;
			label1.Height = 2;
			page.Controls.Add(panel1);
			page.Name = page.GetType().Name;
			page.Size = new Size(500, 340);
		}

		/// <summary>
		/// Adds a control at x, y with the width, text (null keeps the control's own) and tab index.
		/// </summary>
		public static T Place<T>(Control parent, T control, string sName, int x, int y, int nWidth, string sText, int nTabIndex) where T : Control
		{
			control.Name = sName;
			control.Location = new Point(x, y);
			control.Width = nWidth;
			if (sText != null)
			{
				control.Text = sText;
			}
			control.TabIndex = nTabIndex;
			parent.Controls.Add(control);
			return control;
		}
	}
}
