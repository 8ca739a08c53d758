/*
 * Provides a panel on which a user enters a DB2 server, a database, credentials and an encryption
 * choice. The panel turns them into a connection string. The provider factory is looked up once,
 * in the constructor, and every connection here is created through it. The server and database
 * lists fill lazily the first time their drop-down opens. Changing the selected server empties the
 * database list, so it is queried again for the new server. TestConnection opens a connection with
 * the built string and can pass it to a caller-supplied VerifyDatabase check.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// This control can be used to setup the connection to a DB2 database.
	/// User Control for DB2 ADO.Net Drivers
	/// </summary>
	public class UCDB2DataServer : UserControl
	{
		public string ServerName
		{
			get { return comboBoxServername.Text; }
			set { comboBoxServername.Text = value; }
		}

		public string Database
		{
			get { return comboBoxDatabase.Text; }
			set { comboBoxDatabase.Text = value; }
		}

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

		/// <summary>
		/// Built fresh on each read from the current control contents; it is empty when no server
		/// name is entered.
		/// </summary>
		public string ConnectionString
		{
			get { return GetConnectionString(); }
		}

		/// <summary>
		/// An optional extra check, run by TestConnection after the connection opens. It receives
		/// the connection string and may set a status message, which is shown when the check
		/// returns false. If it is null, opening the connection alone counts as success.
		/// </summary>
		public VerifyDatabase TestDb;

		#region Private Variables

		/// <summary>
		/// Set to the exception message when a TestConnection attempt throws.
		/// </summary>
		string m_sLastDbError = string.Empty;
		/// <summary>
		/// Null when GetFactory rejects the provider name. InitDatasourceCombo, InitDatabaseCombo
		/// and TestConnection use it inside try blocks, so their catch blocks report that case.
		/// </summary>
		DbProviderFactory m_dbProviderFactory = null;

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox checkBoxEncrypt;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBoxAuthentificationMethod;
		private System.Windows.Forms.ComboBox comboBoxDatabase;
		private System.Windows.Forms.ComboBox comboBoxServername;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button buttonTest;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelHeading;
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private System.Windows.Forms.Label label1;

		public UCDB2DataServer()
		{
			this.InitializeComponent();

			// The factory is obtained before the authentication combo is filled.
			InitProviderFactory();
			InitAuthentificationMethodCombo();
		}

		private void InitProviderFactory()
		{
			string sProvider = "IBM.Data.DB2";
			try
			{
				m_dbProviderFactory = DbProviderFactories.GetFactory(sProvider);
			}
			catch (ArgumentException)
			{
				m_dbProviderFactory = null;
			}
		}

		/// <summary>
		/// setup the available AuthentificationMethods
		/// </summary>
		private void InitAuthentificationMethodCombo()
		{
			comboBoxAuthentificationMethod.Items.Clear();
			// Server authentication is the only method offered.
			comboBoxAuthentificationMethod.Items.Add(
				new AuthentificationMethodItem(Allador.Windows.Forms.Db.Properties.Resources.IDS_DB2_SERVER_AUTHENTIFICATION, CDbObjectFactory.eAuthentificationMethod.eServerAuthentification));

			// Selecting index 0 raises SelectedIndexChanged, which makes the user name and
			// password boxes editable.
			comboBoxAuthentificationMethod.SelectedIndex = 0;
		}

		/// <summary>
		/// selects a given element from the retrieval method combo box.
		/// </summary>
		/// <param name="authentificationMethod">The authentificationMethod to select.</param>
		private void SelectAuthentificationMethod(CDbObjectFactory.eAuthentificationMethod authentificationMethod)
		{
			// If no item carries the requested method, the current selection is left unchanged.
			foreach (AuthentificationMethodItem item in this.comboBoxAuthentificationMethod.Items)
			{
				if (item.AuthentificationMethod == authentificationMethod)
				{
					this.comboBoxAuthentificationMethod.SelectedItem = item;
					return;
				}
			}
		}

		/// <summary>
		/// Returns the active item from the retrieval method combo box
		/// </summary>
		/// <returns>CDbObjectFactory.eAuthentificationMethod</returns>
		private CDbObjectFactory.eAuthentificationMethod GetSelectedAuthentificationMethod()
		{
			// With nothing selected, the method is reported as eNone, which GetConnectionString
			// treats as "no credentials".
			CDbObjectFactory.eAuthentificationMethod method = CDbObjectFactory.eAuthentificationMethod.eNone;
			if (this.comboBoxAuthentificationMethod.SelectedItem != null)
			{
				method = ((AuthentificationMethodItem)this.comboBoxAuthentificationMethod.SelectedItem).AuthentificationMethod;
			}
			return method;
		}

		private void InitDatasourceCombo()
		{
			try
			{
				// Without enumerator support, the list is left as it was, with no message.
				if (m_dbProviderFactory.CanCreateDataSourceEnumerator)
				{
					comboBoxServername.Items.Clear();
					string sServername;
					string sInstancename;
					foreach (DataRow Row in m_dbProviderFactory.CreateDataSourceEnumerator().GetDataSources().Rows)
					{
						// Column 0 holds the host and column 1 the instance. For example, host
						// "HOST1" with instance "INST" becomes "HOST1\INST"; an empty instance
						// leaves just "HOST1".
						sServername = (string)Row[0];
						sInstancename = Row[1].ToString();

						if (sInstancename != string.Empty)
						{
							sServername += "\\" + sInstancename;
						}
						comboBoxServername.Items.Add(sServername);
					}
				}
			}
			catch (Exception exc)
			{
				System.Windows.Forms.MessageBox
					.Show(Allador.Windows.Forms.Db.Properties.Resources.IDS_ENUMERATE_SERVER_ERROR + ":\n\n" + exc.Message, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}


		private void InitDatabaseCombo()
		{
			// The typed database name is saved so it can be restored on both the success and the
			// failure path.
			string oldText = this.comboBoxDatabase.Text;

			try
			{
				// The databases are listed on a connection to the page's server without a database.
				this.comboBoxDatabase.Text = string.Empty;
				using (DbConnection conn = m_dbProviderFactory.CreateConnection())
				{
					conn.ConnectionString = GetConnectionString();
					conn.Open();
					// Items are appended without clearing; the drop-down handler calls this only
					// when the list is empty.
					foreach (DataRow Row in conn.GetSchema("Databases").Rows)
					{
						this.comboBoxDatabase.Items.Add(Row["database_name"].ToString());
					}
				}
				this.comboBoxDatabase.Text = oldText;
			}
			catch (Exception exc)
			{
				this.comboBoxDatabase.Text = oldText;
				System.Windows.Forms.MessageBox
						.Show(Allador.Windows.Forms.Db.Properties.Resources.IDS_ENUMERATE_DB_ERROR + ":\n\n" + exc.Message, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void comboBoxServername_DropDown(object sender, EventArgs e)
		{
			// The enumeration runs only while the list is empty, so later openings reuse the first
			// result.
			if (comboBoxServername.Items.Count == 0)
			{
				InitDatasourceCombo();
			}
		}

		private void comboBoxServername_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the items makes the next database drop-down query the newly chosen server.
			comboBoxDatabase.Items.Clear();
			comboBoxDatabase.Text = string.Empty;
		}

		private void comboBoxDatabase_DropDown(object sender, EventArgs e)
		{
			if (comboBoxDatabase.Items.Count == 0)
			{
				InitDatabaseCombo();
			}
		}

		private void comboBoxAuthentificationMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (GetSelectedAuthentificationMethod() == CDbObjectFactory.eAuthentificationMethod.eServerAuthentification)
			{
				textBoxUsername.ReadOnly = false;
				textBoxPassword.ReadOnly = false;
			}
			else
			{
				// Any other method locks and empties the credential boxes, so stale values cannot
				// enter the connection string.
				textBoxUsername.ReadOnly = true;
				textBoxPassword.ReadOnly = true;
				textBoxUsername.Text = string.Empty;
				textBoxPassword.Text = string.Empty;
			}
		}

		private void buttonTest_Click(object sender, EventArgs e)
		{
			string connectionString = GetConnectionString();
			// An empty string means no server name was entered, so the user is warned instead of a
			// connection being attempted.
			if (connectionString != string.Empty)
			{
				TestConnection(connectionString, false);
			}
			else
			{
				MessageBox.Show(Allador.Windows.Forms.Db.Properties.Resources.IDS_MISSING_CONNECTION_PARAMS, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private String GetConnectionString()
		{
			// All values are trimmed, so leading or trailing spaces typed in any field, including
			// the password, are dropped.
			string sServername = comboBoxServername.Text.Trim();
			string sUsername = textBoxUsername.Text.Trim();
			string sPassword = textBoxPassword.Text.Trim();
			string sDatabase = comboBoxDatabase.Text.Trim();
			bool bEncrypt = checkBoxEncrypt.Checked;

			string connectionString = string.Empty;
			if (sServername != string.Empty)
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.Add("Server", sServername);

				// UID and PWD are added only for server authentication, and are added even when
				// empty. Database is added only when entered, and Security=SSL only when Encrypt
				// is checked.
				if (GetSelectedAuthentificationMethod() == CDbObjectFactory.eAuthentificationMethod.eServerAuthentification)
				{
					builder.Add("UID", sUsername);
					builder.Add("PWD", sPassword);
				}
				if (sDatabase != string.Empty)
				{
					builder.Add("Database", sDatabase);
				}
				if (bEncrypt)
				{
					builder.Add("Security", "SSL");
				}

				connectionString = builder.ConnectionString;
			}
			return connectionString;
		}


		/// <summary>
		/// Returns true only if the connection opens and TestDb, if set, accepts it. An empty
		/// string returns false without any message. With bSilentMode true, no message box is shown
		/// in any case.
		/// </summary>
		public bool TestConnection(string sConnectionString, bool bSilentMode)
		{
			bool bResult = false;
			if (sConnectionString != string.Empty)
			{
				try
				{
					string sStatusMessage = string.Empty;

					using DbConnection conn = m_dbProviderFactory.CreateConnection();
					conn.ConnectionString = sConnectionString;
					// The connection is only opened and closed; the using declaration disposes of
					// it at the end of the try block.
					conn.Open();
					conn.Close();

					if (TestDb != null)
					{
						bResult = TestDb(sConnectionString, ref sStatusMessage);
					}
					else
					{
						bResult = true;
					}

					if (!bSilentMode)
					{
						if (bResult)
						{
							MessageBox.Show(Allador.Windows.Forms.Db.Properties.Resources.IDS_TEST_SUCCESSFUL, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						else
						{
							MessageBox.Show(sStatusMessage, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				catch (Exception exc)
				{
					// Open failures, a missing provider and exceptions from TestDb all end here
					// with false.
					m_sLastDbError = exc.Message;
					if (!bSilentMode)
					{
						MessageBox.Show(Allador.Windows.Forms.Db.Properties.Resources.IDS_TEST_FAILED + ":\n\n" + exc.Message, Allador.Windows.Forms.Db.Properties.Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCDB2DataServer));
			this.checkBoxEncrypt = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxAuthentificationMethod = new System.Windows.Forms.ComboBox();
			this.comboBoxDatabase = new System.Windows.Forms.ComboBox();
			this.comboBoxServername = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.buttonTest = new System.Windows.Forms.Button();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelHeading = new System.Windows.Forms.Label();
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBoxEncrypt
			// 
			resources.ApplyResources(this.checkBoxEncrypt, "checkBoxEncrypt");
			this.checkBoxEncrypt.Name = "checkBoxEncrypt";
			this.checkBoxEncrypt.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// comboBoxAuthentificationMethod
			// 
			this.comboBoxAuthentificationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAuthentificationMethod.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxAuthentificationMethod, "comboBoxAuthentificationMethod");
			this.comboBoxAuthentificationMethod.Name = "comboBoxAuthentificationMethod";
			this.comboBoxAuthentificationMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxAuthentificationMethod_SelectedIndexChanged);
			// 
			// comboBoxDatabase
			// 
			this.comboBoxDatabase.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxDatabase, "comboBoxDatabase");
			this.comboBoxDatabase.Name = "comboBoxDatabase";
			this.comboBoxDatabase.DropDown += new System.EventHandler(this.comboBoxDatabase_DropDown);
			// 
			// comboBoxServername
			// 
			this.comboBoxServername.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxServername, "comboBoxServername");
			this.comboBoxServername.Name = "comboBoxServername";
			this.comboBoxServername.Sorted = true;
			this.comboBoxServername.DropDown += new System.EventHandler(this.comboBoxServername_DropDown);
			this.comboBoxServername.SelectedIndexChanged += new System.EventHandler(this.comboBoxServername_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// buttonTest
			// 
			resources.ApplyResources(this.buttonTest, "buttonTest");
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.UseVisualStyleBackColor = true;
			this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			// 
			// textBoxUsername
			// 
			resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
			this.textBoxUsername.Name = "textBoxUsername";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.labelDescription);
			this.panel1.Controls.Add(this.labelHeading);
			this.panel1.Controls.Add(this.pictureBoxIcon);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// labelHeading
			// 
			resources.ApplyResources(this.labelHeading, "labelHeading");
			this.labelHeading.Name = "labelHeading";
			// 
			// pictureBoxIcon
			// 
			resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.TabStop = false;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// UCDB2DataServer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxEncrypt);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxAuthentificationMethod);
			this.Controls.Add(this.comboBoxDatabase);
			this.Controls.Add(this.comboBoxServername);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.buttonTest);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxUsername);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panel1);
			this.Name = "UCDB2DataServer";
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
