/*
 * Shows a modal dialog for viewing, testing and storing a database provider name and connection
 * string under a per-user configuration key. Setting UserConfigKeyName loads both values from user
 * settings and snapshots them, and OK compares the text boxes against that snapshot to decide
 * whether to save. The text boxes are read-only, so values change only through the data-source
 * picker. Saving writes the connection string with any password entry stripped, so a stored string
 * never carries the password.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Allador.Windows.Forms.Db.Properties;
using System.Windows.Forms;
using System.Data.Common;
using Allador.Diagnostics;

namespace Allador.Windows.Forms.Db;

public class DbConfigDlg : Form
{
    /// <summary>
    /// Empty means no key: LoadSettings and SaveSettings then leave user settings alone.
    /// </summary>
    private string m_sUserConfigKeyName = string.Empty;
    /// <summary>
    /// Snapshot taken by LoadSettings and compared in buttonOk_Click to detect edits.
    /// </summary>
    private string m_sConnectionStringOrig;
    private string m_sProviderNameOrig;
    private VerifyDatabase DatabaseTest;
    private IContainer components;
    private TextBox textBoxConnectionString;
    private Button buttonTestConnection;
    private Button buttonDatasource;
    private Button buttonOk;
    private Button buttonCancel;
    private Label label1;
    private TextBox textBoxProviderName;
    private Label label2;
    private Label label7;
    private Panel panel1;
    private PictureBox pictureBoxWallNew;
    private PictureBox pictureBoxWallEdit;
    private Label lblInfo;
    private Label labelOperation;
    private Label label11;

    public string UserConfigKeyName
    {
        get
        {
            return m_sUserConfigKeyName;
        }
        set
        {
            // Reloading here replaces the text boxes and resets the snapshot, so assign the key
            // before showing the dialog.
            m_sUserConfigKeyName = value;
            LoadSettings();
        }
    }

    public DbConfigDlg()
        : base()
    {
        // Required for Windows.Forms Class Composition Designer support
        InitializeComponent();
        lblInfo.Text = Resources.IDS_CONFIG_DATASOURCE_INFO;
        // The key is still empty here, so this only snapshots the designer texts.
        LoadSettings();
    }

    private void DbConfigDlg_Load(object sender, EventArgs e)
    {
        // Keeps the dialog from shrinking below its laid-out size.
        this.MinimumSize = this.Size;
    }

    public void LoadSettings()
    {
        if (UserConfigKeyName.Length > 0)
        {
            textBoxProviderName.Text = CConfigurationManager.ReadConfigString(CConfigurationManager.Scope.eUser, UserConfigKeyName, "connection_provider", "");
            textBoxConnectionString.Text = CConfigurationManager.ReadConfigString(CConfigurationManager.Scope.eUser, UserConfigKeyName, "connection_string", "");
        }

        m_sProviderNameOrig = textBoxProviderName.Text;
        m_sConnectionStringOrig = textBoxConnectionString.Text;
    }

    public void SaveSettings()
    {
        if (UserConfigKeyName.Length > 0)
        {
            CConfigurationManager.WriteConfigString(CConfigurationManager.Scope.eUser, UserConfigKeyName, "connection_provider", textBoxProviderName.Text);
            CConfigurationManager.WriteConfigString(CConfigurationManager.Scope.eUser, UserConfigKeyName, "connection_string", RemoveUserPassword(textBoxConnectionString.Text));
        }
    }

    private string RemoveUserPassword(string sConnectionString)
    {
        // Setting ConnectionString on the builder throws on a malformed string, and SaveSettings
        // passes that exception on; key lookup and Remove ignore case, and Remove on an absent key
        // does nothing.
        DbConnectionStringBuilder Builder = new DbConnectionStringBuilder();
        Builder.ConnectionString = sConnectionString;

        if (Builder.ContainsKey("Password"))
        {
            Builder.Remove("Password");
        }
        // The MySQL and DB2 pages write the password under its short name.
        Builder.Remove("Pwd");

        return Builder.ConnectionString;
    }

    private void buttonDatasource_Click(object sender, EventArgs e)
    {
        CDbDatasourcePicker Picker = new CDbDatasourcePicker();
        Picker.ConnectionString = textBoxConnectionString.Text;
        Picker.DataProviderName = textBoxProviderName.Text;

        // The picker was seeded with the current values, and only an OK result copies its choices
        // back.
        if (Picker.ShowDialog() == DialogResult.OK)
        {
            textBoxProviderName.Text = Picker.DataProviderName;
            textBoxConnectionString.Text = Picker.ConnectionString;
        }
    }

    private void buttonTestConnection_Click(object sender, EventArgs e)
    {
        try
        {
            string sProviderName = textBoxProviderName.Text;
            string sConnectionString = textBoxConnectionString.Text;
            Data.Common.CDbObjectFactory Factory = new Data.Common.CDbObjectFactory();

            // A failed Initialize is turned into an exception so it reaches the same message box
            // as a failed Open; a successful test shows nothing.
            if (Factory.Initialize(sProviderName, sConnectionString))
            {
                using DbConnection Connection = Factory.CreateConnection();
                Connection.Open();
                Connection.Close();
            }
            else
            {
                throw new Exception(Factory.LastErrorMessage);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Test", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
        // Unchanged values close with Cancel so the caller applies nothing; changed values are
        // saved and close with OK only while DatabaseTest is null, and otherwise the dialog stays
        // open.
        if (m_sConnectionStringOrig != textBoxConnectionString.Text || m_sProviderNameOrig != textBoxProviderName.Text)
        {
            if (DatabaseTest == null)
            {
                SaveSettings();
                DialogResult = DialogResult.OK;
            }
        }
        else
        {
            DialogResult = DialogResult.Cancel;
        }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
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
    /// Enter triggers buttonOk and Esc triggers buttonCancel through AcceptButton and CancelButton.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(DbConfigDlg));
        this.textBoxProviderName = new TextBox();
        this.label1 = new Label();
        this.textBoxConnectionString = new TextBox();
        this.buttonTestConnection = new Button();
        this.buttonDatasource = new Button();
        this.buttonOk = new Button();
        this.buttonCancel = new Button();
        this.label2 = new Label();
        this.label7 = new Label();
        this.panel1 = new Panel();
        this.pictureBoxWallNew = new PictureBox();
        this.pictureBoxWallEdit = new PictureBox();
        this.lblInfo = new Label();
        this.labelOperation = new Label();
        this.label11 = new Label();
        this.panel1.SuspendLayout();
        ((ISupportInitialize)(this.pictureBoxWallNew)).BeginInit();
        ((ISupportInitialize)(this.pictureBoxWallEdit)).BeginInit();
        this.SuspendLayout();
        //
        // textBoxProviderName
        //
        resources.ApplyResources(this.textBoxProviderName, "textBoxProviderName");
        this.textBoxProviderName.Name = "textBoxProviderName";
        this.textBoxProviderName.ReadOnly = true;
        //
        // label1
        //
        resources.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        //
        // textBoxConnectionString
        //
        resources.ApplyResources(this.textBoxConnectionString, "textBoxConnectionString");
        this.textBoxConnectionString.Name = "textBoxConnectionString";
        this.textBoxConnectionString.ReadOnly = true;
        //
        // buttonTestConnection
        //
        resources.ApplyResources(this.buttonTestConnection, "buttonTestConnection");
        this.buttonTestConnection.Name = "buttonTestConnection";
        this.buttonTestConnection.UseVisualStyleBackColor = true;
        this.buttonTestConnection.Click += new EventHandler(this.buttonTestConnection_Click);
        //
        // buttonDatasource
        //
        resources.ApplyResources(this.buttonDatasource, "buttonDatasource");
        this.buttonDatasource.Name = "buttonDatasource";
        this.buttonDatasource.UseVisualStyleBackColor = true;
        this.buttonDatasource.Click += new EventHandler(this.buttonDatasource_Click);
        //
        // buttonOk
        //
        resources.ApplyResources(this.buttonOk, "buttonOk");
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
        //
        // buttonCancel
        //
        resources.ApplyResources(this.buttonCancel, "buttonCancel");
        this.buttonCancel.DialogResult = DialogResult.Cancel;
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
        //
        // label2
        //
        resources.ApplyResources(this.label2, "label2");
        this.label2.BackColor = SystemColors.AppWorkspace;
        this.label2.ForeColor = SystemColors.Window;
        this.label2.Name = "label2";
        //
        // label7
        //
        resources.ApplyResources(this.label7, "label7");
        this.label7.BorderStyle = BorderStyle.Fixed3D;
        this.label7.Name = "label7";
        //
        // panel1
        //
        resources.ApplyResources(this.panel1, "panel1");
        this.panel1.BackColor = SystemColors.Window;
        this.panel1.Controls.Add(this.pictureBoxWallNew);
        this.panel1.Controls.Add(this.pictureBoxWallEdit);
        this.panel1.Controls.Add(this.lblInfo);
        this.panel1.Controls.Add(this.labelOperation);
        this.panel1.Name = "panel1";
        //
        // pictureBoxWallNew
        //
        resources.ApplyResources(this.pictureBoxWallNew, "pictureBoxWallNew");
        this.pictureBoxWallNew.Name = "pictureBoxWallNew";
        this.pictureBoxWallNew.TabStop = false;
        //
        // pictureBoxWallEdit
        //
        resources.ApplyResources(this.pictureBoxWallEdit, "pictureBoxWallEdit");
        this.pictureBoxWallEdit.Name = "pictureBoxWallEdit";
        this.pictureBoxWallEdit.TabStop = false;
        //
        // lblInfo
        //
        resources.ApplyResources(this.lblInfo, "lblInfo");
        this.lblInfo.Name = "lblInfo";
        //
        // labelOperation
        //
        resources.ApplyResources(this.labelOperation, "labelOperation");
        this.labelOperation.Name = "labelOperation";
        //
        // label11
        //
        resources.ApplyResources(this.label11, "label11");
        this.label11.BorderStyle = BorderStyle.Fixed3D;
        this.label11.Name = "label11";
        //
        // DbConfigDlg
        //
        this.AcceptButton = this.buttonOk;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.buttonCancel;
        this.Controls.Add(this.label11);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.label7);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.textBoxProviderName);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.textBoxConnectionString);
        this.Controls.Add(this.buttonTestConnection);
        this.Controls.Add(this.buttonCancel);
        this.Controls.Add(this.buttonDatasource);
        this.Controls.Add(this.buttonOk);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DbConfigDlg";
        this.ShowInTaskbar = false;
        this.Load += new EventHandler(this.DbConfigDlg_Load);
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        ((ISupportInitialize)(this.pictureBoxWallNew)).EndInit();
        ((ISupportInitialize)(this.pictureBoxWallEdit)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
