/*
 * Drives the login dialog, the known-connections chooser, the database config dialog, the object
 * factory and the permission check against a test database, and reads what they store back from
 * per-user configuration under one registry key. The constructor and Dispose both delete that key
 * tree, so every test starts without stored logins or known connections and leaves none behind.
 * The helpers write a stored login, show a login dialog pointed at the test key, and type
 * credentials before pressing OK. Child dialogs opened by a button are handled inside Modal.Run
 * callbacks while the click is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Diagnostics;
using Microsoft.Win32;
using Xunit;

namespace Allador.Windows.Forms.Db.Tests
{
	/// <summary>
	/// Logging in, the known connections, the stored connection, the factory and the permissions.
	/// </summary>
	public class ConnectionTests : IDisposable
	{
		/// <summary>
		/// The login dialog keeps its settings in a LoginDlg subkey of this key, and its known
		/// connections in a KnownConnections subkey below that.
		/// </summary>
		const string Key = @"Software\AlladorTests\conn";
		const string LoginKey = Key + @"\LoginDlg";
		const string KnownKey = LoginKey + @"\KnownConnections";
		/// <summary>
		/// A connection string without credentials, which is the form the dialogs are expected to
		/// store after a login.
		/// </summary>
		const string NoUser = "Data Source=127.0.0.1;Initial Catalog=allador_test";
		const CConfigurationManager.Scope User = CConfigurationManager.Scope.eUser;

		public ConnectionTests()
		{
			// Passing false makes a missing key no error, so the very first run also works.
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(Key, false);
		}

		static void StoreLogin(string sProvider, string sConnectionString, string sUser)
		{
			CConfigurationManager.WriteConfigString(User, LoginKey, "connection_provider", sProvider);
			CConfigurationManager.WriteConfigString(User, LoginKey, "connection_string", sConnectionString);
			CConfigurationManager.WriteConfigString(User, LoginKey, "connection_user", sUser);
		}

		static string Read(string sKey, string sName)
		{
			return CConfigurationManager.ReadConfigString(User, sKey, sName, null);
		}

		static LoginDlg ShowLogin()
		{
			// Show rather than ShowDialog, so the test keeps control and can inspect and drive the
			// controls directly.
			LoginDlg dlg = new LoginDlg { UserConfigKeyName = Key };
			dlg.Show();
			return dlg;
		}

		/// <summary>
		/// Types user and password into the login dialog and presses OK.
		/// </summary>
		static void Login(LoginDlg dlg, string sUser, string sPassword)
		{
			Modal.Find<TextBox>(dlg, "textBoxUsername").Text = sUser;
			Modal.Find<TextBox>(dlg, "textBoxPassword").Text = sPassword;
			// PerformClick runs the OK handler synchronously, so DialogResult shows the outcome as
			// soon as this returns.
			Modal.Find<Button>(dlg, "buttonOk").PerformClick();
		}

		[Fact]
		public void LoginDlg_LogsInWithStoredConnection()
		{
			StoreLogin(TestDb.Provider, NoUser, "allador_ro");
			using (LoginDlg dlg = ShowLogin())
			using (TraceCapture trace = new TraceCapture())
			{
				Assert.Equal("allador_test@127.0.0.1", Modal.Find<TextBox>(dlg, "textBoxDatabase").Text);
				Assert.Equal("allador_ro", Modal.Find<TextBox>(dlg, "textBoxUsername").Text);

				// On a failed login the dialog stays open with DialogResult None and writes the
				// error to trace output. GetValueNames returns null here because no
				// known-connections key has been created.
				Login(dlg, "allador", "wrong");
				Assert.Equal(DialogResult.None, dlg.DialogResult);
				Assert.Contains("Login failed: ", trace.Text);
				Assert.Null(CConfigurationManager.GetValueNames(User, KnownKey));

				// On success the typed credentials are appended to the connection string that the
				// dialog returns to its caller.
				Login(dlg, "allador", TestDb.Password);
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
				Assert.Equal(TestDb.Provider, dlg.ProviderName);
				// the builder writes its keys in lower case
				Assert.Equal(NoUser + ";Password=allador;User ID=allador", dlg.ConnectionString, ignoreCase: true);
			}
			// Read after the dialog is disposed: the stored user becomes the one that was typed,
			// but the stored string keeps no credentials.
			Assert.Equal("allador", Read(LoginKey, "connection_user"));
			Assert.Equal(TestDb.Provider, Read(LoginKey, "connection_provider"));
			Assert.Equal(NoUser, Read(LoginKey, "connection_string"));

			// the next login with the same connection adds no second entry
			using (LoginDlg dlg = ShowLogin())
			{
				Assert.Equal("allador", Modal.Find<TextBox>(dlg, "textBoxUsername").Text);
				Login(dlg, "allador", TestDb.Password);
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
			}
			// Each known connection is stored as provider#string#user, with the credential-free
			// string, so repeating the same login finds the existing value.
			string[] aNames = CConfigurationManager.GetValueNames(User, KnownKey);
			Assert.Single(aNames);
			Assert.Equal(TestDb.Provider + "#" + NoUser + "#allador", Read(KnownKey, aNames[0]));
		}

		[Fact]
		public void LoginDlg_DebugStringsCredentialsGoToTheFieldsAndAreNotStored()
		{
			// User ID and Password fill the fields; Uid and Pwd the user types again
			var cases = new (string sDebug, string sShown)[] { (TestDb.ConnectionString(), "allador"), ("Server=127.0.0.1;Database=allador_test;Uid=allador;Pwd=allador", "") };
			foreach (var c in cases)
			{
				// The constructor runs once per test, so each case clears the key itself.
				Registry.CurrentUser.DeleteSubKeyTree(Key, false);
				using (LoginDlg dlg = new LoginDlg { UserConfigKeyName = Key, DebugProviderName = TestDb.Provider, DebugConnectionString = c.sDebug })
				{
					dlg.Show();
					Assert.Equal(c.sShown, Modal.Find<TextBox>(dlg, "textBoxUsername").Text);
					Assert.Equal(c.sShown, Modal.Find<TextBox>(dlg, "textBoxPassword").Text);
					Login(dlg, "allador", TestDb.Password);
					Assert.Equal(DialogResult.OK, dlg.DialogResult);
				}
				string[] aNames = CConfigurationManager.GetValueNames(User, KnownKey);
				// Neither spelling of the password may reach the stored known connection.
				Assert.DoesNotMatch("(?i)pwd|password", Read(KnownKey, aNames[0]));
			}
		}

		[Fact]
		public void LoginDlg_WithoutProviderOrStringDoesNothing()
		{
			// One case has an empty provider and the other an empty string. StoreLogin overwrites
			// the previous case's values, and in both cases OK must neither log in nor trace
			// anything.
			foreach (string[] aStored in new[] { new[] { "", NoUser }, new[] { TestDb.Provider, "" } })
			{
				StoreLogin(aStored[0], aStored[1], "allador");
				using (LoginDlg dlg = ShowLogin())
				using (TraceCapture trace = new TraceCapture())
				{
					Login(dlg, "allador", TestDb.Password);
					Assert.Equal(DialogResult.None, dlg.DialogResult);
					Assert.Empty(trace.Lines);
				}
				Assert.Null(CConfigurationManager.GetValueNames(User, KnownKey));
			}
		}

		[Fact]
		public void CDbSelectDlg_ChoosesAndDeletesKnownConnections()
		{
			StoreLogin(TestDb.Provider, NoUser, "allador");
			// The value names and the provider#string#user values are written by hand here, so the
			// chooser can be checked against a known list.
			CConfigurationManager.WriteConfigString(User, KnownKey, "2020-01-01T10:00:00", TestDb.Provider + "#" + NoUser + "#allador");
			CConfigurationManager.WriteConfigString(User, KnownKey, "2020-01-02T10:00:00", TestDb.Provider + "#Data Source=localhost;Initial Catalog=conn_db#allador_ro");
			using (LoginDlg dlg = ShowLogin())
			{
				Button buttonKnown = Modal.Find<Button>(dlg, "buttonKnownConnections");
				List<string> rows = new List<string>();
				// The first action clicks the button. The callback then receives the form it
				// opened and must close that form, or the click never returns.
				Modal.Run(() => buttonKnown.PerformClick(), form =>
				{
					ListView list = Modal.Find<ListView>(form, "listViewConnections");
					rows.AddRange(list.Items.Cast<ListViewItem>().Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
					// The third column holds the user, which tells the two rows apart.
					list.Items.Cast<ListViewItem>().Single(item => item.SubItems[2].Text == "allador_ro").Selected = true;
					Modal.Find<Button>(form, "buttonOK").PerformClick();
				});
				// The list order is not asserted, so the rows are sorted first. Each row is
				// provider|catalog@source|user.
				Assert.Equal(new[] { TestDb.Provider + "|allador_test@127.0.0.1|allador", TestDb.Provider + "|conn_db@localhost|allador_ro" }, rows.OrderBy(s => s));
				// Choosing an entry with OK copies its database and user into the login dialog.
				Assert.Equal("conn_db@localhost", Modal.Find<TextBox>(dlg, "textBoxDatabase").Text);
				Assert.Equal("allador_ro", Modal.Find<TextBox>(dlg, "textBoxUsername").Text);

				// Starting at -1 makes the assertion fail if the callback never runs.
				int nLeft = -1;
				Modal.Run(() => buttonKnown.PerformClick(), form =>
				{
					ListView list = Modal.Find<ListView>(form, "listViewConnections");
					list.Items.Cast<ListViewItem>().Single(item => item.SubItems[2].Text == "allador_ro").Selected = true;
					// Delete removes the entry from the list and from the registry at once. The
					// Cancel that follows does not undo the deletion, and it leaves the login
					// fields unchanged.
					Modal.Find<Button>(form, "buttonDelete").PerformClick();
					nLeft = list.Items.Count;
					Modal.Find<Button>(form, "buttonCancel").PerformClick();
				});
				Assert.Equal(1, nLeft);
				Assert.Equal(new[] { "2020-01-01T10:00:00" }, CConfigurationManager.GetValueNames(User, KnownKey));
				Assert.Equal("conn_db@localhost", Modal.Find<TextBox>(dlg, "textBoxDatabase").Text);
			}
		}

		[Fact]
		public void DbConfigDlg_TestsAndStoresTheConnection()
		{
			string sWrong = TestDb.ConnectionString("allador", "wrong");
			// Unlike the login dialog, the config dialog reads its values directly under Key and
			// not under a subkey.
			CConfigurationManager.WriteConfigString(User, Key, "connection_provider", TestDb.Provider);
			CConfigurationManager.WriteConfigString(User, Key, "connection_string", sWrong);
			using (DbConfigDlg dlg = new DbConfigDlg())
			{
				dlg.UserConfigKeyName = Key;
				dlg.Show();
				TextBox textBoxConnectionString = Modal.Find<TextBox>(dlg, "textBoxConnectionString");
				Assert.Equal(TestDb.Provider, Modal.Find<TextBox>(dlg, "textBoxProviderName").Text);
				Assert.Equal(sWrong, textBoxConnectionString.Text);

				List<string> texts = new List<string>();
				// Modal.Answer closes the message box with OK and collects its text. The first
				// text holds the server's rejection.
				Modal.Run(() => Modal.Find<Button>(dlg, "buttonTestConnection").PerformClick(), Modal.Answer(DialogResult.OK, texts));
				Assert.Contains("Access denied", texts[0]);

				Button buttonOk = Modal.Find<Button>(dlg, "buttonOk");
				// OK with a failing connection sets DialogResult to Cancel and leaves the stored
				// string unchanged.
				buttonOk.PerformClick();
				Assert.Equal(DialogResult.Cancel, dlg.DialogResult);
				Assert.Equal(sWrong, Read(Key, "connection_string"));

				textBoxConnectionString.Text = TestDb.ConnectionString("allador_ro");
				buttonOk.PerformClick();
				Assert.Equal(DialogResult.OK, dlg.DialogResult);
				// The string was built without a password, and only Data Source, Initial Catalog
				// and User ID are stored.
				Assert.Equal(NoUser + ";User ID=allador_ro", Read(Key, "connection_string"), ignoreCase: true);

				// the MySQL and DB2 pages write Pwd
				textBoxConnectionString.Text = "Server=127.0.0.1;Uid=allador_ro;Pwd=allador";
				// The dialog is not checked after this click. The stored value shows that Pwd is
				// removed and Uid is kept.
				buttonOk.PerformClick();
			}
			Assert.Equal("Server=127.0.0.1;Uid=allador_ro", Read(Key, "connection_string"), ignoreCase: true);
		}

		[Fact]
		public void Factory_RefusesUnknownProviderAndBadLogin()
		{
			CDbObjectFactory factory = new CDbObjectFactory();
			// An unknown provider name fails and leaves a message in LastErrorMessage.
			Assert.False(factory.Initialize("Conn.No.Such.Provider", TestDb.ConnectionString()));
			Assert.NotEmpty(factory.LastErrorMessage);
			Assert.False(factory.Initialize(TestDb.Provider, TestDb.ConnectionString("allador", "wrong")));
			Assert.Contains("Access denied", factory.LastErrorMessage);
			// The provider constant is accepted, and a successful call clears the error left by
			// the failed one.
			Assert.True(factory.Initialize(CDbObjectFactory.DataProviderClass.MySqlConnectNet, TestDb.ConnectionString()));
			Assert.Empty(factory.LastErrorMessage);
		}

		[Fact]
		public void HasObjectPermission_TableDatabaseAndGlobalGrants()
		{
			// conn_other is recreated on every run, and perm_table is the only table named in a
			// table-level grant.
			TestDb.Scalar("DROP TABLE IF EXISTS conn_other; CREATE TABLE conn_other (id INT PRIMARY KEY)");
			foreach (string sPrivilege in new[] { "UPDATE", "INSERT" })
			{
				// table grant: on perm_table only
				Assert.True(CDbPermissions.HasObjectPermission("perm_table", sPrivilege, TestDb.Factory("allador_tbl")));
				Assert.False(CDbPermissions.HasObjectPermission("conn_other", sPrivilege, TestDb.Factory("allador_tbl")));
				// database and global grants
				Assert.True(CDbPermissions.HasObjectPermission("conn_other", sPrivilege, TestDb.Factory("allador")));
				Assert.True(CDbPermissions.HasObjectPermission("conn_other", sPrivilege, TestDb.Factory("allador_global")));
				// allador_ro has neither privilege, even on perm_table.
				Assert.False(CDbPermissions.HasObjectPermission("perm_table", sPrivilege, TestDb.Factory("allador_ro")));
			}
			// allador_global sees every account's grants; allador's DELETE on the database is not its own
			Assert.False(CDbPermissions.HasObjectPermission("conn_other", "DELETE", TestDb.Factory("allador_global")));
		}
	}
}
