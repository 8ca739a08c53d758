/*
 * Modal picker over stored database connections. The caller fills KnownConnections and ConfigKey
 * before showing it, and Load lists one row per connection. OK or a double-click copies the
 * selected entry's provider, connection string and user name into read-only properties and closes
 * with OK. Delete removes the entry from the user-scope configuration under ConfigKey, then from
 * the list.
 */
using Allador.Diagnostics;
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Allador.Windows.Forms.Db
{
    /// <summary>
    /// Dialog for selecting one of the known db connections.
    /// </summary>
    public class CDbSelectDlg : System.Windows.Forms.Form
    {

        /// <summary>
        /// When a caller assigns its own list, Delete removes entries from that same list, so the
        /// caller sees the removal.
        /// </summary>
        private List<LoginDlg.Connection> m_knownConnections = new List<LoginDlg.Connection>();
        private string m_sProviderName = string.Empty;
        /// <summary>
        /// This field and the next two stay empty unless OnOk copies them from a selected
        /// connection.
        /// </summary>
        private string m_sConnectionStringNoUser = string.Empty;
        private string m_sUserName = string.Empty;
        /// <summary>
        /// Used only by OnDelete, to find the stored entry under this configuration key.
        /// </summary>
        private string m_sConfigKey = string.Empty;
        
        public CDbSelectDlg()
        {
            InitializeComponent();
        }

        #region Public properties

        public List<LoginDlg.Connection> KnownConnections
        {
            get { return m_knownConnections; }
            set { m_knownConnections = value; }
        }

        public string ProviderName
        {
            get { return m_sProviderName; }
        }

        public string ConnectionStringNoUser
        {
            get { return m_sConnectionStringNoUser; }
        }

        public string UserName
        {
            get { return m_sUserName; }
        }

        public string ConfigKey
        {
            get { return m_sConfigKey; }
            set { m_sConfigKey = value; }
        }
        #endregion

        #region Message Handlers

        private void CDbSelectDlg_Load(object sender, EventArgs e)
        {
            InitConnectionsList();
            EnableControls();
        }

        private void listViewConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void listViewConnections_DoubleClick(object sender, EventArgs e)
        {
            OnOk();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            OnOk();
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            OnDelete();
        }

        /// <summary>
        /// Columns are provider, database and user name; each item's Tag holds its connection so
        /// OnOk and OnDelete can read it back.
        /// </summary>
        private void InitConnectionsList()
        {
            listViewConnections.Items.Clear();
            foreach (LoginDlg.Connection item in m_knownConnections)
            {
                ListViewItem lvi = listViewConnections.Items.Add(item.m_sProviderName);
                lvi.SubItems.Add(item.m_sDatabase);

                lvi.SubItems.Add(item.GetUsername());

                lvi.Tag = item;
            }
        }

        /// <summary>
        /// With MultiSelect off, at most one item is selected; OK and Delete are enabled only while
        /// one is.
        /// </summary>
        private void EnableControls()
        {
            bool bEnable = listViewConnections.SelectedItems.Count == 1;
            buttonDelete.Enabled = bEnable;
            buttonOK.Enabled = bEnable;
        }

        /// <summary>
        /// Does nothing without exactly one selection, so a double-click on empty space leaves the
        /// dialog open.
        /// </summary>
        private void OnOk()
        {
            if (listViewConnections.SelectedItems.Count == 1)
            {
                LoginDlg.Connection oCon = listViewConnections.SelectedItems[0].Tag as LoginDlg.Connection;
                this.m_sProviderName = oCon.m_sProviderName;
                this.m_sConnectionStringNoUser = oCon.m_sConnectionStringNoUser;
                this.m_sUserName = oCon.m_sUserName;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// The connection name is the configuration value's name. The list changes only if
        /// DeleteValue reports success.
        /// </summary>
        private void OnDelete()
        {
            if ( listViewConnections.SelectedItems.Count == 1 )
            {
                LoginDlg.Connection oCon = listViewConnections.SelectedItems[0].Tag as LoginDlg.Connection;
                if( CConfigurationManager.DeleteValue(CConfigurationManager.Scope.eUser, m_sConfigKey, oCon.m_sConnectionName) )
                {
                    m_knownConnections.Remove(oCon);
                    InitConnectionsList();
                    EnableControls();
                }
            }
        }

        #endregion

        #region Components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ListView listViewConnections;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ---Code generated by Windows Form Designer---

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDbSelectDlg));
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.listViewConnections = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel2.Controls.Add(this.buttonDelete);
            this.panel2.Controls.Add(this.buttonCancel);
            this.panel2.Controls.Add(this.buttonOK);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // listViewConnections
            // 
            this.listViewConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            resources.ApplyResources(this.listViewConnections, "listViewConnections");
            this.listViewConnections.FullRowSelect = true;
            this.listViewConnections.MultiSelect = false;
            this.listViewConnections.Name = "listViewConnections";
            this.listViewConnections.UseCompatibleStateImageBehavior = false;
            this.listViewConnections.View = System.Windows.Forms.View.Details;
            this.listViewConnections.SelectedIndexChanged += new System.EventHandler(this.listViewConnections_SelectedIndexChanged);
            this.listViewConnections.DoubleClick += new System.EventHandler(this.listViewConnections_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // CDbSelectDlg
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.listViewConnections);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CDbSelectDlg";
            this.Load += new System.EventHandler(this.CDbSelectDlg_Load);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
