/*
 * A Windows Forms login dialog that assembles a database connection from a provider name, a
 * connection string held without credentials, and a username and password typed separately. On
 * Load it reads the last connection and a list of known connections from the per-user
 * configuration under UserConfigKeyName plus the form's Name, or takes a debug connection string
 * in their place. The datasource picker and the known-connections dialog can each replace the
 * connection, and both refresh the text boxes through UpdateControls. OK joins the stripped string
 * with the typed credentials, tries to initialize a CDbObjectFactory with it, and saves the
 * settings and closes only when that succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

using Allador.Diagnostics;
using Allador.Data.Common;
using System.Security.Principal;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Login Dialog der immer im nativ unterstützen Provider anmeldet
	/// </summary>
	public class LoginDlg : Form
	{
		// Members
		private string m_sDatabase = string.Empty;
		private string m_sUsername = string.Empty;
		private string m_sPassword = string.Empty;
		private string m_sProviderName = string.Empty;

		// Die benutzerdefinierten DebugProviderName und DebugConnectionString überschreiben
		// die in den Registry gespeicherte Logindaten!
		private string m_sDebugProviderName = string.Empty;
		private string m_sDebugConnectionString = string.Empty;
		/// <summary>
		/// Connection string with User ID and Password removed; the ConnectionString property and
		/// OK put the current credentials back in, so passwords never reach the stored
		/// connection_string.
		/// </summary>
		private string m_sConnectionStringNoUser = string.Empty;
		/// <summary>
		/// Must be set before Load: an empty name turns off both loading and saving of settings.
		/// </summary>
		private string m_sUserConfigKeyName = string.Empty;
		private CDbTest m_dbTest;
		/// <summary>
		/// Created only outside the designer; when empty, the datasource picker receives no
		/// provider restriction.
		/// </summary>
		List<CDbObjectFactory.DataProviderClass> m_AppSupportedProviderClasses;

		// Controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBoxWallNew;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelOperation;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxUsername;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxDatabase;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button buttonNewDatasource;
		private System.Windows.Forms.Button buttonKnownConnections;

		//==============
		// Construction
		//==============
		/// <summary>
		/// Einsetzbare Properties: Database, Username, Password
		/// </summary>
		public LoginDlg()
		{
			InitializeComponent();
			if (!DesignMode)
			{
				// Filled through AddAppSupportedProviderClass before the dialog is shown.
				m_AppSupportedProviderClasses = new List<CDbObjectFactory.DataProviderClass>();
			}
		}

		//==========
		// Commands
		//==========
		/// <summary>
		/// Setzt den Providernamen, der die gespeicherten Logindaten überschreibt.
		/// </summary>
		public string DebugProviderName
		{
			set
			{
				// Takes effect only at Load and only when DebugConnectionString is also non-empty.
				m_sDebugProviderName = value;
			}
		}

		/// <summary>
		/// Setzt das ConnectionString welches sowohl Username als auch Password enthalten kann.
		/// </summary>
		public string DebugConnectionString
		{
			set
			{
				// When non-empty, LoadSettings uses this instead of the stored connection_string
				// and connection_provider, and SaveSettings leaves those stored values untouched.
				m_sDebugConnectionString = value;
			}
		}

		/// <summary>
		/// Dient der Navigation im pSettings
		/// </summary>
		public string ProviderName
		{
			get
			{
				return m_sProviderName;
			}
		}

		/// <summary>
		///  Gibt den vollständigen Connectionstring zurück
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// Rebuilt on every read from the stripped string plus the current username and
				// password; yields an empty string when no connection string is held.
				return CompleteConnectionString(m_sConnectionStringNoUser, m_sUsername, m_sPassword);
			}
		}

		/// <summary>
		/// Erlaubt die Wiederverwendung der Benutzerwerte für den Datasource, AuthentificationMode und den Username
		/// </summary>
		public string UserConfigKeyName
		{
			get
			{
				return m_sUserConfigKeyName;
			}
			set
			{
				m_sUserConfigKeyName = value;
			}
		}

		/// <summary>
		/// DB Testklasse für die Eingabe von neuen Datenquellen
		/// </summary>
		public CDbTest DbTest
		{
			get
			{
				return m_dbTest;
			}
			set
			{
				m_dbTest = value;
			}
		}

		/// <summary>
		/// Bestimmt die Anmeldungsmethode (w.z.B. Windows Authentifizierung)
		/// </summary>
		public CDbObjectFactory.eAuthentificationMethod AuthentificationMethod
		{
			get
			{
				// Derived on each read from the presence of an Integrated Security key, so it
				// follows whichever connection was last loaded or picked.
				return GetAuthentificationMethod();
			}
		}

		/// <summary>
		/// Gibt den Benutzernamen zurück
		/// </summary>
		public string Username
		{
			get
			{
				return m_sUsername;
			}
		}

		/// <summary>
		/// Hat keine Wirkung auf Windows Authentifizierung
		/// </summary>
		public string Password
		{
			get
			{
				return m_sPassword;
			}
			set
			{
				// A value set before Load is shown only with server authentication; a Password key
				// in a debug connection string overwrites it.
				m_sPassword = value;
			}
		}

		//=========
		// Helpers
		//=========

		public class Connection
		{
			public string m_sConnectionName = string.Empty;
			public string m_sProviderName = string.Empty;
			public string m_sConnectionStringNoUser = string.Empty;
			public string m_sUserName = string.Empty;
			/// <summary>
			/// Derived in the constructor as catalog@source, the same form the dialog's Database
			/// box shows.
			/// </summary>
			public string m_sDatabase = string.Empty;

			public Connection(string sConnectionName,
							  string sProviderName,
							  string sConnectionStringNoUser,
							  string sUserName)
			{
				m_sConnectionName = sConnectionName;
				m_sProviderName = sProviderName;
				m_sConnectionStringNoUser = sConnectionStringNoUser;
				m_sUserName = sUserName;
				m_sDatabase = GetDatabaseNameFromConnection(m_sConnectionStringNoUser);
			}

			public string GetUsername()
			{
				string strResult = m_sUserName;
				// Case-insensitive substring test on the raw string, so any connection mentioning
				// integrated security shows the Windows-authentication caption instead of the
				// stored user.
				if (m_sConnectionStringNoUser.ToLower().Contains("integrated security"))
				{
					strResult = Windows.Forms.Db.Properties.Resources.IDS_WINDOWS_AUTHENTIFICATION;
				}
				return strResult;
			}
		}
		/// <summary>
		/// Refilled by LoadKnownConnections, handed to the known-connections dialog, and read by
		/// IsKnown when saving.
		/// </summary>
		List<Connection> m_knownConnections = new List<Connection>();

		//===============
		// Event Handler
		//===============
		/// <summary>
		/// Laden der Optionen aus der Registry
		/// </summary>
		/// <param name="sender">Objekt das das Ereignis ausgelöst hat</param>
		/// <param name="e">Zusatzparameter dieses Ereignisses</param>
		private void LoginDlg_Load(object sender, EventArgs e)
		{
			LoadSettings();
			// Recomputed from the stripped string, replacing any name the debug branch of
			// LoadSettings set; both produce the same catalog@source form.
			m_sDatabase = GetDatabaseNameFromConnection(m_sConnectionStringNoUser);
			UpdateControls();
			// Fokus auf Password wenn möglich
			if (m_sUsername != string.Empty && !textBoxPassword.ReadOnly)
			{
				ActiveControl = textBoxPassword;
			}
			// The list is never null, so the button appears exactly when at least one known
			// connection was loaded.
			buttonKnownConnections.Visible = m_knownConnections != null && m_knownConnections.Count > 0;
		}

		/// <summary>
		/// Settings laden
		/// </summary>
		void LoadSettings()
		{
			// Werte aus Registry laden
			if (UserConfigKeyName.Length > 0)
			{
				// Example: UserConfigKeyName "App" and the form name "LoginDlg" give the key
				// "App\LoginDlg"; known connections live in its KnownConnections subkey.
				String strKeyName = UserConfigKeyName + "\\" + this.Name;
				// A username already held is kept; only an empty one is filled from the stored
				// value.
				if (m_sUsername == string.Empty)
					m_sUsername = CConfigurationManager.ReadConfigString(
										CConfigurationManager.Scope.eUser, strKeyName, "connection_user", string.Empty);
				if (string.IsNullOrEmpty(m_sDebugConnectionString))
				{
					m_sConnectionStringNoUser = CConfigurationManager.ReadConfigString(
										CConfigurationManager.Scope.eUser, strKeyName, "connection_string", string.Empty);
					m_sProviderName = CConfigurationManager.ReadConfigString(
											CConfigurationManager.Scope.eUser, strKeyName, "connection_provider", string.Empty);
				}
				else
				{
					// User and password of the debug string go to the fields, as the picker's do.
					GetConnectionAttributes(m_sDebugConnectionString, ref m_sDatabase, ref m_sUsername, ref m_sPassword);
					// Credentials are stripped so the held string keeps the no-user invariant;
					// GetConnectionAttributes above has already moved them into the fields.
					m_sConnectionStringNoUser = RemoveUsernamePassword(m_sDebugConnectionString);
					m_sProviderName = m_sDebugProviderName;
				}
				LoadKnownConnections(strKeyName);
			}
		}

		/// <summary>
		/// Die Einstellungen bei OK Speichern
		/// </summary>
		void SaveSettings()
		{
			// Connection Parameter persistent merken
			if (UserConfigKeyName.Length > 0)
			{
				String strKeyName = UserConfigKeyName + "\\" + this.Name;
				// The username is stored even in debug mode; only the connection string and
				// provider are skipped then.
				CConfigurationManager.WriteConfigString(
									CConfigurationManager.Scope.eUser, strKeyName, "connection_user", m_sUsername);
				if (string.IsNullOrEmpty(m_sDebugConnectionString))
				{
					CConfigurationManager.WriteConfigString(
										CConfigurationManager.Scope.eUser, strKeyName, "connection_string", m_sConnectionStringNoUser);
					CConfigurationManager.WriteConfigString(
										CConfigurationManager.Scope.eUser, strKeyName, "connection_provider", m_sProviderName);
				}
				// Runs in debug mode too, so a debug connection is also recorded as a known
				// connection.
				SaveKnownConnections(strKeyName);
			}
		}

		/// <summary>
		/// Laden der bekannten Connections (erlaubt schnellen Zugriff auf DB-Server)
		/// </summary>
		/// <param name="sKeyName"></param>
		void LoadKnownConnections(string sKeyName)
		{
			// Cleared first so repeated loads do not duplicate entries.
			m_knownConnections.Clear();
			string[] names = CConfigurationManager.GetValueNames(CConfigurationManager.Scope.eUser, sKeyName + "\\KnownConnections");
			if (names != null && names.Length > 0)
			{
				foreach (string sName in names)
				{
					// Each stored value has the form provider#connection#user, matching what
					// SaveKnownConnections writes; the value name becomes the connection name.
					string[] aValues = CConfigurationManager.ReadConfigString(
						CConfigurationManager.Scope.eUser, sKeyName + "\\KnownConnections", sName, string.Empty).Split(new char[] { '#' });

					// Requires at least three '#'-separated parts; a connection string that itself
					// contains '#' would shift the parts.
					m_knownConnections.Add(new Connection(sName, aValues[0], aValues[1], aValues[2]));
				}
			}
		}

		/// <summary>
		/// Zwischenspeichert
		/// </summary>
		/// <param name="sKeyName"></param>
		void SaveKnownConnections(string sKeyName)
		{
			// Merke auch Datenbankverbindung in Registry um dem Benutzer das Auswählen
			// von bekannten Verbindungen zu erlauben
			if (!IsKnown(m_sProviderName, m_sConnectionStringNoUser, m_sUsername))
			{
				// The password is never written; only provider, stripped string and user are
				// joined.
				String strVal = string.Format("{0}#{1}#{2}", m_sProviderName, m_sConnectionStringNoUser, m_sUsername);
				// The value name is the current local time in the sortable "s" pattern, giving
				// each new entry a distinct name when saves are at least a second apart.
				CConfigurationManager.WriteConfigString(
								CConfigurationManager.Scope.eUser, sKeyName + "\\KnownConnections",
								System.DateTime.Now.ToString("s"), strVal);
			}
		}

		/// <summary>
		/// Besteht für diese Kombination bereits ein Registry-Eintrag?
		/// </summary>
		/// <param name="sProviderName"></param>
		/// <param name="sConnectionStringNoUser"></param>
		/// <param name="sUserName"></param>
		/// <returns></returns>
		private bool IsKnown(string sProviderName, string sConnectionStringNoUser, string sUserName)
		{
			bool bResult = false;
			foreach (Connection c in m_knownConnections)
			{
				// Exact, case-sensitive comparisons: the same connection with keys in another
				// order or casing counts as new and is stored again.
				if (sProviderName == c.m_sProviderName &&
					sConnectionStringNoUser == c.m_sConnectionStringNoUser &&
					sUserName == c.m_sUserName)
				{
					bResult = true;
					break;
				}
			}
			return (bResult);
		}

		/// <summary>
		/// Liste der akzeptierten Provider (OleDb, SQLServer)
		/// </summary>
		/// <param name="eProviderClass"></param>
		public void AddAppSupportedProviderClass(CDbObjectFactory.DataProviderClass eProviderClass)
		{
			// Duplicates are ignored, so each class is passed to the picker once.
			if (!m_AppSupportedProviderClasses.Contains(eProviderClass))
			{
				m_AppSupportedProviderClasses.Add(eProviderClass);
			}
		}

		/// <summary>
		/// OK Button
		/// </summary>
		/// <param name="sender">Objekt das das Ereignis ausgelöst hat</param>
		/// <param name="e">Zusatzparameter dieses Ereignisses</param>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// The text boxes are the source of truth at OK; with Windows authentication the
			// username box holds the account name, which is then saved as connection_user.
			m_sDatabase = textBoxDatabase.Text;
			m_sUsername = textBoxUsername.Text;
			m_sPassword = textBoxPassword.Text;

			// Verbindung prüfen, ist der Provider installiert
			String strConnectionString = CompleteConnectionString(m_sConnectionStringNoUser, m_sUsername, m_sPassword);
			// With no connection string or no provider the click does nothing and the dialog stays
			// open without a message.
			if (strConnectionString != string.Empty && m_sProviderName != string.Empty)
			{
				CDbObjectFactory dbObjFactory = new CDbObjectFactory();
				// Initialize is the only check that the provider is installed and the connection
				// works; settings are saved only after it succeeds.
				if (dbObjFactory.Initialize(m_sProviderName, strConnectionString))
				{
					// Registry
					SaveSettings();
					DialogResult = DialogResult.OK;
				}
				else
				{
					// Eintrag der Fehlermeldung im Ausgabefenster
					CTrace.TraceError(string.Format(Windows.Forms.Db.Properties.Resources.IDS_LOGIN_FAILED,
													dbObjFactory.LastErrorMessage));
				}
			}
		}

		/// <summary>
		/// Datenquellen Dialog aufrufen
		/// </summary>
		/// <param name="sender">Objekt das das Ereignis ausgelöst hat</param>
		/// <param name="e">Zusatzparameter dieses Ereignisses</param>
		private void buttonDatasource_Click(object sender, EventArgs e)
		{
			CDbDatasourcePicker dataSourcePicker = new CDbDatasourcePicker();
			// The picker receives the full string including credentials so it can test the
			// connection.
			dataSourcePicker.ConnectionString = CompleteConnectionString(m_sConnectionStringNoUser, m_sUsername, m_sPassword);
			dataSourcePicker.DataProviderName = m_sProviderName;
			dataSourcePicker.DbTest = m_dbTest;
			// Anwendung kann Liste von unterstützten Providern angeben
			if (m_AppSupportedProviderClasses.Count > 0)
			{
				foreach (CDbObjectFactory.DataProviderClass eClass in m_AppSupportedProviderClasses)
				{
					dataSourcePicker.AddAppSupportedProviderClass(eClass);
				}
			}
			if (dataSourcePicker.ShowDialog() == DialogResult.OK)
			{
				string sConnectionString = dataSourcePicker.ConnectionString;
				// Credentials are stripped from the picked string before it is held, as elsewhere.
				m_sConnectionStringNoUser = RemoveUsernamePassword(sConnectionString);
				m_sProviderName = dataSourcePicker.DataProviderName;
				// Only keys present in the picked string overwrite the fields; a missing Password
				// or User ID leaves the previous value in place.
				GetConnectionAttributes(sConnectionString, ref m_sDatabase, ref m_sUsername, ref m_sPassword);
				UpdateControls();
			}
		}

		/// <summary>
		/// Hier wurde vom Benutzer eine alternative Verbindung gewählt für die von ihm bereits Benutzernamen
		/// und Password angeben wurde
		/// </summary>
		/// <param name="sender">Objekt das das Ereignis ausgelöst hat</param>
		/// <param name="e">Zusatzparameter dieses Ereignisses</param>
		private void buttonKnownConnections_Click(object sender, EventArgs e)
		{
			CDbSelectDlg knownConnectionsDlg = new CDbSelectDlg();
			knownConnectionsDlg.KnownConnections = m_knownConnections;
			knownConnectionsDlg.ConfigKey = UserConfigKeyName + "\\" + this.Name + "\\KnownConnections";
			if (knownConnectionsDlg.ShowDialog() == DialogResult.OK)
			{
				// The password is not taken from the chosen entry, so the one already typed or set
				// stays.
				m_sProviderName = knownConnectionsDlg.ProviderName;
				m_sConnectionStringNoUser = knownConnectionsDlg.ConnectionStringNoUser;
				m_sUsername = knownConnectionsDlg.UserName;
				// Database is derived from the chosen string because the known-connections dialog
				// returns no separate database name.
				m_sDatabase = GetDatabaseNameFromConnection(m_sConnectionStringNoUser);
				UpdateControls();
			}
		}

		/// <summary>
		/// Updaten der Controls
		/// </summary>
		private void UpdateControls()
		{
			textBoxDatabase.Text = m_sDatabase;
			if (AuthentificationMethod == CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification)
			{
				textBoxUsername.Text = WindowsIdentity.GetCurrent().Name;
				textBoxPassword.Text = string.Empty;
				textBoxUsername.ReadOnly = true;
				textBoxPassword.ReadOnly = true;
			}
			else
			{
				// Server authentication restores the held values and makes both fields editable
				// again.
				textBoxUsername.Text = m_sUsername;
				textBoxPassword.Text = m_sPassword;
				textBoxUsername.ReadOnly = false;
				textBoxPassword.ReadOnly = false;
			}
		}

		/// <summary>
		/// Example: "Data Source=srv;Initial Catalog=db" gives "db@srv", only a catalog gives
		/// "db@", only a source gives "srv", and an empty string gives an empty result.
		/// </summary>
		private static string GetDatabaseNameFromConnection(string sConnectionString)
		{
			string sResult = string.Empty;
			if (sConnectionString != string.Empty)
			{
				DbConnectionStringBuilder dbConnectionString = new DbConnectionStringBuilder();
				dbConnectionString.ConnectionString = sConnectionString;
				// Data Source
				if (dbConnectionString.ContainsKey("Data Source"))
				{
					sResult = (string)dbConnectionString["Data Source"];
				}
				// Initial Catalog
				if (dbConnectionString.ContainsKey("Initial Catalog"))
				{
					// The catalog is prefixed after the source is read, which is why the two
					// checks run in this order.
					sResult = (string)dbConnectionString["Initial Catalog"] + "@" + sResult;
				}
			}
			return sResult;
		}

		/// <summary>
		/// Datenquelle auseinandernehmen in Datenbank, Benutzeridentität und Passwort
		/// </summary>
		/// <param name="sConnectionString">ConnectionString mit evtl. kompletten Einträgen für</param>
		/// <param name="strDataSource">Datenbank  (Data Source, Initial Catalog)</param>
		/// <param name="strUser">Benutzeridentität  (User ID)</param>
		/// <param name="strPwd">Passwort        (Password)</param>
		private void GetConnectionAttributes(string sConnectionString, ref string strDataSource, ref string strUser, ref string strPwd)
		{
			// An empty string leaves all three ref arguments unchanged.
			if (sConnectionString != string.Empty)
			{
				DbConnectionStringBuilder dbConnectionString = new DbConnectionStringBuilder();
				dbConnectionString.ConnectionString = sConnectionString;
				// Data Source
				if (dbConnectionString.ContainsKey("Data Source"))
				{
					strDataSource = dbConnectionString["Data Source"].ToString();
				}
				if (dbConnectionString.ContainsKey("Initial Catalog"))
				{
					// Same catalog@source composition as GetDatabaseNameFromConnection, so the
					// Database box looks the same whichever path set it.
					strDataSource = (string)dbConnectionString["Initial Catalog"] + "@" + strDataSource;
				}
				// User ID
				if (dbConnectionString.ContainsKey("User ID"))
				{
					strUser = dbConnectionString["User ID"].ToString();
				}
				// Password
				if (dbConnectionString.ContainsKey("Password"))
				{
					strPwd = dbConnectionString["Password"].ToString();
				}
			}
		}

		/// <summary>
		/// Authentifikationsmethode feststellen
		/// </summary>
		/// <returns></returns>
		private CDbObjectFactory.eAuthentificationMethod GetAuthentificationMethod()
		{
			CDbObjectFactory.eAuthentificationMethod eResult = CDbObjectFactory.eAuthentificationMethod.eServerAuthentification;
			// The builder matches keys case-insensitively, so "integrated security=SSPI" also
			// selects Windows authentication.
			if (new DbConnectionStringBuilder { ConnectionString = m_sConnectionStringNoUser }.ContainsKey("Integrated Security"))
			{
				eResult = CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification;
			}
			return eResult;
		}

		/// <summary>
		/// Zusammenbauen des komplettenConnectionStrings
		/// </summary>
		/// <param name="sConnectionString"></param>
		/// <param name="sUsername"></param>
		/// <param name="sPassword"></param>
		/// <returns></returns>
		protected virtual string CompleteConnectionString(string sConnectionString, string sUsername, string sPassword)
		{
			string sResult = string.Empty;
			if (sConnectionString != string.Empty)
			{
				DbConnectionStringBuilder dbConnectionString = new DbConnectionStringBuilder();
				dbConnectionString.ConnectionString = sConnectionString;
				// With Integrated Security present the string passes through unchanged apart from
				// the builder's normalization, and the username and password are ignored.
				if (!dbConnectionString.ContainsKey("Integrated Security"))
				{
					// Password
					if (dbConnectionString.ContainsKey("Password"))
					{
						// Password and User ID are always written, even when empty; e.g. "Data
						// Source=srv" with "sa" and "x" gains Password=x and User ID=sa.
						dbConnectionString["Password"] = sPassword;
					}
					else
					{
						dbConnectionString.Add("Password", sPassword);
					}
					// User ID
					if (dbConnectionString.ContainsKey("User ID"))
					{
						dbConnectionString["User ID"] = sUsername;
					}
					else
					{
						dbConnectionString.Add("User ID", sUsername);
					}
				}
				// Virtual so a derived dialog can build the full string differently;
				// ConnectionString, OK and the picker all go through it.
				sResult = dbConnectionString.ConnectionString;
			}
			return sResult;
		}

		/// <summary>
		/// RemoveUsernamePassword
		/// </summary>
		/// <param name="sConnectionString"></param>
		/// <returns></returns>
		string RemoveUsernamePassword(string sConnectionString)
		{
			string sResult = string.Empty;
			if (sConnectionString != string.Empty)
			{
				DbConnectionStringBuilder dbConnectionString = new DbConnectionStringBuilder();
				dbConnectionString.ConnectionString = sConnectionString;
				// Password, also under the short name the MySQL and DB2 pages write
				if (dbConnectionString.ContainsKey("Password"))
				{
					dbConnectionString.Remove("Password");
				}
				// Remove returns false rather than throwing for an absent key, so this call needs
				// no ContainsKey guard.
				dbConnectionString.Remove("Pwd");
				// User ID
				if (dbConnectionString.ContainsKey("User ID"))
				{
					dbConnectionString.Remove("User ID");
				}
				// An empty input returns an empty string, which keeps the held string empty and OK
				// inactive.
				sResult = dbConnectionString.ConnectionString;
			}
			return sResult;
		}

		/// <summary>
		/// Verwendete Ressourcen freigeben
		/// </summary>
		/// <param name="disposing">true, wenn verwaltete Ressourcen freigegeben werden sollen</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// Releases designer-created components before the base Form disposes its controls.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: OK is the AcceptButton, so Enter runs buttonOk_Click, while Cancel
		/// carries DialogResult.Cancel and closes without saving; the database box is read-only and
		/// changes only through the two selection dialogs.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDlg));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBoxWallNew = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.labelOperation = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxUsername = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxDatabase = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonNewDatasource = new System.Windows.Forms.Button();
			this.buttonKnownConnections = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWallNew)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Controls.Add(this.pictureBoxWallNew);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.labelOperation);
			this.panel1.Name = "panel1";
			// 
			// pictureBoxWallNew
			// 
			resources.ApplyResources(this.pictureBoxWallNew, "pictureBoxWallNew");
			this.pictureBoxWallNew.Name = "pictureBoxWallNew";
			this.pictureBoxWallNew.TabStop = false;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// labelOperation
			// 
			resources.ApplyResources(this.labelOperation, "labelOperation");
			this.labelOperation.Name = "labelOperation";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label11.Name = "label11";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label9.Name = "label9";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// textBoxUsername
			// 
			resources.ApplyResources(this.textBoxUsername, "textBoxUsername");
			this.textBoxUsername.Name = "textBoxUsername";
			// 
			// textBoxPassword
			// 
			resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			// 
			// textBoxDatabase
			// 
			resources.ApplyResources(this.textBoxDatabase, "textBoxDatabase");
			this.textBoxDatabase.Name = "textBoxDatabase";
			this.textBoxDatabase.ReadOnly = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// buttonNewDatasource
			// 
			resources.ApplyResources(this.buttonNewDatasource, "buttonNewDatasource");
			this.buttonNewDatasource.Name = "buttonNewDatasource";
			this.buttonNewDatasource.UseVisualStyleBackColor = true;
			this.buttonNewDatasource.Click += new System.EventHandler(this.buttonDatasource_Click);
			// 
			// buttonKnownConnections
			// 
			resources.ApplyResources(this.buttonKnownConnections, "buttonKnownConnections");
			this.buttonKnownConnections.Name = "buttonKnownConnections";
			this.buttonKnownConnections.UseVisualStyleBackColor = true;
			this.buttonKnownConnections.Click += new System.EventHandler(this.buttonKnownConnections_Click);
			// 
			// LoginDlg
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonKnownConnections);
			this.Controls.Add(this.buttonNewDatasource);
			this.Controls.Add(this.textBoxDatabase);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxUsername);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginDlg";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.LoginDlg_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWallNew)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
