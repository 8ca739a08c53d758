using System;
using System.Data.Common;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Windows.Forms.Db.Properties;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Page of CDbDatasourcePicker that builds a SQL Server connection string (provider
	/// "System.Data.SqlClient") from the server, the sign-in, the database and the encryption, and
	/// tests it by opening a connection. The properties read and write the controls directly.
	/// </summary>
	public class UCNativeSqlServer : UserControl
	{
		public string DataSource
		{
			get { return textBoxServername.Text; }
			set { textBoxServername.Text = value; }
		}

		public CDbObjectFactory.eAuthentificationMethod AuthentificationMethod
		{
			get { return ConnectionPage.GetSelectedAuthentificationMethod(comboBoxAuthentificationMethod); }
			set { ConnectionPage.SelectAuthentificationMethod(comboBoxAuthentificationMethod, value); }
		}

		public string Username
		{
			get { return textBoxUsername.Text; }
			set { textBoxUsername.Text = value; }
		}

		public string Password
		{
			get { return textBoxPassword.Text; }
			set { textBoxPassword.Text = value; }
		}

		public string InitialCatalog
		{
			get { return textBoxDatabase.Text; }
			set { textBoxDatabase.Text = value; }
		}

		public bool Encrypt
		{
			get { return checkBoxEncrypt.Checked; }
			set { checkBoxEncrypt.Checked = value; }
		}

		public string ConnectionString
		{
			get { return GetConnectionString(); }
		}

		/// <summary>
		/// Optional check run after a successful open; its result decides whether TestConnection
		/// reports success, and it may fill in the message.
		/// </summary>
		public VerifyDatabase TestDb;

		DbProviderFactory m_dbProviderFactory = null;

		private TextBox textBoxServername;
		private ComboBox comboBoxAuthentificationMethod;
		private TextBox textBoxUsername;
		private TextBox textBoxPassword;
		private TextBox textBoxDatabase;
		private CheckBox checkBoxEncrypt;
		private Button buttonTest;

		public UCNativeSqlServer()
		{
			InitializeComponent();

			InitProviderFactory();
			InitAuthentificationMethodCombo();
		}

		private void InitProviderFactory()
		{
			// Without the provider the factory stays null and Test reports the failure.
			try
			{
				m_dbProviderFactory = DbProviderFactories.GetFactory("System.Data.SqlClient");
			}
			catch (ArgumentException)
			{
				m_dbProviderFactory = null;
			}
		}

		private void InitAuthentificationMethodCombo()
		{
			comboBoxAuthentificationMethod.Items.Clear();
			comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_SERVER_AUTHENTIFICATION, CDbObjectFactory.eAuthentificationMethod.SQL));
			comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_WINDOWS_AUTHENTIFICATION, CDbObjectFactory.eAuthentificationMethod.WINDOWS));
			// Raises SelectedIndexChanged, which unlocks the user and password boxes.
			comboBoxAuthentificationMethod.SelectedIndex = 0;
		}

		private void comboBoxAuthentificationMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool bWindows = (AuthentificationMethod != CDbObjectFactory.eAuthentificationMethod.SQL);
			// Windows sign-in clears and locks the credentials, so they cannot end up in the string.
			textBoxUsername.ReadOnly = bWindows;
			textBoxPassword.ReadOnly = bWindows;
			if (bWindows)
			{
				textBoxUsername.Text = string.Empty;
				textBoxPassword.Text = string.Empty;
			}
		}

		private void buttonTest_Click(object sender, EventArgs e)
		{
			string sConnectionString = GetConnectionString();
			if (sConnectionString != string.Empty)
			{
				TestConnection(sConnectionString, false);
			}
			else
			{
				MessageBox.Show(Resources.IDS_MISSING_CONNECTION_PARAMS, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Empty when no server is given. Fields are trimmed; for example server "db1", user "u",
		/// password "p", database "Sales" with encryption gives
		/// "Data Source=db1;User ID=u;Password=p;Initial Catalog=Sales;Encrypt=true".
		/// </summary>
		private string GetConnectionString()
		{
			string sServername = textBoxServername.Text.Trim();
			string sDatabase = textBoxDatabase.Text.Trim();
			string sConnectionString = string.Empty;

			if (sServername != string.Empty)
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.Add("Data Source", sServername);
				// User ID and Password are added for server login even when empty.
				if (AuthentificationMethod == CDbObjectFactory.eAuthentificationMethod.SQL)
				{
					builder.Add("User ID", textBoxUsername.Text.Trim());
					builder.Add("Password", textBoxPassword.Text.Trim());
				}
				else
				{
					builder.Add("Integrated Security", "SSPI");
				}
				if (sDatabase != string.Empty)
				{
					builder.Add("Initial Catalog", sDatabase);
				}
				if (checkBoxEncrypt.Checked)
				{
					builder.Add("Encrypt", "true");
				}
				sConnectionString = builder.ConnectionString;
			}
			return sConnectionString;
		}

		/// <summary>
		/// True when a connection with the string opens and TestDb, if set, passes; in silent mode
		/// no message boxes are shown.
		/// </summary>
		public bool TestConnection(string sConnectionString, bool bSilentMode)
		{
			return ConnectionPage.TestConnection(m_dbProviderFactory, TestDb, sConnectionString, bSilentMode);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			ConnectionPage.AddHeading(this, "SQL Server", "Enter the server, the sign-in and the database of the SQL Server connection.");
			ConnectionPage.Place(this, new Label(), "label3", 24, 81, 140, "&Server name:", 2);
			this.textBoxServername = ConnectionPage.Place(this, new TextBox(), "textBoxServername", 170, 78, 300, null, 3);
			ConnectionPage.Place(this, new Label(), "label2", 24, 111, 140, "Si&gn-in:", 4);
			this.comboBoxAuthentificationMethod = ConnectionPage.Place(this, new ComboBox(), "comboBoxAuthentificationMethod", 170, 108, 300, null, 5);
			this.comboBoxAuthentificationMethod.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAuthentificationMethod.SelectedIndexChanged += new EventHandler(this.comboBoxAuthentificationMethod_SelectedIndexChanged);
			ConnectionPage.Place(this, new Label(), "label4", 24, 141, 140, "&User name:", 6);
			this.textBoxUsername = ConnectionPage.Place(this, new TextBox(), "textBoxUsername", 170, 138, 300, null, 7);
			ConnectionPage.Place(this, new Label(), "label5", 24, 171, 140, "&Password:", 8);
			this.textBoxPassword = ConnectionPage.Place(this, new TextBox(), "textBoxPassword", 170, 168, 300, null, 9);
			this.textBoxPassword.PasswordChar = '*';
			ConnectionPage.Place(this, new Label(), "label6", 24, 201, 140, "&Database:", 10);
			this.textBoxDatabase = ConnectionPage.Place(this, new TextBox(), "textBoxDatabase", 170, 198, 300, null, 11);
			this.checkBoxEncrypt = ConnectionPage.Place(this, new CheckBox(), "checkBoxEncrypt", 170, 228, 300, "&Encrypt the connection", 12);
			this.buttonTest = ConnectionPage.Place(this, new Button(), "buttonTest", 380, 300, 90, "&Test", 13);
			this.buttonTest.Click += new EventHandler(this.buttonTest_Click);
			this.ResumeLayout(false);
		}
	}
}
