/*
 * Collects Oracle connection parameters (server, authentication method, user name and password),
 * builds a connection string from them and can test it through the managed Oracle ADO.NET provider
 * factory. The constructor resolves that factory once and fills the authentication list, and
 * choosing a method makes the credential boxes editable or clears and locks them. The server list
 * is enumerated lazily the first time its drop-down opens. ConnectionString is rebuilt from the
 * controls on every read, and TestConnection opens and closes a connection built from any given
 * string.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Allador.Windows.Forms.Db.Properties;
using System.Windows.Forms;
using System.Data.Common;
using ListItem = System.Web.UI.WebControls.ListItem;

namespace Allador.Windows.Forms.Db;

public class UCManagedOracle : UserControl
{
    /// <summary>
    /// Null when the managed Oracle provider is not registered.
    /// </summary>
    private DbProviderFactory m_DbProviderFactory;
    private IContainer components;
    private Label labelDescription;
    private Label label1;
    private Label labelHeading;
    private Panel panel1;
    private PictureBox pictureBoxIcon;
    private ComboBox comboBoxServername;
    private Label label3;
    private Button buttonTest;
    private TextBox textBoxPassword;
    private TextBox textBoxUsername;
    private Label label6;
    private Label label5;
    private Label label4;
    private Label label2;
    private ComboBox comboBoxAuthentificationMethod;

    /// <summary>
    /// Reads the combo's text, so a typed server name that is not in the list is accepted.
    /// </summary>
    public string DataSource
    {
        get
        {
            return comboBoxServername.Text;
        }
        set
        {
            comboBoxServername.Text = value;
        }
    }

    public Data.Common.CDbObjectFactory.eAuthentificationMethod AuthentificationMethod
    {
        get
        {
            return GetSelectedAuthentificationMethod();
        }
        set
        {
            // A method not in the list, such as eNone, leaves the selection unchanged.
            SelectAuthentificationMethod(value);
        }
    }

    public string Username
    {
        get
        {
            return textBoxUsername.Text;
        }
        set
        {
            textBoxUsername.Text = value;
        }
    }

    public string Password
    {
        get
        {
            return textBoxPassword.Text;
        }
        set
        {
            textBoxPassword.Text = value;
        }
    }

    public string ConnectionString
    {
        get
        {
            return GetConnectionString();
        }
    }

    public UCManagedOracle()
    {
        // Required for Windows.Forms Class Composition Designer support
        InitializeComponent();
        InitProviderFactory();
        InitAuthentificationMethodCombo();
    }

    private void InitProviderFactory()
    {
        string sProviderName = "Oracle.ManagedDataAccess.Client";

        try
        {
            // GetFactory throws ArgumentException for a provider name that is not registered,
            // which is caught below.
            m_DbProviderFactory = DbProviderFactories.GetFactory(sProviderName);
        }
        catch (ArgumentException)
        {
            m_DbProviderFactory = null;
        }
    }

    private void InitAuthentificationMethodCombo()
    {
        comboBoxAuthentificationMethod.Items.Clear();
        comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_ORACLE_AUTHENTIFICATION, Data.Common.CDbObjectFactory.eAuthentificationMethod.eServerAuthentification));
        comboBoxAuthentificationMethod.Items.Add(new AuthentificationMethodItem(Resources.IDS_WINDOWS_AUTHENTIFICATION, Data.Common.CDbObjectFactory.eAuthentificationMethod.WindowsAuthentification));
        // Setting the index fires SelectedIndexChanged, so server authentication starts with
        // editable credential boxes.
        comboBoxAuthentificationMethod.SelectedIndex = 0;
    }

    private void SelectAuthentificationMethod(Data.Common.CDbObjectFactory.eAuthentificationMethod authentificationMethod)
    {
        foreach (AuthentificationMethodItem item in comboBoxAuthentificationMethod.Items)
        {
            if (item.AuthentificationMethod == authentificationMethod)
            {
                // This fires SelectedIndexChanged, and choosing Windows authentication clears
                // Username and Password, so set the method before those properties.
                comboBoxAuthentificationMethod.SelectedItem = item;
                break;
            }
        }
    }

    private Data.Common.CDbObjectFactory.eAuthentificationMethod GetSelectedAuthentificationMethod()
    {
        // With nothing selected, eNone is returned.
        Data.Common.CDbObjectFactory.eAuthentificationMethod authentificationMethod = Data.Common.CDbObjectFactory.eAuthentificationMethod.eNone;

        if (comboBoxAuthentificationMethod.SelectedItem != null)
        {
            authentificationMethod = ((AuthentificationMethodItem)comboBoxAuthentificationMethod.SelectedItem).AuthentificationMethod;
        }

        return authentificationMethod;
    }

    private void InitDatasourceCombo()
    {
        try
        {
            if (m_DbProviderFactory.CanCreateDataSourceEnumerator)
            {
                // Column 0 of each enumerated row is taken as the server name.
                foreach (DataRow dr in m_DbProviderFactory.CreateDataSourceEnumerator().GetDataSources().Rows)
                {
                    ListItem srvItem = new ListItem((string)dr[0]);
                    comboBoxServername.Items.Add(srvItem);
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Resources.IDS_ENUMERATE_SERVER_ERROR + ":\n\n" + ex.Message, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void comboBoxAuthentificationMethod_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (GetSelectedAuthentificationMethod() == Data.Common.CDbObjectFactory.eAuthentificationMethod.eServerAuthentification)
        {
            textBoxUsername.ReadOnly = false;
            textBoxPassword.ReadOnly = false;
        }
        else
        {
            // Any method other than server authentication locks and empties the credentials, so
            // they cannot leak into GetConnectionString.
            textBoxUsername.ReadOnly = true;
            textBoxPassword.ReadOnly = true;
            textBoxUsername.Text = string.Empty;
            textBoxPassword.Text = string.Empty;
        }
    }

    private void comboBoxServername_DropDown(object sender, EventArgs e)
    {
        // Enumeration runs only while the list is empty, so a run that found nothing is retried on
        // the next drop-down.
        if (comboBoxServername.Items.Count == 0)
        {
            InitDatasourceCombo();
        }
    }

    private void buttonTest_Click(object sender, EventArgs e)
    {
        string sConnectionString = GetConnectionString();

        // GetConnectionString returns empty only when the server field is blank.
        if (sConnectionString != string.Empty)
        {
            TestConnection(sConnectionString, false);
        }
        else
        {
            MessageBox.Show(Resources.IDS_MISSING_CONNECTION_PARAMS, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private string GetConnectionString()
    {
        string sServer = comboBoxServername.Text.Trim();
        string sUsername = textBoxUsername.Text.Trim();
        string sPassword = textBoxPassword.Text.Trim();
        string sConnectionString = string.Empty;


        // All three inputs are trimmed. With server "orcl" and server authentication, the result
        // holds Data Source, User ID and Password entries even when the password is blank. With
        // Windows authentication it holds Data Source and Integrated Security=SSPI and no user
        // entries. The builder quotes any value that needs it.
        if (sServer != string.Empty)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

            builder.Add("Data Source", sServer);

            if (GetSelectedAuthentificationMethod() == Data.Common.CDbObjectFactory.eAuthentificationMethod.eServerAuthentification)
            {
                builder.Add("User ID", sUsername);
                builder.Add("Password", sPassword);
            }
            else
            {
                builder.Add("Integrated Security", "SSPI");
            }

            sConnectionString = builder.ConnectionString;
        }

        return sConnectionString;
    }

    /// <summary>
    /// Returns true only if the connection opened; an empty string returns false without trying.
    /// bSilentMode suppresses both message boxes, and only DbException is caught, so other failures
    /// reach the caller.
    /// </summary>
    public bool TestConnection(string sConnectionString, bool bSilentMode)
    {
        bool bWorking = false;

        if (sConnectionString != string.Empty)
        {
            try
            {
                using DbConnection Connection = m_DbProviderFactory.CreateConnection();
                Connection.ConnectionString = sConnectionString;
                Connection.Open();
                Connection.Close();

                if (!bSilentMode)
                {
                    MessageBox.Show(Resources.IDS_TEST_SUCCESSFUL, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                bWorking = true;
            }
            catch (DbException ex)
            {
                if (!bSilentMode)
                {
                    MessageBox.Show(Resources.IDS_TEST_FAILED + ":\n\n" + ex.Message, Resources.IDS_DSPICKER_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        return bWorking;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The server combo is sorted and its DropDown event starts the lazy enumeration; the
    /// authentication combo is DropDownList, so only the two listed methods can be chosen.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(UCManagedOracle));
        this.labelDescription = new Label();
        this.label1 = new Label();
        this.labelHeading = new Label();
        this.panel1 = new Panel();
        this.pictureBoxIcon = new PictureBox();
        this.comboBoxServername = new ComboBox();
        this.label3 = new Label();
        this.buttonTest = new Button();
        this.textBoxPassword = new TextBox();
        this.textBoxUsername = new TextBox();
        this.label6 = new Label();
        this.label5 = new Label();
        this.label4 = new Label();
        this.label2 = new Label();
        this.comboBoxAuthentificationMethod = new ComboBox();
        this.panel1.SuspendLayout();
        ((ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
        this.SuspendLayout();
        //
        // labelDescription
        //
        resources.ApplyResources(this.labelDescription, "labelDescription");
        this.labelDescription.Name = "labelDescription";
        //
        // label1
        //
        resources.ApplyResources(this.label1, "label1");
        this.label1.BorderStyle = BorderStyle.Fixed3D;
        this.label1.Name = "label1";
        //
        // labelHeading
        //
        resources.ApplyResources(this.labelHeading, "labelHeading");
        this.labelHeading.Name = "labelHeading";
        //
        // panel1
        //
        this.panel1.BackColor = Color.White;
        this.panel1.Controls.Add(this.labelDescription);
        this.panel1.Controls.Add(this.labelHeading);
        this.panel1.Controls.Add(this.pictureBoxIcon);
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.Name = "panel1";
        //
        // pictureBoxIcon
        //
        resources.ApplyResources(this.pictureBoxIcon, "pictureBoxIcon");
        this.pictureBoxIcon.Name = "pictureBoxIcon";
        this.pictureBoxIcon.TabStop = false;
        //
        // comboBoxServername
        //
        this.comboBoxServername.FormattingEnabled = true;
        resources.ApplyResources(this.comboBoxServername, "comboBoxServername");
        this.comboBoxServername.Name = "comboBoxServername";
        this.comboBoxServername.Sorted = true;
        this.comboBoxServername.DropDown += new EventHandler(this.comboBoxServername_DropDown);
        //
        // label3
        //
        resources.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        //
        // buttonTest
        //
        resources.ApplyResources(this.buttonTest, "buttonTest");
        this.buttonTest.Name = "buttonTest";
        this.buttonTest.UseVisualStyleBackColor = true;
        this.buttonTest.Click += new EventHandler(this.buttonTest_Click);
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
        // label2
        //
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        //
        // comboBoxAuthentificationMethod
        //
        this.comboBoxAuthentificationMethod.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxAuthentificationMethod.FormattingEnabled = true;
        resources.ApplyResources(this.comboBoxAuthentificationMethod, "comboBoxAuthentificationMethod");
        this.comboBoxAuthentificationMethod.Name = "comboBoxAuthentificationMethod";
        this.comboBoxAuthentificationMethod.SelectedIndexChanged += new EventHandler(this.comboBoxAuthentificationMethod_SelectedIndexChanged);
        //
        // UCManagedOracle
        //
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.label2);
        this.Controls.Add(this.comboBoxAuthentificationMethod);
        this.Controls.Add(this.buttonTest);
        this.Controls.Add(this.textBoxPassword);
        this.Controls.Add(this.textBoxUsername);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.label5);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.comboBoxServername);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.panel1);
        this.Name = "UCNativeOracle";
        this.panel1.ResumeLayout(false);
        ((ISupportInitialize)(this.pictureBoxIcon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
