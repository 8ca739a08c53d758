using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Allador.Data.Common;
using Xunit;
using ProviderClass = Allador.Data.Common.CDbObjectFactory.DataProviderClass;

namespace Allador.Windows.Forms.Db.Tests
{
	/// <summary>
	/// The data source wizard (CDbDatasourcePicker) and its pages.
	/// </summary>
	public class WizardTests
	{
		/// <summary>
		/// The exact string the MySQL page builds from server, user, password and database, in that
		/// order.
		/// </summary>
		const string MySqlString = "Server=127.0.0.1;Uid=allador;Pwd=allador;Database=allador_test";

		static string Ids(string sName)
		{
			return new ResourceManager("Allador.Windows.Forms.Db.Properties.Resources", typeof(CDbDatasourcePicker).Assembly).GetString(sName);
		}

		/// <summary>
		/// The text before the {0} of IDS_CONNECTION_VALIDATION_FAILED.
		/// </summary>
		static string ValidationFailed
		{
			// Split('{')[0] keeps the text before the first placeholder, so StartsWith matches
			// whatever error text gets inserted; without a brace, the whole string is kept.
			get { return Ids("IDS_CONNECTION_VALIDATION_FAILED").Split('{')[0]; }
		}

		static CDbDatasourcePicker Open(ProviderClass eClass, string sConnectionString = "")
		{
			CDbDatasourcePicker picker = new CDbDatasourcePicker { DataProviderClass = eClass, ConnectionString = sConnectionString };
			picker.Show();
			return picker;
		}

		static T Page<T>(Form picker) where T : Control
		{
			// Pages live in the panel "panelUC"; Single throws unless exactly one page of type T
			// is there.
			return Modal.Find<Panel>(picker, "panelUC").Controls.OfType<T>().Single();
		}

		static Button Button(Control parent, string sName)
		{
			return Modal.Find<Button>(parent, sName);
		}

		/// <summary>
		/// Clicks the button and returns the text of the one message box it opens, closed with the result.
		/// </summary>
		static string Press(Button button, DialogResult result = DialogResult.OK)
		{
			List<string> texts = new List<string>();
			// Modal.Run asserts that exactly one modal window was answered, so texts[0] exists
			// whenever the method returns.
			Modal.Run(() => button.PerformClick(), Modal.Answer(result, texts));
			return texts[0];
		}

		sealed class RejectingTest : CDbTest
		{
			public string Seen;

			public override bool RunTest(string sProviderName, string sConnectionString)
			{
				// Records the provider name and connection string joined by "|", then always fails
				// with the message "no rights".
				Seen = sProviderName + "|" + sConnectionString;
				Message = "no rights";
				return false;
			}
		}

		[Fact]
		public void NewDataSource_FromConfigDialog_ReturnsProviderAndString()
		{
			using (DbConfigDlg dlg = new DbConfigDlg())
			{
				dlg.Show();
				int nListed = 0;
				bool bNextBeforeSelection = true, bNextAfterSelection = false, bPageAfterNext = false, bListAfterBack = false;
				// The wizard opens modally from the button, so every check runs inside the answer
				// and is copied into locals, which are asserted after Modal.Run returns.
				Modal.Run(() => Button(dlg, "buttonDatasource").PerformClick(), form =>
				{
					ListBox list = Modal.Find<ListBox>(form, "listBoxProviderClass");
					Button next = Button(form, "buttonNext");
					UCMySqlConnectNet page = Page<UCMySqlConnectNet>(form);
					nListed = list.Items.Count;
					bNextBeforeSelection = next.Enabled;
					list.SelectedIndex = list.Items.IndexOf("MySQL");
					bNextAfterSelection = next.Enabled;
					next.PerformClick();
					bPageAfterNext = page.Visible;
					Button(form, "buttonBack").PerformClick();
					bListAfterBack = list.Visible && !page.Visible;
					next.PerformClick();
					page.ServerName = "127.0.0.1";
					page.Username = "allador";
					page.Password = "allador";
					page.Database = "allador_test";
					Button(form, "buttonOk").PerformClick();
					// If Ok did not close the wizard, this closes it with Cancel so that Modal.Run
					// can return, and the assertions below then fail.
					if (form.DialogResult == DialogResult.None)
					{
						form.DialogResult = DialogResult.Cancel;
					}
				});
				// Five provider classes are listed, and Next stays disabled until one is selected.
				Assert.Equal(5, nListed);
				Assert.False(bNextBeforeSelection);
				Assert.True(bNextAfterSelection);
				Assert.True(bPageAfterNext);
				Assert.True(bListAfterBack);
				Assert.Equal("MySql.Data.MySqlClient", Modal.Find<TextBox>(dlg, "textBoxProviderName").Text);
				Assert.Equal(MySqlString, Modal.Find<TextBox>(dlg, "textBoxConnectionString").Text);
			}
		}

