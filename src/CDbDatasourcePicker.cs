/*
 * A modal wizard that has the user choose a data provider class and then fill in a page for that
 * provider, yielding a connection string read back through ConnectionString and DataProviderClass.
 * When the form loads, InitPages builds the chooser page and four provider pages once, filling
 * each from keys parsed out of the current m_sConnectionString. SelectPage then shows the chooser,
 * and DoNext moves on from it. For ADONET_SQLServer, Next opens the OLE DB Data Link dialog
 * instead of a page. OK runs TestConnection, which takes the string for the current provider,
 * checks it through CDbObjectFactory and the optional CDbTest, and only then stores it and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Common;

using Allador.Diagnostics;
using Allador.Data.Common;

using ADODB;
using MSDASC;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Wizard dialog to select a data provider and build a database connection string.
	/// </summary>
	public class CDbDatasourcePicker : System.Windows.Forms.Form
	{
		/// <summary>
		/// Default connection string -the one that will get actually returned to the caller-
		/// </summary>
		String m_sConnectionString = string.Empty;
		/// <summary>
		/// Read at load to pre-fill the provider pages and written back only when TestConnection
		/// passes. Setting it after load does not refresh the pages, because InitPages fills each
		/// page only when it creates it.
		/// </summary>
		public String ConnectionString
		{
			get { return m_sConnectionString; }
			set { m_sConnectionString = value; }
		}

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel panelUC;

		private UCProviderClass m_UCProviderClass;

		private UCNativeSqlServer	m_UCNativeSqlServer;
		private UCManagedOracle		m_UCManagedOracle;
		private UCMySqlConnectNet	m_UCMySqlConnectNet;
		private UCDB2DataServer		m_UCDB2DataServer;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonNext;

		/// <summary>
		/// The provider the wizard is working with. DoNext sets it from the chooser's selection,
		/// and TestConnection uses it to decide where to take the connection string from. InitPages
		/// also hands it to the chooser page as its starting value.
		/// </summary>
		CDbObjectFactory.DataProviderClass m_eDataProviderClass;
		public CDbObjectFactory.DataProviderClass DataProviderClass
		{
			get { return m_eDataProviderClass; }
			set { m_eDataProviderClass = value; }
		}
		
		/// <summary>
		/// Converts to and from the provider class through CDbObjectFactory. This name is what gets
		/// passed to CDbTest.RunTest.
		/// </summary>
		public String DataProviderName
		{
			get { return CDbObjectFactory.GetProviderNameFromClass(m_eDataProviderClass); }
			set { m_eDataProviderClass = CDbObjectFactory.GetProviderClassFromName(value); }
		}



		// DataProviderClasses supported by the application
		List<CDbObjectFactory.DataProviderClass>			m_AppSupportedProviderClasses;

		public CDbDatasourcePicker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Created in the constructor rather than at load so that AddAppSupportedProviderClass
			// can be called before the form is shown. InitPages later hands this same list object
			// to the chooser page.
			m_AppSupportedProviderClasses = new List<CDbObjectFactory.DataProviderClass>();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CDbDatasourcePicker));
			this.panelUC = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonBack = new System.Windows.Forms.Button();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelUC
			// 
			resources.ApplyResources(this.panelUC, "panelUC");
			this.panelUC.Name = "panelUC";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Name = "label1";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panel2.Controls.Add(this.buttonCancel);
			this.panel2.Controls.Add(this.buttonOk);
			this.panel2.Controls.Add(this.buttonNext);
			this.panel2.Controls.Add(this.buttonBack);
			this.panel2.Name = "panel2";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonBack
			// 
			resources.ApplyResources(this.buttonBack, "buttonBack");
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.UseVisualStyleBackColor = true;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// CDbDatasourcePicker
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelUC);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDbDatasourcePicker";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.CDbDatasourcePicker_Load);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The order is required: SelectPage and EnableButtons read all five page fields, so
		/// InitPages must run first. DoNext then acts at once on whatever the chooser reports as
		/// selected. It may show a provider page, open the Data Link dialog for ADONET_SQLServer,
		/// or leave the chooser in place if nothing matches.
		/// </summary>
		private void CDbDatasourcePicker_Load(object sender, System.EventArgs e)
		{
			InitPages();
			SelectPage(typeof(UCProviderClass));
			DoNext();
		}


		public void AddAppSupportedProviderClass(CDbObjectFactory.DataProviderClass eProviderClass)
		{
			// Adding a class that is already in the list does nothing, so it appears only once.
			if ( ! m_AppSupportedProviderClasses.Contains(eProviderClass) )
			{
				m_AppSupportedProviderClasses.Add(eProviderClass);
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			DoNext();
		}


		
		/// <summary>
		/// Acts only while the chooser page is visible, so pressing Next on a provider page changes
		/// nothing apart from refreshing the buttons. With Unknown or any class not handled here,
		/// no branch runs and the chooser stays.
		/// </summary>
		public void DoNext()
		{
			try

			{
				if( m_UCProviderClass.Visible )
				{
					CDbObjectFactory.DataProviderClass eDataProviderClass = m_UCProviderClass.GetSelectedDataProviderClass();
					// The ADONET_SQLServer case has no page of its own. The chooser stays visible,
					// and EnableButtons then turns on OK because m_eDataProviderClass has become
					// ADONET_SQLServer.
					if ( eDataProviderClass == CDbObjectFactory.DataProviderClass.ADONET_SQLServer )
					{
						DataLinksClass	oDataLinksClass	= new DataLinksClass();
						Connection oConnection			= new Connection();
           		            	
						// The Data Link dialog opens pre-filled with the current string.
						oConnection.ConnectionString	= m_sConnectionString;
						object obj = oConnection;
           		            						
						// PromptEdit returns true when the user confirms. The edited string is
						// read back from oConnection, the object passed in as obj. If the user
						// cancels, both the string and the provider class keep their previous
						// values.
						if (oDataLinksClass.PromptEdit(ref obj))
						{
							m_sConnectionString = oConnection.ConnectionString;
							m_eDataProviderClass = CDbObjectFactory.DataProviderClass.ADONET_SQLServer;
						}
					}
					else if ( eDataProviderClass == CDbObjectFactory.DataProviderClass.ManagedOracle )
					{
						SelectPage(typeof(UCManagedOracle));
						m_eDataProviderClass = CDbObjectFactory.DataProviderClass.ManagedOracle;
					}
					else if ( eDataProviderClass == CDbObjectFactory.DataProviderClass.NativeSqlServer )
					{
						SelectPage(typeof(UCNativeSqlServer));
						m_eDataProviderClass = CDbObjectFactory.DataProviderClass.NativeSqlServer;
					}
					else if ( eDataProviderClass == CDbObjectFactory.DataProviderClass.MySqlConnectNet )
					{
						SelectPage(typeof(UCMySqlConnectNet));
						m_eDataProviderClass = CDbObjectFactory.DataProviderClass.MySqlConnectNet;
					}
					else if ( eDataProviderClass == CDbObjectFactory.DataProviderClass.DB2DataServer )
					{
						SelectPage(typeof(UCDB2DataServer));
						m_eDataProviderClass = CDbObjectFactory.DataProviderClass.DB2DataServer;
					}
				}
			}
			catch ( Exception e)
			{
				// Failures here, such as creating the COM objects, are only traced and not shown
				// to the user. EnableButtons below still runs.
				CTrace.TraceException(e.StackTrace, e.Message, String.Empty);
			}

			EnableButtons();
		}
		
		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			// Returns to the chooser. The provider page keeps what the user typed, and
			// m_eDataProviderClass stays unchanged until Next is pressed again.
			if( ! m_UCProviderClass.Visible )
			{
				SelectPage(typeof(UCProviderClass));
			}

			EnableButtons();
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// If the test fails or the user declines the warning, DialogResult is not set and the
			// dialog stays open.
			if ( TestConnection() )
			{
				// the connection string validated the test - return the right info
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Takes the connection string from the Data Link result or from the page for the current
		/// provider, and tries it through CDbObjectFactory.Initialize. If that fails, the user may
		/// still keep the string; the caller's CDbTest then has the last word. Example:
		/// NativeSqlServer with a page string "Data Source=srv;Integrated Security=true",
		/// Initialize succeeding and no DbTest. The result is true and m_sConnectionString takes
		/// the page's string.
		/// </summary>
		private Boolean TestConnection()
		{
			Boolean bTestSucceeded = false;

			String strConnectionString = string.Empty;
			if ( m_eDataProviderClass == CDbObjectFactory.DataProviderClass.ADONET_SQLServer )
			{
				// For ADONET_SQLServer the string was already stored by DoNext from the Data Link
				// dialog.
				strConnectionString = m_sConnectionString;
			}
			else if ( m_eDataProviderClass == CDbObjectFactory.DataProviderClass.ManagedOracle )
			{
				strConnectionString = m_UCManagedOracle.ConnectionString;
			}
			else if ( m_eDataProviderClass == CDbObjectFactory.DataProviderClass.NativeSqlServer )
			{
				strConnectionString = m_UCNativeSqlServer.ConnectionString;
			}
			else if ( m_eDataProviderClass == CDbObjectFactory.DataProviderClass.MySqlConnectNet )
			{
				strConnectionString = m_UCMySqlConnectNet.ConnectionString;
			}
			else if ( m_eDataProviderClass == CDbObjectFactory.DataProviderClass.DB2DataServer )
			{
				strConnectionString = m_UCDB2DataServer.ConnectionString;
			}

			// An empty string, for example from a blank page or a provider class matching none of
			// the branches above, is never tried. The user gets the missing-parameters warning and
			// the result is false.
			if ( strConnectionString != string.Empty )
			{
				CDbObjectFactory oDbObjectFactory = new CDbObjectFactory();
				if ( oDbObjectFactory.Initialize(m_eDataProviderClass, strConnectionString) )
				{
					bTestSucceeded = true;
				}
				else
				{
					// there was a problem with this connection
					// ask the user whether to keep the connection string anyway
					if ( MessageBox.Show(String.Format(Properties.Resources.IDS_CONNECTION_VALIDATION_FAILED, oDbObjectFactory.LastErrorMessage), Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK )
					{
						bTestSucceeded = true;
					}
				}
			}
			else
			{
				MessageBox.Show(Properties.Resources.IDS_MISSING_CONNECTION_PARAMS, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// see if we were both required to and able to run an additional test
			if ( bTestSucceeded )
			{
				// When no CDbTest was supplied, the result from above stands.
				if ( m_dbTest != null )
				{
					bTestSucceeded = m_dbTest.RunTest(DataProviderName, strConnectionString);
				}
				if ( bTestSucceeded )
				{
					// The stored string changes only when every check passed, so a failed OK
					// leaves the previous value in place.
					m_sConnectionString = strConnectionString;
				}
				else
				{
					MessageBox.Show(m_dbTest.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			return bTestSucceeded;
		}

		#region Database Connection methods

		/// <summary>
		/// Each page is created only while its field is null, so the pages are built and filled
		/// once. They are all stacked inside panelUC, docked to fill it, and SelectPage switches
		/// between them by visibility. Each provider page reads its own set of keys from
		/// m_sConnectionString.
		/// </summary>
		private void InitPages()
		{
			if ( m_UCProviderClass == null )
			{
				m_UCProviderClass = new UCProviderClass();

				m_UCProviderClass.ParentDialog = this;
				m_UCProviderClass.DataProviderClass = m_eDataProviderClass;
				m_UCProviderClass.AppSupportedProviderClasses = m_AppSupportedProviderClasses;

				m_UCProviderClass.Size = panelUC.Size;
				m_UCProviderClass.Dock = DockStyle.Fill;

				panelUC.Controls.Add( m_UCProviderClass );
			}

			if ( m_UCManagedOracle == null )
			{
				m_UCManagedOracle = new UCManagedOracle();

				try
				{
					// A malformed string throws here, and the empty catch then leaves the page
					// with its defaults. Key lookups on DbConnectionStringBuilder ignore case.
					DbConnectionStringBuilder oDbConnectionString = new DbConnectionStringBuilder();
					oDbConnectionString.ConnectionString = m_sConnectionString;

					if ( oDbConnectionString.ContainsKey("Data Source") )
					{
						m_UCManagedOracle.DataSource = (String) oDbConnectionString["Data Source"];
					}

					// Only the key's presence is checked, so "Integrated Security=false;User ID=u"
					// still selects Windows authentication and the user name is not read.
					if ( oDbConnectionString.ContainsKey("Integrated Security") )
					{
						m_UCManagedOracle.AuthentificationMethod = CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification;
					}
					else
					{
						if ( oDbConnectionString.ContainsKey("User ID") )
						{
							m_UCManagedOracle.Username = (String) oDbConnectionString["User ID"];
						}
						if ( oDbConnectionString.ContainsKey("Password") )
						{
							m_UCManagedOracle.Password = (String) oDbConnectionString["Password"];
						}

					}
				}
				catch{}

				m_UCManagedOracle.Size = panelUC.Size;
				m_UCManagedOracle.Dock = DockStyle.Fill;

				panelUC.Controls.Add( m_UCManagedOracle );
			}

			if ( m_UCNativeSqlServer == null )
			{
				m_UCNativeSqlServer = new UCNativeSqlServer();

				// Lets the page run the caller's CDbTest through RunTest. The Oracle page is not
				// given one.
				m_UCNativeSqlServer.TestDb = new VerifyDatabase(RunTest);

				try
				{
					DbConnectionStringBuilder oDbConnectionString = new DbConnectionStringBuilder();
					oDbConnectionString.ConnectionString = m_sConnectionString;
					if ( oDbConnectionString.ContainsKey("Data Source") )
					{
						m_UCNativeSqlServer.DataSource = (String) oDbConnectionString["Data Source"];
					}
					if ( oDbConnectionString.ContainsKey("Integrated Security") )
					{
						m_UCNativeSqlServer.AuthentificationMethod = CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification;
					}
					else
					{
						if ( oDbConnectionString.ContainsKey("User ID") )
						{
							m_UCNativeSqlServer.Username = (String) oDbConnectionString["User ID"];
						}
						if ( oDbConnectionString.ContainsKey("Password") )
						{
							m_UCNativeSqlServer.Password = (String) oDbConnectionString["Password"];
						}
					}
					if ( oDbConnectionString.ContainsKey("Initial Catalog") )
					{
						m_UCNativeSqlServer.InitialCatalog = (String) oDbConnectionString["Initial Catalog"];
					}
					if ( oDbConnectionString.ContainsKey("Encrypt") )
					{
						// Boolean.Parse accepts only true or false in any case. A value such as
						// "yes" throws, but the catch keeps the fields already set and loses only
						// Encrypt, because it is read last.
						m_UCNativeSqlServer.Encrypt = Boolean.Parse( (String) oDbConnectionString["Encrypt"] );
					}
				}
				catch{}

				m_UCNativeSqlServer.Size = panelUC.Size;
				m_UCNativeSqlServer.Dock = DockStyle.Fill;

				panelUC.Controls.Add( m_UCNativeSqlServer );
			}

			if ( m_UCMySqlConnectNet == null )
			{
				m_UCMySqlConnectNet = new UCMySqlConnectNet();

				m_UCMySqlConnectNet.TestDb = new VerifyDatabase(RunTest);

				try
				{
					DbConnectionStringBuilder oDbConnectionString = new DbConnectionStringBuilder();
					oDbConnectionString.ConnectionString = m_sConnectionString;
					if ( oDbConnectionString.ContainsKey("Server") )
					{
						m_UCMySqlConnectNet.ServerName = (String) oDbConnectionString["Server"];
					}
					if ( oDbConnectionString.ContainsKey("Integrated Security") )
					{
						m_UCMySqlConnectNet.AuthentificationMethod = CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification;
						// With Integrated Security present, the fixed user name "auth_windows" is
						// set and Uid and Pwd are not read.
						m_UCMySqlConnectNet.Username = "auth_windows";
					}
					else
					{
						if ( oDbConnectionString.ContainsKey("Uid") )
						{
							m_UCMySqlConnectNet.Username = (String) oDbConnectionString["Uid"];
						}
						if ( oDbConnectionString.ContainsKey("Pwd") )
						{
							m_UCMySqlConnectNet.Password = (String) oDbConnectionString["Pwd"];
						}
					}
					if ( oDbConnectionString.ContainsKey("Database")) 
					{
						m_UCMySqlConnectNet.Database = (String) oDbConnectionString["Database"]; 
					}
					if ( oDbConnectionString.ContainsKey("SslMode")) 
					{
						// Example: "Required" is lowered to "required" and gives true, while
						// "Preferred" gives false.
						m_UCMySqlConnectNet.Encrypt = (((String) oDbConnectionString["SslMode"]).ToLower() == "required"); 
					}
				}
				catch{}

				m_UCMySqlConnectNet.Size = panelUC.Size;
				m_UCMySqlConnectNet.Dock = DockStyle.Fill;

				panelUC.Controls.Add( m_UCMySqlConnectNet );
			}

			if ( m_UCDB2DataServer == null )
			{
				m_UCDB2DataServer = new UCDB2DataServer();

				m_UCDB2DataServer.TestDb = new VerifyDatabase(RunTest);

				try
				{
					DbConnectionStringBuilder oDbConnectionString = new DbConnectionStringBuilder();
					oDbConnectionString.ConnectionString = m_sConnectionString;
					// The DB2 page has no Integrated Security branch, so UID and PWD are always
					// read when present.
					if ( oDbConnectionString.ContainsKey("Server") )
					{
						m_UCDB2DataServer.ServerName = (String) oDbConnectionString["Server"];
					}
					if ( oDbConnectionString.ContainsKey("UID") )
					{
						m_UCDB2DataServer.Username = (String) oDbConnectionString["UID"];
					}
					if ( oDbConnectionString.ContainsKey("PWD") )
					{
						m_UCDB2DataServer.Password = (String) oDbConnectionString["PWD"];
					}
					if ( oDbConnectionString.ContainsKey("Database")) 
					{
						m_UCDB2DataServer.Database = (String) oDbConnectionString["Database"]; 
					}
					if ( oDbConnectionString.ContainsKey("Security")) 
					{
						// Example: "SSL" is lowered to "ssl" and gives true. Any other value gives
						// false.
						m_UCDB2DataServer.Encrypt = (((String) oDbConnectionString["Security"]).ToLower() == "ssl"); 
					}
				}
				catch{}

				m_UCDB2DataServer.Size = panelUC.Size;
				m_UCDB2DataServer.Dock = DockStyle.Fill;

				panelUC.Controls.Add( m_UCDB2DataServer );
			}
		}

		/// <summary>
		/// Makes exactly one page visible. A type matching none of the branches leaves visibility
		/// as it was. InitPages must have run first, since every page field is dereferenced here.
		/// </summary>
		private void SelectPage(System.Type panelType)
		{
			if ( panelType == typeof(UCProviderClass) )
			{
				m_UCProviderClass.Visible = true;
				m_UCManagedOracle.Visible = false;
				m_UCNativeSqlServer.Visible = false;
				m_UCMySqlConnectNet.Visible = false;
				m_UCDB2DataServer.Visible = false;
			}
			else if ( panelType == typeof(UCManagedOracle) )
			{
				m_UCProviderClass.Visible = false;
				m_UCManagedOracle.Visible = true;
				m_UCNativeSqlServer.Visible = false;
				m_UCMySqlConnectNet.Visible = false;
				m_UCDB2DataServer.Visible = false;
			}
			else if ( panelType == typeof(UCNativeSqlServer) )
			{
				m_UCProviderClass.Visible = false;
				m_UCManagedOracle.Visible = false;
				m_UCNativeSqlServer.Visible = true;
				m_UCMySqlConnectNet.Visible = false;
				m_UCDB2DataServer.Visible = false;
			}
			else if ( panelType == typeof(UCMySqlConnectNet) )
			{
				m_UCProviderClass.Visible = false;
				m_UCManagedOracle.Visible = false;
				m_UCNativeSqlServer.Visible = false;
				m_UCMySqlConnectNet.Visible = true;
				m_UCDB2DataServer.Visible = false;
			}
			else if ( panelType == typeof(UCDB2DataServer) )
			{
				m_UCProviderClass.Visible = false;
				m_UCManagedOracle.Visible = false;
				m_UCNativeSqlServer.Visible = false;
				m_UCMySqlConnectNet.Visible = false;
				m_UCDB2DataServer.Visible = true;
			}

			EnableButtons();
		}

		/// <summary>
		/// On the chooser, Next needs a selection other than Unknown. OK is enabled only when the
		/// current class is ADONET_SQLServer, for example after the Data Link dialog was confirmed,
		/// because only that class gets its string without a page. On a provider page, Back and OK
		/// are enabled and Next is disabled. If no page is visible, the buttons are left as they
		/// were.
		/// </summary>
		public void EnableButtons()
		{
			if( m_UCProviderClass.Visible )
			{
				buttonBack.Enabled = false;
				buttonNext.Enabled = ( CDbObjectFactory.DataProviderClass.Unknown != m_UCProviderClass.GetSelectedDataProviderClass() );
				buttonOk.Enabled = ( CDbObjectFactory.DataProviderClass.ADONET_SQLServer == m_eDataProviderClass );
					
			}
			else if ( m_UCManagedOracle.Visible ||
					m_UCNativeSqlServer.Visible || 
					m_UCMySqlConnectNet.Visible || 
					m_UCDB2DataServer.Visible)
			{
				buttonBack.Enabled = true;
				buttonNext.Enabled = false;
				buttonOk.Enabled = true;
			}
		}

		#endregion
		/// <summary>
		/// An optional extra check supplied by the caller. Null means that only
		/// CDbObjectFactory.Initialize decides.
		/// </summary>
		private CDbTest m_dbTest;
		public CDbTest DbTest
		{
			get { return m_dbTest; }
			set { m_dbTest = value; }
		}

		/// <summary>
		/// Passed to the provider pages as their VerifyDatabase delegate. With no CDbTest, it
		/// returns true and leaves strMessage untouched. Otherwise it returns the test's result and
		/// copies the test's Message into strMessage.
		/// </summary>
		public Boolean RunTest(String strConnectionString, ref String strMessage)
		{
			Boolean bTestSucceeded = true;

			if ( m_dbTest != null )
			{
				bTestSucceeded = m_dbTest.RunTest( DataProviderName, strConnectionString);
				strMessage = m_dbTest.Message;
			}
			return bTestSucceeded;
		}
	}
}
