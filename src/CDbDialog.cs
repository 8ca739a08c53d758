/*
 * Base form for dialogs that edit or insert one database row through bound controls. Derived
 * dialogs register key and data elements on m_DbRow and bind IDbControl controls to them with
 * AddControl. On Load it reads the row for eEdit or prepares a new one for eNew, works out write
 * permission, and enables the controls to match. Saving validates the controls, copies their
 * values into the row, and writes the row inside one transaction, with virtual hooks before and
 * after the write. Save-and-New and Save-and-Edit rebuild the row and the control list and then
 * reload, and m_bDidSave lets a later Cancel still close with OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Allador.Windows.Controls.Db;
using Allador.Data.Common;
using System.Data.Common;
using Allador.Diagnostics;


namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Common base type for OK/Cancel database dialogs.
	/// </summary>
	public class CDbDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Load and SaveDb handle ePrototyping, eNew and eEdit by name; any other value reaches
		/// their default branch, which throws.
		/// </summary>
		public enum DbOperation : int
		{
			ePrototyping = 0,
			eNew = 1,
			eEdit = 2,
			eNone = 3,
		}

		#region Protected members
			/// <summary>
			/// Static, so FadeIn is shared by every dialog in the process rather than set per
			/// instance.
			/// </summary>
			protected static bool m_bFadeIn = true;

			/// <summary>
			/// Handed to the row in Load and to each row built by OnReloadDialog; InsertDb and
			/// UpdateDb also open their connections through it.
			/// </summary>
			protected CDbObjectFactory m_DbObjectFactory;
			/// <summary>
			/// Replaced by OnReloadDialog, so a value or key taken from the earlier row no longer
			/// belongs to the current one.
			/// </summary>
			protected CDbRow m_DbRow;

			protected DbOperation m_eDbOperation;
			/// <summary>
			/// AddControl only adds controls that implement IDbControl, and several loops below
			/// cast each entry to IDbControl.
			/// </summary>
			protected ArrayList m_ControlArray;

			protected bool m_bHasWritePermission;
			private System.Windows.Forms.Timer m_FadeTimer;

			/// <summary>
			/// Set after a successful Save-and-New or Save-and-Edit; CDbDialog_FormClosing then
			/// turns a later Cancel into DialogResult.OK.
			/// </summary>
			protected bool m_bDidSave;
		#endregion

		#region Public properties
			public CDbObjectFactory DbObjectFactory
			{
				get{ return m_DbObjectFactory; }
				set{ m_DbObjectFactory = value; }
			}

			/// <summary>
			/// The setter writes the key into the row and then copies the matching key values into
			/// any bound controls.
			/// </summary>
			public CDbKey DbKey
			{
				get{ return m_DbRow.DbKey; }
				set
				{
					m_DbRow.DbKey = value;
					UpdateKeyBindings();
				}
			}

			public string TableName
			{
				get{ return m_DbRow.TableName; }
				set{ m_DbRow.TableName = value; }
			}

			public virtual DbOperation Operation
			{
				get{ return m_eDbOperation; }
				set{ m_eDbOperation = value; }
			}

			/// <summary>
			/// Stays true until HasWritePermission is assigned; while true, Load replaces the
			/// permission with a query for the table.
			/// </summary>
			private bool m_bAutoReadPermission = true;
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public bool HasWritePermission
			{
				get{ return m_bHasWritePermission; }
				set
				{
					m_bHasWritePermission = value;
					m_bAutoReadPermission = false;
				}
			}
			
			public static bool FadeIn
			{
				get{ return m_bFadeIn; }
				set{ m_bFadeIn = value; }
			}
		#endregion

		public CDbDialog()
		{
			#region InitializeComponent
			InitializeComponent();
			#endregion

			if( !this.DesignMode )
			{
				m_DbRow = new CDbRow();

				// Edit is the default, so a caller that wants an insert must set Operation to eNew
				// before the form loads.
				Operation = DbOperation.eEdit;
				m_ControlArray = new ArrayList();
			}
		}

		#region Message handlers
		/// <summary>
		/// MinimumSize is taken from the designed size, and the factory must reach the row before
		/// InitEdit selects it.
		/// </summary>
		protected void CDbDialog_Load(object sender, System.EventArgs e)
		{  
            try
			{
				if( !this.DesignMode )
				{
                    MinimumSize = this.Size;
					m_DbRow.DbObjectFactory = m_DbObjectFactory;

                    switch (m_eDbOperation)
                    {
                        case DbOperation.eEdit:
                        {
                            InitEdit();
                            // The query runs after InitEdit. For example, with TableName "T" and
                            // no explicit HasWritePermission, the UPDATE right on "T" decides the
                            // result.
                            m_bHasWritePermission = m_bAutoReadPermission ? CDbPermissions.HasObjectPermission(TableName, "UPDATE", m_DbObjectFactory) : m_bHasWritePermission;
                            break;
                        }
                        case DbOperation.eNew:
                        {
                            InitNew();
                            m_bHasWritePermission = m_bAutoReadPermission ? CDbPermissions.HasObjectPermission(TableName, "INSERT", m_DbObjectFactory) : m_bHasWritePermission;
                            break;
                        }
                        case DbOperation.ePrototyping:
                        {
                            // Prototyping makes the controls editable, but EnableControls still
                            // disables all three save buttons for it.
                            m_bHasWritePermission = true;
                            break;
                        }
                        // An undefined enum value ends up here; the catch below traces it, so the
                        // dialog still opens.
                        default:
                        {
                            throw new ArgumentOutOfRangeException(
                                "Operation must be eEdit or eNew.");
                        }
                    }
					// Runs after the permission is set, because EnableControls reads
					// HasWritePermission.
					EnableControls();

					if( FadeIn ) { InitFadeIn(); }
				}
			}
            catch (Exception ex)
			{
                // Every failure during Load is traced and swallowed, so the dialog shows even when
                // the record could not be read; the controls follow the permission known so far.
                CTrace.TraceException(ex.StackTrace, ex.Message, string.Empty);
                EnableControls();
			}
		}
		#endregion

		#region Overridables
		/// <summary>
		/// The table name and the key must be read before the row is replaced, because both getters
		/// read m_DbRow. Assigning DbKey on the new row calls UpdateKeyBindings while the new
		/// control list is still empty, so it binds nothing. Any operation other than eEdit or eNew
		/// only re-enables the existing controls.
		/// </summary>
		protected virtual void OnReloadDialog(DbOperation operation)
		{
			// The new row keeps the table the caller set.
			string sTableName = TableName;
			if( operation == DbOperation.eEdit )
			{
				CDbKey oKey = DbKey;
				m_ControlArray = new ArrayList();
				m_DbRow = new CDbRow();
				m_DbRow.DbObjectFactory = m_DbObjectFactory;
				m_DbRow.TableName = sTableName;
				DbKey = oKey;

				Operation = DbOperation.eEdit;
				InitEdit();
			}
			else if( operation == DbOperation.eNew )
			{
				m_ControlArray = new ArrayList();
				m_DbRow = new CDbRow();
				m_DbRow.DbObjectFactory = m_DbObjectFactory;
				m_DbRow.TableName = sTableName;

				Operation = DbOperation.eNew;
				InitNew();
			}

			EnableControls();
		}

		/// <summary>
		/// Returns the result of OnAfterInitNew; an exception is traced and returns false.
		/// UpdateControls then shows the row's current values.
		/// </summary>
		protected virtual bool InitNew()
		{
			bool bRc = false;
			try
			{
				bRc = OnAfterInitNew();
				UpdateControls();
			}
            catch (Exception e)
			{
				CTrace.TraceException(e);
				bRc = false;
			}

			return bRc;
		}

		/// <summary>
		/// A select that finds nothing is traced and returns false, leaving the controls untouched.
		/// </summary>
		protected virtual bool InitEdit()
		{  
            bool bRc = false;
			try
			{
				if( m_DbRow.SelectDb() ) 
				{
					bRc = OnAfterInitEdit();
					UpdateControls();
					EnableControls();
				}
				else
				{
                    CTrace.TraceError(global::Allador.Windows.Forms.Db.Properties.Resources.IDS_EMPTY_RESULTSET);
				}
			}
            catch (Exception e)
			{
				CTrace.TraceException(e);
				bRc = false;
			}

			return bRc;
		}
		#endregion

		#region Controls
		/// <summary>
		/// KeyAttributes is a comma-separated list with its spaces removed: "ID, Sub" becomes
		/// ["ID", "Sub"]. Each control whose attribute matches gets that key value from the row.
		/// </summary>
		private void UpdateKeyBindings()
		{
			string[] sKeyStrings = DbKey.KeyAttributes.Replace(" ", "").Split(',');
			foreach( string sKeyAttribute in sKeyStrings )
			{
				for( int i = 0; i < m_ControlArray.Count; i++ )
				{
					IDbControl oDbControl = (IDbControl) m_ControlArray[i];
					if( oDbControl.DbValue.AttributeName == sKeyAttribute )
					{
						oDbControl.DbValue = m_DbRow.DbKey.GetDbValue(sKeyAttribute);
					}
				}
			}
		}

		/// <summary>
		/// The element must be registered before AddControl binds a control to it, because
		/// AddControl looks the value up in the row.
		/// </summary>
		protected CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable)
		{
			return (m_DbRow.AddDataElement(sAttributeName, type, bNullable));
		}


		protected CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable, object value)
		{
			return m_DbRow.AddDataElement(sAttributeName, type, bNullable, value);
		}

		protected CDbValueBase AddKeyElement(string sAttributeName, Type type)
		{
			return (m_DbRow.AddKeyElement(sAttributeName, type));
		}

		protected void SetDataElementValue(string sAttributeName, object value)
		{
			m_DbRow.SetDbValue(sAttributeName, value);
		}

		protected bool AddControl(Control control, string sAttributeName)
		{
			return AddControl(control, sAttributeName, -1);
		}

		/// <summary>
		/// Returns false and adds nothing when the control is not an IDbControl or the attribute is
		/// not registered. nFieldLength -1 keeps the existing length. Any other length applies only
		/// when the value is exactly a CDbValueString, not a subclass.
		/// </summary>
		protected bool AddControl(Control control, string sAttributeName, int nFieldLength)
		{
			bool bRc = false;

			IDbControl oControl = control as IDbControl;
			if( oControl != null )
			{
				CDbValueBase value = m_DbRow.GetDbValue(sAttributeName);
				if( value != null )
				{
					if ( nFieldLength != -1 && value.GetType() == typeof(CDbValueString) )
					{
						((CDbValueString)value).MaxLength = nFieldLength;
					}

					oControl.DbValue = value;
					m_ControlArray.Add(control);

					bRc = true;
				}
			}

			return bRc;
		}

		/// <summary>
		/// Binds the given value directly, without looking it up in the row.
		/// </summary>
		protected bool AddControl(Control control, CDbValueBase dbValue)
		{
			bool bRc = false;

			IDbControl oControl = control as IDbControl;
			if( oControl != null )
			{
				oControl.DbValue = dbValue;
				m_ControlArray.Add(control);

				bRc = true;
			}

			return bRc;
		}

		/// <summary>
		/// Returns the first bound control with that attribute name, or null if none matches.
		/// </summary>
		public Control GetControl(string sAttributeName)
		{
			foreach( Control control in m_ControlArray )
			{
				if( control is IDbControl )
				{
					IDbControl oControl = (IDbControl) control;
					if( oControl.DbValue != null && oControl.DbValue.AttributeName == sAttributeName )
					{
						return control;
					}
				}
			}
			return (null);
		}

		/// <summary>
		/// Skips the user column when sUserAttribute is empty. UpdateDb refuses to write while
		/// m_DbRow.IsLocked() reports true.
		/// </summary>
		protected void EnableOptimisticLocking(string sUserAttribute, string sDateAttribute)
		{
			if( sUserAttribute != string.Empty ) { AddDataElement(sUserAttribute, typeof(String), true); }
			CDbValueDateTime value = (CDbValueDateTime) AddDataElement(sDateAttribute, typeof(DateTime), true);
			value.DateTimeFormat = CDbValueDateTime.DtFormat.dtSecond;
			m_DbRow.EnableOptimisticLocking(sUserAttribute, sDateAttribute);
		}

		protected virtual void ResetErrorState()
		{
			foreach( IDbControl control in m_ControlArray )
			{
				control.ErrorState = false;
			}
		}

		protected virtual void UpdateControls()
		{
			for( int i = 0; i < m_ControlArray.Count; i++ )
			{
				((IDbControl) m_ControlArray[i]).UpdateControl();
			}
		}

		/// <summary>
		/// Uses &amp;= rather than &amp;&amp;, so every control's ValidateControl runs even after
		/// one fails.
		/// </summary>
		protected virtual bool ValidateControls()
		{
			bool bRc = true;
			for( int i = 0; i < m_ControlArray.Count; i++ )
			{
				IDbControl control = (IDbControl) m_ControlArray[i];
				bRc &= control.ValidateControl();
			}
			return bRc;
		}

		/// <summary>
		/// Copies each control's value into the row; as in ValidateControls, every control runs
		/// even after a failure.
		/// </summary>
		protected virtual bool UpdateData()
		{
			bool bRc = true;
			for( int i = 0; i < m_ControlArray.Count; i++ )
			{
				IDbControl control = (IDbControl) m_ControlArray[i];
				bRc &= control.UpdateData();
			}
			return bRc;
		}

		/// <summary>
		/// True if any control reports a change; every control is asked.
		/// </summary>
		protected virtual bool IsModified()
		{
			bool bRc = false;
			for( int i = 0; i < m_ControlArray.Count; i++ )
			{
				IDbControl control = (IDbControl) m_ControlArray[i];
				bRc |= control.IsModified();
			}

			return bRc;
		}

		/// <summary>
		/// Controls marked NoUserInput are left alone. Text and date controls become read-only
		/// instead of disabled.
		/// </summary>
		protected virtual void EnableControls()
		{
			foreach( Control control in m_ControlArray )
			{
				if( control is IDbControl && !((IDbControl)control).NoUserInput )
				{
					if( control is CDbTextBox )
					{
						((CDbTextBox) control).ReadOnly = !HasWritePermission;
					}
					else if( control is CDbDateControl )
					{
						((CDbDateControl) control).ReadOnly = !HasWritePermission;
					}
					else
					{
						control.Enabled = HasWritePermission;
					}
				}
			}

			// The three save buttons depend on write rights.
			buttonOk.Enabled = HasWritePermission && Operation != DbOperation.ePrototyping;
			buttonSaveAndEdit.Enabled = HasWritePermission && Operation != DbOperation.ePrototyping;
			buttonSaveAndNew.Enabled = HasWritePermission && Operation != DbOperation.ePrototyping;
		}
		#endregion

		#region Message handlers
		private void buttonSaveAndNew_Click(object sender, System.EventArgs e)
		{
			OnSaveAndNew();
		}

		private void buttonSaveAndEdit_Click(object sender, System.EventArgs e)
		{
			OnSaveAndEdit();
		}

		protected virtual void buttonOk_Click(object sender, System.EventArgs e)
		{
			OnOk();
		}
		#endregion

		#region onClick handlers

		/// <summary>
		/// The dialog reloads as a new record only after the save succeeds; an exception is traced
		/// and returns false without reloading.
		/// </summary>
		protected virtual bool OnSaveAndNew()
		{
			bool bRc = false;

            try
			{
				if( SaveDb() )
				{
                    m_bDidSave = true;
					OnReloadDialog(DbOperation.eNew);
					bRc = true;
				}
			}
            catch (Exception ex)
			{
                CTrace.TraceException(ex.StackTrace, ex.Message, string.Empty);
			}

			return bRc;
		}

		/// <summary>
		/// Same as OnSaveAndNew, but it reloads the saved key for further editing.
		/// </summary>
		protected virtual bool OnSaveAndEdit()
		{
			bool bRc = false;

			try
			{
				if( SaveDb() )
				{
					m_bDidSave = true;
					OnReloadDialog(DbOperation.eEdit);
					bRc = true;
				}
			}
			catch (Exception ex)
			{
                CTrace.TraceException(ex.StackTrace, ex.Message, string.Empty);
			}

			return bRc;
		}

		/// <summary>
		/// Setting DialogResult closes the modal form only after a successful save; a failure
		/// leaves the form open.
		/// </summary>
		protected virtual void OnOk()
		{
            try
			{
				if( SaveDb() )
				{
					DialogResult = DialogResult.OK;
				}
			}
			catch ( Exception ex)
			{
                CTrace.TraceException(ex.StackTrace, ex.Message, string.Empty);
			}
		}

		/// <summary>
		/// Returning false keeps the form open, because CDbDialog_FormClosing sets e.Cancel from
		/// it.
		/// </summary>
		protected virtual bool OnCancel()
		{
            return (true);
		}
		#endregion

		#region Save/Update/Insert
		/// <summary>
		/// Without write permission it returns true without writing, so OK still closes the dialog.
		/// </summary>
		protected virtual bool SaveDb()
		{
			bool bRc = false;
			if (HasWritePermission)
			{
				switch( m_eDbOperation )
				{
					case DbOperation.eNew:
					{
						bRc = InsertDb();
						break;
					}
					case DbOperation.eEdit:
					{
						bRc = UpdateDb();
						break;
					}
					default:
					{
						throw new ArgumentOutOfRangeException(
							"Operation must be eEdit or eNew.");
					}
				}
			}
			else
			{
				bRc = true;
			}
			return bRc;
		}

		/// <summary>
		/// The steps short-circuit: validation, copying the data and obtaining a new key must each
		/// succeed before a connection opens. The transaction commits only if OnBeforeInsertDb, the
		/// row insert and OnAfterInsertDb all return true.
		/// </summary>
		protected virtual bool InsertDb()
		{  
            bool bRc = false;
			if( ValidateControls() && UpdateData() && QueryNewKey() )
			{
				using DbConnection oDbConnection = m_DbObjectFactory.CreateConnection();
				oDbConnection.Open();
				using DbTransaction oDbTransaction = oDbConnection.BeginTransaction();
				{
					if( OnBeforeInsertDb(oDbTransaction) && m_DbRow.InsertDb(oDbTransaction) )
					{
						bRc = OnAfterInsertDb(oDbTransaction);
					}

					if( bRc )
					{
						oDbTransaction.Commit();
					}
					else
					{
						oDbTransaction.Rollback();
					}
				}
				// An exception before Close skips Rollback and Close; the using declarations then
				// roll back and close, and the caller traces the exception.
				oDbConnection.Close();
			}
			return bRc;
		}

		protected virtual bool QueryNewKey()
		{
			return (m_DbRow.QueryNewKey());
		}

		/// <summary>
		/// Runs inside the insert transaction; returning false rolls the insert back.
		/// </summary>
		protected virtual bool OnBeforeInsertDb(DbTransaction dbTransaction)
		{
			return (true);
		}

		protected virtual bool OnAfterInsertDb(DbTransaction dbTransaction)
		{
			return (true);
		}

		/// <summary>
		/// An unmodified record returns true without touching the database. A locked row is traced
		/// and returns false.
		/// </summary>
		protected virtual bool UpdateDb()
		{  
            bool bRc = false;
			if( IsModified() )
			{
                if (ValidateControls())
                {
                    if (!m_DbRow.IsLocked())
                    {
                        if (UpdateData())
                        {
                            using DbConnection oDbConnection = m_DbObjectFactory.CreateConnection();
                            oDbConnection.Open();
                            using DbTransaction oDbTransaction = oDbConnection.BeginTransaction();
                            {
                                if (OnBeforeUpdateDb(oDbTransaction) && m_DbRow.UpdateDb(oDbTransaction))
                                {
                                    bRc = OnAfterUpdateDb(oDbTransaction);
                                }

                                if (bRc)
                                {
                                    oDbTransaction.Commit();
                                }
                                else
                                {
                                    oDbTransaction.Rollback();
                                }
                            }
                            oDbConnection.Close();
                        }
                    }
                    else
                    {
                        CTrace.TraceError(global::Allador.Windows.Forms.Db.Properties.Resources.IDS_OPTIMISTIC_LOCKING_IS_LOCKED);
                    }
                }
			}
			else
			{
				bRc = true;
			}
			return bRc;
		}

		/// <summary>
		/// Runs inside the update transaction; returning false rolls the update back.
		/// </summary>
		protected virtual bool OnBeforeUpdateDb(DbTransaction dbTransaction)
		{
			return (true);
		}

		protected virtual bool OnAfterUpdateDb(DbTransaction dbTransaction)
		{
			return (true);
		}
		#endregion

		#region virtual functions
		/// <summary>
		/// Will be called after an new db row is initialized (after row is inserted and after SetDbValue methods!).
		/// Use this to changing db value on forms and wants to display results to the user.
		/// </summary>
		protected virtual bool OnAfterInitNew()
		{
			return (true);
		}

		/// <summary>
		/// Same as OnAfterInitNew but for edit forms.
		/// </summary>
		protected virtual bool OnAfterInitEdit()
		{
			return (true);
		}
		#endregion

		#region Fading dialog
		/// <summary>
		/// Only closes with a Cancel result go through OnCancel; buttonCancel and Escape both
		/// produce one.
		/// </summary>
		private void CDbDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if( this.DialogResult == DialogResult.Cancel )
			{
				e.Cancel = !OnCancel();
				if( !e.Cancel && m_bDidSave )
				{
					DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// The timer fires every 15 ms and OnFadeTimer adds 0.06 per tick. Starting at 0, the form
		/// reaches 1.0 after about 17 ticks.
		/// </summary>
		private void InitFadeIn()
		{
			if( CDbDialog.FadeIn )
			{
				this.Opacity = 0;
				m_FadeTimer = new System.Windows.Forms.Timer();
				m_FadeTimer.Interval = 15;
				m_FadeTimer.Tick += new System.EventHandler(OnFadeTimer);
				m_FadeTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Clamps the last step, because 17 × 0.06 = 1.02, and then stops the timer.
		/// </summary>
		private void OnFadeTimer(object sender, System.EventArgs e)
		{
			if( Opacity < 1.0 )
			{
				Opacity += 0.06;
				if( Opacity >= 1.0 )
				{
					Opacity = 1.0;
					m_FadeTimer.Enabled = false;
				}
			}
		}
		#endregion

		#region Components

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected System.Windows.Forms.Panel panelOkCancel;
		protected System.Windows.Forms.Button buttonCancel;
		protected System.Windows.Forms.Button buttonOk;
		protected System.Windows.Forms.Label labelOkCancelSeparator;
		protected System.Windows.Forms.Button buttonSaveAndEdit;
		protected System.Windows.Forms.Button buttonSaveAndNew;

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
		#endregion
		#region ---Code generated by Windows Form Designer---

		/// <summary>
		/// buttonCancel has no Click handler; its DialogResult of Cancel closes the form through
		/// CDbDialog_FormClosing.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDbDialog));
			this.panelOkCancel = new System.Windows.Forms.Panel();
			this.buttonSaveAndNew = new System.Windows.Forms.Button();
			this.buttonSaveAndEdit = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.labelOkCancelSeparator = new System.Windows.Forms.Label();
			this.panelOkCancel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOkCancel
			// 
			resources.ApplyResources(this.panelOkCancel, "panelOkCancel");
			this.panelOkCancel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panelOkCancel.Controls.Add(this.buttonSaveAndNew);
			this.panelOkCancel.Controls.Add(this.buttonSaveAndEdit);
			this.panelOkCancel.Controls.Add(this.buttonCancel);
			this.panelOkCancel.Controls.Add(this.buttonOk);
			this.panelOkCancel.Name = "panelOkCancel";
			// 
			// buttonSaveAndNew
			// 
			resources.ApplyResources(this.buttonSaveAndNew, "buttonSaveAndNew");
			this.buttonSaveAndNew.Name = "buttonSaveAndNew";
			this.buttonSaveAndNew.UseVisualStyleBackColor = true;
			this.buttonSaveAndNew.Click += new System.EventHandler(this.buttonSaveAndNew_Click);
			// 
			// buttonSaveAndEdit
			// 
			resources.ApplyResources(this.buttonSaveAndEdit, "buttonSaveAndEdit");
			this.buttonSaveAndEdit.Name = "buttonSaveAndEdit";
			this.buttonSaveAndEdit.UseVisualStyleBackColor = true;
			this.buttonSaveAndEdit.Click += new System.EventHandler(this.buttonSaveAndEdit_Click);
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
			// labelOkCancelSeparator
			// 
			resources.ApplyResources(this.labelOkCancelSeparator, "labelOkCancelSeparator");
			this.labelOkCancelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelOkCancelSeparator.Name = "labelOkCancelSeparator";
			// 
			// CDbDialog
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelOkCancelSeparator);
			this.Controls.Add(this.panelOkCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDbDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.CDbDialog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CDbDialog_FormClosing);
			this.panelOkCancel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