		[Fact]
		public void MySqlPage_BuildsString_AndTestsAgainstMariaDb()
		{
			using (CDbDatasourcePicker picker = Open(ProviderClass.MySqlConnectNet))
			{
				UCMySqlConnectNet page = Page<UCMySqlConnectNet>(picker);
				// The surrounding spaces are trimmed, so the result still equals MySqlString.
				page.ServerName = " 127.0.0.1 ";
				page.Username = "allador";
				page.Password = "allador";
				page.Database = "allador_test";
				Assert.Equal(MySqlString, page.ConnectionString);
				Assert.Equal(Ids("IDS_TEST_SUCCESSFUL"), Press(Button(page, "buttonTest")));

				page.Password = "wrong";
				string sText = Press(Button(page, "buttonTest"));
				Assert.StartsWith(Ids("IDS_TEST_FAILED"), sText);
				// The failure text is expected to include the user name, allador.
				Assert.Contains("allador", sText);

				page.Encrypt = true;
				Assert.EndsWith(";SslMode=Required", page.ConnectionString);
			}
		}

		[Fact]
		public void SqlServerPage_BuildsString_AndTestsThroughSqlClient()
		{
			using (CDbDatasourcePicker picker = Open(ProviderClass.NativeSqlServer))
			{
				UCNativeSqlServer page = Page<UCNativeSqlServer>(picker);
				page.DataSource = "127.0.0.1";
				page.Username = "sa";
				page.Password = "pw";
				page.InitialCatalog = "master";
				Assert.Equal("Data Source=127.0.0.1;User ID=sa;Password=pw;Initial Catalog=master", page.ConnectionString);
				string sText = Press(Button(page, "buttonTest"));
				// The failure message is the resource text plus ":\n\n" and the error; the length
				// check makes sure some error detail follows.
				Assert.StartsWith(Ids("IDS_TEST_FAILED") + ":\n\n", sText);
				Assert.True(sText.Length > Ids("IDS_TEST_FAILED").Length + 3, sText);

				// Windows sign-in drops the credentials; Encrypt is written as true
				page.AuthentificationMethod = CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification;
				page.Encrypt = true;
				Assert.Equal("", page.Username);
				Assert.Equal("Data Source=127.0.0.1;Integrated Security=SSPI;Initial Catalog=master;Encrypt=true", page.ConnectionString);
			}
		}

