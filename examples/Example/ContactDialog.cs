using System;
using System.Drawing;
using System.Windows.Forms;
using Allador.Windows.Controls.Db;
using Allador.Windows.Forms.Db;

namespace Example
{
	/// <summary>
	/// Adds or edits one row of the demo table contact (demo.sql).
	/// </summary>
	class ContactDialog : CDbDialog
	{
		private readonly CDbTextBox m_textBoxName = new CDbTextBox();
		private readonly CDbTextBox m_textBoxPhone = new CDbTextBox();
		private readonly CDbDateControl m_dateBirthday = new CDbDateControl();

		public ContactDialog()
		{
			Text = "Contact";
			ClientSize = new Size(480, 170);
			AddField("Name:", m_textBoxName, 16);
			AddField("Phone:", m_textBoxPhone, 46);
			AddField("Birthday:", m_dateBirthday, 76);
		}

		private void AddField(string sLabel, Control control, int nTop)
		{
			Controls.Add(new Label { Text = sLabel, Location = new Point(16, nTop + 3), AutoSize = true });
			control.Location = new Point(100, nTop);
			control.Width = 220;
			Controls.Add(control);
		}

		protected override bool InitNew()
		{
			Bind();
			return base.InitNew();
		}

		protected override bool InitEdit()
		{
			Bind();
			return base.InitEdit();
		}

		/// <summary>
		/// The row's elements and their controls; the dialog drops them when it reloads, so
		/// InitNew and InitEdit bind them again.
		/// </summary>
		private void Bind()
		{
			AddKeyElement("id", typeof(int));
			AddDataElement("name", typeof(string), false);
			AddDataElement("phone", typeof(string), true);
			AddDataElement("birthday", typeof(DateTime), true);
			EnableOptimisticLocking("changed_by", "changed_at");
			AddControl(m_textBoxName, "name", 50);
			AddControl(m_textBoxPhone, "phone", 30);
			AddControl(m_dateBirthday, "birthday");
		}
	}
}
