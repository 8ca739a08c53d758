/*
 * Runs the data controls against the database reached through TestDb: CreatePeople and
 * ListRowsAndSorting rebuild their tables first, OpenPerson opens a PersonDialog either on one key
 * or on a CDbListView in a host form, and the tests press buttons by name, then check the
 * controls, the list rows and the stored values. CDbDialog.FadeIn is static, so the value
 * OpenPerson gives it holds for every dialog created after it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Windows.Controls.Db;
using Xunit;

namespace Allador.Windows.Forms.Db.Tests
{
	/// <summary>
	/// The data controls, the browse dialog that steps through a CDbListView, and a form holding a
	/// UCDbDialog.
	/// </summary>
	public class ControlTests
	{
		/// <summary>
		/// A record dialog of ctrls_people: the name in a text box, the birth date in a date control.
		/// </summary>
		class PersonDialog : CDbBrowseDialog
		{
			public readonly CDbTextBox TextName = new CDbTextBox();
			public readonly CDbDateControl DateBorn = new CDbDateControl();

			public PersonDialog()
			{
				Controls.Add(TextName);
				Controls.Add(DateBorn);
			}

			/// <summary>
			/// The 20 given to the name control matches VARCHAR(20), so DataEntryInRecordDialog's
			/// 21 characters are rejected; born is nullable like the DATE NULL column, so an empty
			/// date is saved as NULL.
			/// </summary>
			private void Bind()
			{
				AddKeyElement("id", typeof(int));
				AddDataElement("name", typeof(string), false);
				AddDataElement("born", typeof(DateTime), true);
				AddControl(TextName, "name", 20);
				AddControl(DateBorn, "born");
			}

			/// <summary>
			/// Bind runs before the base call in InitEdit and InitNew alike, so the elements are
			/// declared whichever way the dialog opens.
			/// </summary>
			protected override bool InitEdit()
			{
				Bind();
				return base.InitEdit();
			}

			protected override bool InitNew()
			{
				Bind();
				return base.InitNew();
			}

			/// <summary>
			/// Text such as "2 / 5" for the second of five listed rows, or empty on a new record.
			/// </summary>
			public string Position
			{
				get { return labelPosition.Text; }
			}

			/// <summary>
			/// Enabled states in the order First, Prev, Next, Last.
			/// </summary>
			public bool[] BrowseButtons
			{
				get { return new[] { buttonFirst.Enabled, buttonPrev.Enabled, buttonNext.Enabled, buttonLast.Enabled }; }
			}
		}

		/// <summary>
		/// Asks, like a record page with unsaved input, whether its form may close.
		/// </summary>
		class GuardedPage : UCDbDialog
		{
			public bool CanClose;
			/// <summary>
			/// Counts OnCancel calls, so a test can tell that closing the form asked the page.
			/// </summary>
			public int Asked;

			protected override bool OnCancel()
			{
				Asked++;
				return CanClose;
			}
		}

		/// <summary>
		/// Dropping and recreating gives every test the same five rows with ids 1 to 5; only Ann
		/// and Eve have birth dates.
		/// </summary>
		static void CreatePeople()
		{
			TestDb.Scalar("DROP TABLE IF EXISTS ctrls_people; CREATE TABLE ctrls_people (id INT PRIMARY KEY, name VARCHAR(20) NOT NULL, born DATE NULL);"
				+ " INSERT INTO ctrls_people VALUES (1, 'Ann', '1970-01-02'), (2, 'Bob', NULL), (3, 'Cid', NULL), (4, 'Dan', NULL), (5, 'Eve', '1990-05-06')");
		}

		/// <summary>
		/// Opens the dialog on one record, or, with a host, on a list of the five people in the host
		/// (names not read yet, first row selected).
		/// </summary>
		static PersonDialog OpenPerson(Form host, bool bWrite = true, int nId = 1)
		{
			CDbDialog.FadeIn = false;
			PersonDialog dlg = new PersonDialog();
			dlg.DbObjectFactory = TestDb.Factory();
			dlg.TableName = "ctrls_people";
			dlg.Operation = CDbDialog.DbOperation.eEdit;
			dlg.HasWritePermission = bWrite;
			if (host == null)
			{
				dlg.DbKey = new CDbKey("id", nId);
			}
			else
			{
				CDbListView list = NewList(host, "id", "name");
				for (int i = 1; i <= 5; i++)
				{
					// The Tag carries the key that the dialog loads; the "?" name cells show which
					// rows the dialog later rewrites.
					list.Items.Add(new ListViewItem(new[] { i.ToString(), "?" }) { Tag = new CDbKey("id", i) });
				}
				// The first row is selected, so the dialog opens on Ann at "1 / 5".
				list.SelectItem(0, false);
				dlg.DbListView = list;
			}
			dlg.Show();
			return dlg;
		}

		static CDbListView NewList(Form host, params string[] columns)
		{
			CDbListView list = new CDbListView { View = View.Details };
			foreach (string sColumn in columns)
			{
				list.Columns.Add(sColumn, sColumn);
			}
			host.Controls.Add(list);
			host.Show();
			return list;
		}

		static void Click(Form form, string sButton)
		{
			// Goes through PerformClick, so a button's own Click handling runs without the form
			// being shown to a user.
			Modal.Find<Button>(form, sButton).PerformClick();
		}

		static string[] Cells(ListViewItem item)
		{
			return item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}

		[Fact]
		public void BrowseWhileEditing()
		{
			CreatePeople();
			using (Form host = new Form())
			using (PersonDialog dlg = OpenPerson(host))
			{
				CDbListView list = dlg.DbListView;
				Assert.Equal("Ann", dlg.TextName.Text);
				Assert.Equal("1 / 5", dlg.Position);

				dlg.TextName.Text = "Anna";
				// Moving on saves the pending edit first: the table, the list row and the new
				// selection all change before Bob is shown.
				Click(dlg, "buttonNext");
				Assert.Equal("Anna", TestDb.Scalar("SELECT name FROM ctrls_people WHERE id = 1"));
				Assert.Equal(new[] { "1", "Anna" }, Cells(list.Items[0]));
				Assert.Equal(new[] { 1 }, list.SelectedIndices.Cast<int>());
				Assert.Equal("Bob", dlg.TextName.Text);
				Assert.Equal("2 / 5", dlg.Position);
				Assert.Equal(new[] { true, true, true, true }, dlg.BrowseButtons);

				Click(dlg, "buttonLast");
				Assert.Equal(new[] { "Eve", "5 / 5" }, new[] { dlg.TextName.Text, dlg.Position });
				Click(dlg, "buttonPrev");
				Assert.Equal(new[] { "Dan", "4 / 5" }, new[] { dlg.TextName.Text, dlg.Position });
				Click(dlg, "buttonFirst");
				Assert.Equal(new[] { "Anna", "1 / 5" }, new[] { dlg.TextName.Text, dlg.Position });

				// Save & New on a record reloads the dialog empty; saving the new record appends its row
				Click(dlg, "buttonSaveAndNew");
				Assert.Equal(string.Empty, dlg.Position);
				dlg.TextName.Text = "Fay";
				// The second Save & New stores Fay; her id is read from the appended row's first
				// cell and passed as @p0.
				Click(dlg, "buttonSaveAndNew");
				Assert.Equal(6, list.Items.Count);
				Assert.Equal("Fay", list.Items[5].SubItems[1].Text);
				Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM ctrls_people WHERE name = 'Fay' AND id = @p0", list.Items[5].Text)));
			}
		}

		[Fact]
		public void BrowseButtonsAtBothEnds()
		{
			CreatePeople();
			using (Form host = new Form())
			using (PersonDialog dlg = OpenPerson(host))
			{
				// On the first row First and Prev are disabled, so the click below leaves the
				// dialog on Ann.
				Assert.Equal(new[] { false, false, true, true }, dlg.BrowseButtons);
				Click(dlg, "buttonPrev");
				Assert.Equal(new[] { "Ann", "1 / 5" }, new[] { dlg.TextName.Text, dlg.Position });
				Assert.Equal(0, dlg.DbListView.SelectedIndices[0]);

				Click(dlg, "buttonLast");
				Assert.Equal(new[] { true, true, false, false }, dlg.BrowseButtons);
				Click(dlg, "buttonNext");
				Assert.Equal(new[] { "Eve", "5 / 5" }, new[] { dlg.TextName.Text, dlg.Position });
				Assert.Equal(4, dlg.DbListView.SelectedIndices[0]);

				// a record that cannot be saved keeps the dialog on it
				dlg.TextName.Text = string.Empty;
				// The empty name cannot be saved, so the move is refused: the dialog stays on "5 /
				// 5", the control is flagged and the table keeps Eve.
				Click(dlg, "buttonFirst");
				Assert.Equal("5 / 5", dlg.Position);
				Assert.True(dlg.TextName.ErrorState);
				Assert.Equal("Eve", TestDb.Scalar("SELECT name FROM ctrls_people WHERE id = 5"));
			}
		}

		[Fact]
		public void DataEntryInRecordDialog()
		{
			CreatePeople();
			using (PersonDialog dlg = OpenPerson(null))
			{
				Assert.Equal("Ann", dlg.TextName.Text);
				Assert.Equal(new DateTime(1970, 1, 2).ToString("d"), dlg.DateBorn.Text);
				Assert.False(dlg.TextName.ReadOnly || dlg.DateBorn.ReadOnly);

				// Both values fail: 21 characters exceed the bound 20 and "no date" is no date, so
				// OK leaves DialogResult at None.
				dlg.TextName.Text = new string('x', 21);
				dlg.DateBorn.Text = "no date";
				Click(dlg, "buttonOk");
				Assert.Equal(DialogResult.None, dlg.DialogResult);
				Assert.True(dlg.TextName.ErrorState && dlg.DateBorn.ErrorState);
				Assert.Equal(Color.MistyRose, dlg.TextName.BackColor);

				dlg.TextName.Text = "Annie";
				// An empty date is accepted because born was bound as nullable, and it reaches the
				// table as DBNull.
				dlg.DateBorn.Text = string.Empty;
				Click(dlg, "buttonOk");
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
				Assert.Equal("Annie", TestDb.Scalar("SELECT name FROM ctrls_people WHERE id = 1"));
				Assert.Equal(DBNull.Value, TestDb.Scalar("SELECT born FROM ctrls_people WHERE id = 1"));
			}
			// Without write permission the same dialog shows Eve with both controls read-only.
			using (PersonDialog dlg = OpenPerson(null, false, 5))
			{
				Assert.Equal("Eve", dlg.TextName.Text);
				Assert.True(dlg.TextName.ReadOnly && dlg.DateBorn.ReadOnly);
			}
		}

		[Fact]
		public void ValidationRules()
		{
			// An int value that is not nullable, so both bad inputs below fail.
			CDbTextBox number = new CDbTextBox { DbValue = new CDbValueBase("n", typeof(int), false) };
			number.DbValue.Value = 7;
			number.UpdateControl();
			Assert.Equal("7", number.Text);
			Assert.False(number.IsModified());
			// not a number, then empty for a value that is not nullable
			foreach (string sBad in new[] { "seven", "" })
			{
				number.Text = sBad;
				Assert.True(number.IsModified());
				Assert.False(number.ValidateControl());
				Assert.True(number.ErrorState);
				Assert.False(number.UpdateData());
				Assert.Equal(7, number.DbValue.Value);
			}
			number.Text = "8";
			Assert.True(number.ValidateControl());
			Assert.False(number.ErrorState);
			Assert.True(number.UpdateData());
			Assert.Equal(8, number.DbValue.Value);
			Assert.False(number.IsModified());

			// Nullable with MaxLength 3: "abcd" fails, "abc" passes, and empty stores null.
			CDbTextBox text = new CDbTextBox { DbValue = new CDbValueString("s", true) { MaxLength = 3 } };
			text.Text = "abcd";
			Assert.False(text.ValidateControl());
			text.Text = "abc";
			Assert.True(text.ValidateControl());
			text.Text = string.Empty;
			Assert.True(text.UpdateData());
			Assert.Null(text.DbValue.Value);

			// a date control keeps the date alone and shows it in the user's format
			DateTime day = new DateTime(2001, 2, 3);
			CDbDateControl date = new CDbDateControl { DbValue = new CDbValueDateTime("d", false) };
			// 2001-02-03 05:00 in the general format is stored as 2001-02-03 alone and shown again
			// in the short date format.
			date.Text = day.AddHours(5).ToString("G");
			Assert.True(date.UpdateData());
			Assert.Equal(day, date.DbValue.Value);
			date.UpdateControl();
			Assert.Equal(day.ToString("d"), date.Text);
			foreach (string sBad in new[] { "31.31.2001x", "" })
			{
				date.Text = sBad;
				Assert.False(date.ValidateControl());
			}
		}

		[Fact]
		public void ListRowsAndSorting()
		{
			TestDb.Scalar("DROP TABLE IF EXISTS ctrls_pairs; CREATE TABLE ctrls_pairs (a INT, b INT, label VARCHAR(10) NULL, PRIMARY KEY (a, b));"
				+ " INSERT INTO ctrls_pairs VALUES (2, 1, NULL), (1, 2, 'x'), (10, 1, 'y'), (3, 3, 'w')");
			CDbObjectFactory factory = TestDb.Factory();
			using (Form host = new Form())
			{
				CDbListView list = NewList(host, "a", "b", "label");
				// A two-column key; its columns are named in one comma-separated string and its
				// values follow in the same order.
				CDbKey key = new CDbKey("a, b", 2, 1);
				list.AppendRow(factory, "ctrls_pairs", key);
				list.AppendRow(factory, "ctrls_pairs", new CDbKey("a, b", 10, 1));
				Assert.Equal(new[] { "2", "1", "" }, Cells(list.Items[0]));
				Assert.Same(key, list.Items[0].Tag);

				// the row of the whole key is read again, not one sharing a key column
				TestDb.Scalar("UPDATE ctrls_pairs SET label = 'z' WHERE a = 2 AND b = 1; UPDATE ctrls_pairs SET label = NULL WHERE a = 10");
				list.UpdateRow(factory, "ctrls_pairs", 0);
				Assert.Equal(new[] { "2", "1", "z" }, Cells(list.Items[0]));
				Assert.Equal(new[] { "10", "1", "y" }, Cells(list.Items[1]));

				// sorting on: a click on a column orders by it, numbers as numbers
				MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic);
				list.EnableSorting = true;
				list.AppendRow(factory, "ctrls_pairs", new CDbKey("a, b", 1, 2));
				columnClick.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
				// Ordered as numbers the column gives 1, 2, 10; as text it would give 1, 10, 2.
				Assert.Equal(new[] { "1", "2", "10" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
				// sorting off again: rows stay as added, header clicks do nothing
				list.EnableSorting = false;
				list.AppendRow(factory, "ctrls_pairs", new CDbKey("a, b", 3, 3));
				columnClick.Invoke(list, new object[] { new ColumnClickEventArgs(0) });
				// With sorting off the appended 3 stays last after the header click.
				Assert.Equal(new[] { "1", "2", "10", "3" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

				list.MultiSelect = true;
				list.Items[0].Selected = true;
				list.Items[1].Selected = true;
				// With two rows already selected, SelectItem with true leaves only row 2 selected
				// and focused.
				list.SelectItem(2, true);
				Assert.Equal(new[] { 2 }, list.SelectedIndices.Cast<int>());
				Assert.Same(list.Items[2], list.FocusedItem);
			}
		}

		[Fact]
		public void ClosingFormAsksEmbeddedDialog()
		{
			using (Form form = new Form())
			{
				GuardedPage page = new GuardedPage();
				form.Controls.Add(page);
				form.Show();
				// The page answers no, so the form stays open after being asked once.
				form.Close();
				Assert.Equal(1, page.Asked);
				Assert.True(form.Visible);

				page.CanClose = true;
				// Now the page agrees, and the closed form is disposed.
				form.Close();
				Assert.Equal(2, page.Asked);
				Assert.True(form.IsDisposed);
			}
		}
	}
}