		[Fact]
		public void OracleAndDb2Pages_TestThroughStandIn_AndDb2ListsDatabases()
		{
			using (CDbDatasourcePicker picker = Open(ProviderClass.ManagedOracle))
			{
				UCManagedOracle page = Page<UCManagedOracle>(picker);
				page.DataSource = "127.0.0.1";
				page.Username = "allador";
				page.Password = "allador";
				// Oracle: the correct password passes and a wrong one fails.
				Assert.Equal(Ids("IDS_TEST_SUCCESSFUL"), Press(Button(page, "buttonTest")));
				page.Password = "wrong";
				Assert.StartsWith(Ids("IDS_TEST_FAILED"), Press(Button(page, "buttonTest")));
			}
			using (CDbDatasourcePicker picker = Open(ProviderClass.DB2DataServer))
			{
				UCDB2DataServer page = Page<UCDB2DataServer>(picker);
				page.ServerName = "127.0.0.1";
				page.Username = "allador";
				page.Password = "wrong";
				Assert.StartsWith(Ids("IDS_TEST_FAILED"), Press(Button(page, "buttonTest")));
				page.Password = "allador";
				Assert.Equal(Ids("IDS_TEST_SUCCESSFUL"), Press(Button(page, "buttonTest")));
				// the caller's test decides; without one an opened connection succeeds
				picker.DbTest = new RejectingTest();
				// With the picker's DbTest set, TestConnection returns false even though the
				// credentials work.
				Assert.False(page.TestConnection(page.ConnectionString, true));
				// Clearing the page's TestDb brings back a successful Test.
				page.TestDb = null;
				Assert.Equal(Ids("IDS_TEST_SUCCESSFUL"), Press(Button(page, "buttonTest")));

				// the drop-down lists the server's databases and keeps the typed name
				ComboBox comboBoxDatabase = Modal.Find<ComboBox>(page, "comboBoxDatabase");
				page.Database = "typed";
				// Dropping the list down and closing it again fills it with the server's
				// databases.
				comboBoxDatabase.DroppedDown = true;
				comboBoxDatabase.DroppedDown = false;
				Assert.Contains("allador_test", comboBoxDatabase.Items.Cast<string>());
				Assert.Equal("typed", page.Database);
			}
		}

		[Fact]
		public void OleDb_DataLinksEditsString_AndOkKeepsItAfterAsking()
		{
			using (CDbDatasourcePicker picker = new CDbDatasourcePicker { DataProviderClass = ProviderClass.ADONET_SQLServer, ConnectionString = "Provider=SQLOLEDB;Data Source=old" })
			{
				string sShown = null;
				// Show opens the data links dialog modally with the preset string; the answer
				// changes the string and confirms.
				Modal.Run(() => picker.Show(), links =>
				{
					TextBox textBox = Modal.Find<TextBox>(links, "textBoxConnectionString");
					sShown = textBox.Text;
					textBox.Text = "Provider=SQLOLEDB;Data Source=127.0.0.1";
					links.DialogResult = DialogResult.OK;
				});
				Assert.Equal("Provider=SQLOLEDB;Data Source=old", sShown);
				Button ok = Button(picker, "buttonOk");
				Assert.True(ok.Enabled);

				// Ok reports a validation failure, because no server answers at that address;
				// confirming with OK still closes the picker and keeps the string.
				Assert.StartsWith(ValidationFailed, Press(ok));
				Assert.Equal(DialogResult.OK, picker.DialogResult);
				Assert.Equal("System.Data.OleDb", picker.DataProviderName);
				Assert.Equal("Provider=SQLOLEDB;Data Source=127.0.0.1", picker.ConnectionString);
			}
		}

		[Fact]
		public void PresetString_FillsEachPage_AndComesBackFromOk()
		{
			// For SQL Server (bConnects false), Ok warns first, and the confirmed warning still
			// closes the picker with the string unchanged.
			var cases = new (ProviderClass eClass, string sConnectionString, bool bConnects)[]
			{
				(ProviderClass.ManagedOracle, "Data Source=127.0.0.1;User ID=allador;Password=allador", true),
				(ProviderClass.DB2DataServer, "Server=127.0.0.1;UID=allador;PWD=allador;Database=allador_test", true),
				(ProviderClass.MySqlConnectNet, MySqlString, true),
				(ProviderClass.NativeSqlServer, "Data Source=127.0.0.1;Integrated Security=SSPI;Initial Catalog=master;Encrypt=true", false),
			};
			foreach (var c in cases)
			{
				using (CDbDatasourcePicker picker = Open(c.eClass, c.sConnectionString))
				{
					Button ok = Button(picker, "buttonOk");
					// A preset string opens its page directly, so Back is enabled.
					Assert.True(Button(picker, "buttonBack").Enabled, c.eClass.ToString());
					if (c.bConnects)
					{
						ok.PerformClick();
					}
					else
					{
						Assert.StartsWith(ValidationFailed, Press(ok));
					}
					Assert.Equal(DialogResult.OK, picker.DialogResult);
					Assert.Equal(c.sConnectionString, picker.ConnectionString);
				}
			}
			// MySQL's Windows sign-in shows the fixed user and leaves the credentials out
			using (CDbDatasourcePicker picker = Open(ProviderClass.MySqlConnectNet, "Server=h;Integrated Security=yes;Uid=u;Pwd=p"))
			{
				UCMySqlConnectNet page = Page<UCMySqlConnectNet>(picker);
				// The page shows auth_windows as the user, and Uid and Pwd drop out of the string.
				Assert.Equal("auth_windows", page.Username);
				Assert.Equal("Server=h;Integrated Security=yes", page.ConnectionString);
			}
		}

