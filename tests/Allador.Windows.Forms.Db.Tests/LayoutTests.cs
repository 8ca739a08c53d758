using System;
using System.Windows.Forms;
using Xunit;

namespace Allador.Windows.Forms.Db.Tests
{
	public class LayoutTests
	{
		/// <summary>
		/// Each of the nine builds from its resources and shows with a title, masked passwords
		/// and its visible controls inside their parent, none overlapping a sibling.
		/// </summary>
		[Fact]
		public void FormsAndPagesAreLaidOut()
		{
			CDbDialog.FadeIn = false;
			Func<Form>[] makers =
			{
				() => new LoginDlg(), () => new DbConfigDlg(), () => new CDbSelectDlg(), () => new CDbDatasourcePicker(),
				() => new CDbDialog { Operation = CDbDialog.DbOperation.ePrototyping },
				() => new CDbBrowseDialog { Operation = CDbDialog.DbOperation.ePrototyping },
				() => new CEntityDialog { Operation = CDbDialog.DbOperation.ePrototyping },
				() => Host(new UCDB2DataServer()), () => Host(new UCManagedOracle()),
			};
			foreach (Func<Form> make in makers)
			{
				Form form = null;
				Assert.Null(Record.Exception(() => form = make()));
				using (form)
				{
					form.Show();
					Application.DoEvents();
					Assert.NotEqual(string.Empty, form.Text);
					Check(form);
				}
			}
		}

		static Form Host(UserControl page)
		{
			Form form = new Form { Text = page.Name, ClientSize = page.Size };
			form.Controls.Add(page);
			return form;
		}

		/// <summary>
		/// The pages inside the picker are checked on their own, so only a form's page is entered.
		/// </summary>
		static void Check(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (!control.Visible)
				{
					continue;
				}
				string sName = parent.Name + "." + control.Name;
				Assert.True(parent.ClientRectangle.Contains(control.Bounds), sName + " lies outside its parent");
				foreach (Control other in parent.Controls)
				{
					Assert.False(other != control && other.Visible && other.Bounds.IntersectsWith(control.Bounds), sName + " overlaps " + other.Name);
				}
				if (control.Name == "textBoxPassword")
				{
					Assert.Equal('*', ((TextBox)control).PasswordChar);
				}
				if (!(control is UserControl) || parent is Form)
				{
					Check(control);
				}
			}
		}
	}
}
