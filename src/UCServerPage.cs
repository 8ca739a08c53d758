using System;
using System.Data.Common;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Windows.Forms.Db.Properties;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// What the SQL Server and MySQL pages of CDbDatasourcePicker share: the server, sign-in, user,
	/// password and database fields, the Encrypt box, the Test button, and a connection string
	/// built with the page's own keys. The properties read and write the controls directly.
	/// </summary>
	public abstract class UCServerPage : UserControl
	{
		public CDbObjectFactory.eAuthentificationMethod AuthentificationMethod
		{
			get { return GetSelectedAuthentificationMethod(); }
			set { SelectAuthentificationMethod(value); }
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
		// server, user, password and database key, then key and value of Windows sign-in and of encryption
		readonly string[] m_Keys;

		protected TextBox textBoxServername;
		private ComboBox comboBoxAuthentificationMethod;
		private TextBox textBoxUsername;
		private TextBox textBoxPassword;
		protected TextBox textBoxDatabase;
		private CheckBox checkBoxEncrypt;
		private Button buttonTest;

		/// <summary>
		/// keys: the keys of server, user, password and database, then key and value of Windows
		/// sign-in and of encryption, for example "Integrated Security", "SSPI", "Encrypt", "true".
		/// </summary>
		protected UCServerPage(string sProviderName, string sHeading, string sDescription, params string[] keys)
		{
			m_Keys = keys;
			InitializeComponent(sHeading, sDescription);

			InitProviderFactory(sProviderName);
			InitAuthentificationMethodCombo();
		}

		private void InitProviderFactory(string sProviderName)
		{
			// Without the provider the factory stays null and Test reports the failure.
			try
			{
				m_dbProviderFactory = DbProviderFactories.GetFactory(sProviderName);
			}
			catch (ArgumentException)
			{
				m_dbProviderFactory = null;
			}
		}

		private void InitAuthentificationMethodCombo()
		{
			comboBoxAuthentificationMethod.Items.Clear();
			comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_SERVER_AUTHENTIFICATION, CDbObjectFactory.eAuthentificationMethod.eServerAuthentification));
			comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_WINDOWS_AUTHENTIFICATION, CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification));
			// Raises SelectedIndexChanged, which unlocks the user and password boxes.
			comboBoxAuthentificationMethod.SelectedIndex = 0;
		}

		private void SelectAuthentificationMethod(CDbObjectFactory.eAuthentificationMethod authentificationMethod)
		{
			foreach (AuthentificationMethodItem item in comboBoxAuthentificationMethod.Items)
			{
				if (item.AuthentificationMethod == authentificationMethod)
				{
					comboBoxAuthentificationMethod.SelectedItem = item;
					return;
				}
			}
		}

		/// <summary>
		/// eNone when nothing is selected.
		/// </summary>
		private CDbObjectFactory.eAuthentificationMethod GetSelectedAuthentificationMethod()
		{
			CDbObjectFactory.eAuthentificationMethod method = CDbObjectFactory.eAuthentificationMethod.eNone;
			if (comboBoxAuthentificationMethod.SelectedItem != null)
			{
				method = ((AuthentificationMethodItem)comboBoxAuthentificationMethod.SelectedItem).AuthentificationMethod;
			}
			return method;
		}

		private void comboBoxAuthentificationMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool bWindows = (AuthentificationMethod != CDbObjectFactory.eAuthentificationMethod.eServerAuthentification);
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
		/// Empty when no server is given. Fields are trimmed; user and password are added for
		/// server login even when empty, the database only when given.
		/// </summary>
		private string GetConnectionString()
		{
			string sServername = textBoxServername.Text.Trim();
			string sDatabase = textBoxDatabase.Text.Trim();
			string sConnectionString = string.Empty;

			if (sServername != string.Empty)
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.Add(m_Keys[0], sServername);
				if (AuthentificationMethod == CDbObjectFactory.eAuthentificationMethod.eServerAuthentification)
				{
					builder.Add(m_Keys[1], textBoxUsername.Text.Trim());
					builder.Add(m_Keys[2], textBoxPassword.Text.Trim());
				}
				else
				{
					builder.Add(m_Keys[4], m_Keys[5]);
				}
				if (sDatabase != string.Empty)
				{
					builder.Add(m_Keys[3], sDatabase);
				}
				if (checkBoxEncrypt.Checked)
				{
					builder.Add(m_Keys[6], m_Keys[7]);
				}
				sConnectionString = builder.ConnectionString;
			}
			return sConnectionString;
		}

		/// <summary>
		/// Opens and closes a connection with the string, then runs TestDb when set. Unless silent,
		/// a message box says how it went. True when the connection opened and TestDb, if any,
		/// passed.
		/// </summary>
		public bool TestConnection(string sConnectionString, bool bSilentMode)
		{
			bool bResult = false;
			if (sConnectionString != string.Empty)
			{
				try
				{
					string sStatusMessage = string.Empty;
					using (DbConnection conn = m_dbProviderFactory.CreateConnection())
					{
						conn.ConnectionString = sConnectionString;
						conn.Open();
					}
					bResult = (TestDb == null) || TestDb(sConnectionString, ref sStatusMessage);

					if (!bSilentMode)
					{
						if (bResult)
						{
							MessageBox.Show(Resources.IDS_TEST_SUCCESSFUL, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							MessageBox.Show(sStatusMessage, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				catch (Exception exc)
				{
					if (!bSilentMode)
					{
						MessageBox.Show(Resources.IDS_TEST_FAILED + ":\n\n" + exc.Message, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			return bResult;
		}

		private void InitializeComponent(string sHeading, string sDescription)
		{
			this.SuspendLayout();
			ConnectionPage.AddHeading(this, sHeading, sDescription);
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