		[Fact]
		public void Ok_WarnsOnEmptyPage_AsksOnFailure_AndShowsCallersTest()
		{
			using (CDbDatasourcePicker picker = Open(ProviderClass.MySqlConnectNet))
			{
				Button ok = Button(picker, "buttonOk");
				// An empty page gets the missing-parameters warning and the picker stays open.
				Assert.Equal(Ids("IDS_MISSING_CONNECTION_PARAMS"), Press(ok));
				Assert.Equal(DialogResult.None, picker.DialogResult);

				UCMySqlConnectNet page = Page<UCMySqlConnectNet>(picker);
				page.ServerName = "127.0.0.1";
				page.Username = "allador";
				page.Password = "wrong";
				// Answering the validation warning with Cancel keeps the picker open and leaves
				// ConnectionString empty.
				Assert.StartsWith(ValidationFailed, Press(ok, DialogResult.Cancel));
				Assert.Equal(DialogResult.None, picker.DialogResult);
				Assert.Equal("", picker.ConnectionString);

				RejectingTest test = new RejectingTest();
				picker.DbTest = test;
				page.Password = "allador";
				Assert.Equal("no rights", Press(ok));
				// The picker passes the provider name and the page's current string to the
				// caller's test, and stays open on its refusal.
				Assert.Equal("MySql.Data.MySqlClient|" + page.ConnectionString, test.Seen);
				Assert.Equal(DialogResult.None, picker.DialogResult);
				Assert.Equal("", picker.ConnectionString);

				// the page's Test button applies the same test
				Assert.Equal("no rights", Press(Button(page, "buttonTest")));
			}
		}

		[Fact]
		public void ProviderPage_ListsSupportedClasses_AndCancelledDataLinksChangeNothing()
		{
			using (CDbDatasourcePicker picker = new CDbDatasourcePicker { ConnectionString = "Provider=SQLOLEDB" })
			{
				picker.AddAppSupportedProviderClass(ProviderClass.DB2DataServer);
				picker.AddAppSupportedProviderClass(ProviderClass.ADONET_SQLServer);
				// Adding DB2 a second time does not list it twice. The list shows SQL Server (OLE
				// DB) first even though DB2 was added first, so addition order does not set the
				// list order.
				picker.AddAppSupportedProviderClass(ProviderClass.DB2DataServer);
				picker.Show();
				ListBox list = Modal.Find<ListBox>(picker, "listBoxProviderClass");
				Assert.Equal(new[] { "SQL Server (OLE DB)", "DB2" }, list.Items.Cast<string>());
				Assert.Equal(-1, list.SelectedIndex);

				list.SelectedIndex = 0;
				Button next = Button(picker, "buttonNext");
				Assert.True(next.Enabled);
				// Next on the OLE DB class opens the data links dialog; cancelling it keeps the
				// provider list, leaves Ok disabled, and changes neither the class nor the string.
				Modal.Run(() => next.PerformClick(), Modal.Answer(DialogResult.Cancel));
				Assert.False(Button(picker, "buttonOk").Enabled);
				Assert.True(list.Visible);
				Assert.Equal(ProviderClass.Unknown, picker.DataProviderClass);
				Assert.Equal("Provider=SQLOLEDB", picker.ConnectionString);
			}
		}
	}
}
