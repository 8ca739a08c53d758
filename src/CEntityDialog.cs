/*
 * Runs a modal form that edits one entity. Before the form loads, a subclass registers each data
 * control against one of the entity's attributes with AddControl. On load, the form fills those
 * controls and decides whether the user may write. OK then validates the controls, copies their
 * values back into the entity, and closes the form with an OK result. Entity, DbObjectFactory,
 * Operation and optionally HasWritePermission must be set before the form is shown, because Load
 * reads them.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

using Allador.Data.Common;
using Allador.Data.Common.Entities;
using Allador.Windows.Controls.Db;
using Allador.Diagnostics;

namespace Allador.Windows.Forms.Db
{
	public class CEntityDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// The entity being edited. AddControl and the permission lookup in Load dereference it, so
		/// it must be set before either runs.
		/// </summary>
		private Allador.Data.Common.Entities.CEntityBase m_entity = null;

		protected Allador.Data.Common.CDbObjectFactory m_DbObjectFactory = null;
		protected CDbDialog.DbOperation m_eDbOperation = CDbDialog.DbOperation.eNew;
		/// <summary>
		/// Holds the controls registered through AddControl, and only those, so every element
		/// implements IDbControl. It stays null in design mode.
		/// </summary>
		protected ArrayList m_ControlArray = null;
		protected bool m_bHasWritePermission = false;
		protected bool m_bDidSave = false;
		/// <summary>
		/// Stays true until the HasWritePermission setter runs. While true, Load replaces
		/// m_bHasWritePermission with the result of the database permission lookup.
		/// </summary>
		private bool m_bAutoReadPermission = true;

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel panelOkCancel;
		protected System.Windows.Forms.Button buttonCancel;
		protected System.Windows.Forms.Button buttonOk;
		protected System.Windows.Forms.Panel panelBrowseBar;

		protected System.Windows.Forms.Label labelOkCancelSeparator;
		protected System.Windows.Forms.Label label1;

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public Allador.Data.Common.Entities.CEntityBase Entity
		{
			get
			{
				return m_entity;
			}
			set
			{
				m_entity = value;
			}
		}
		/// <summary>
		/// Holds the object factory that the dialog will use when querying the database.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public Allador.Data.Common.CDbObjectFactory DbObjectFactory
		{
			get
			{
				return m_DbObjectFactory;
			}
			set
			{
				m_DbObjectFactory = value;
			}
		}

		/// <summary>
		/// Defines the operation (eNew, eEdit) of the dialog.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public virtual CDbDialog.DbOperation Operation
		{
			get
			{
				return m_eDbOperation;
			}
			set
			{
				m_eDbOperation = value;
			}
		}

		/// <summary>
		/// If set false this disables all database operations and effectively makes all controls readonly.
		/// Setting it turns off the automatic permission lookup.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public bool HasWritePermission
		{
			get { return m_bHasWritePermission; }
			set
			{
				m_bHasWritePermission = value;
				m_bAutoReadPermission = false;
			}
		}
		#endregion

		public CEntityDialog()
		{
			InitializeComponent();
			// Outside design mode the list is created here, so AddControl can be called from a
			// subclass constructor once Entity is set.
			if (!DesignMode)
			{
				m_ControlArray = new ArrayList();
			}
		}

		private void CEntityDialog_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!DesignMode)
				{
					// The size the form has at load becomes its minimum, so it can be enlarged but
					// not shrunk below its layout.
					this.MinimumSize = this.Size;

					switch (m_eDbOperation)
					{
						case CDbDialog.DbOperation.eEdit:
							// InitEdit runs before the permission is known, so the EnableControls
							// call inside it uses the prior value. The EnableControls call after
							// the switch applies the final value.
							InitEdit();
							// Edit mode asks for UPDATE rights on the entity's table; new mode
							// asks for INSERT. This happens only while no explicit permission was
							// set.
							m_bHasWritePermission = m_bAutoReadPermission ? CDbPermissions.HasObjectPermission(m_entity.TableName, "UPDATE", m_DbObjectFactory) : m_bHasWritePermission;
							break;
						case CDbDialog.DbOperation.eNew:
							InitNew();
							m_bHasWritePermission = m_bAutoReadPermission ? CDbPermissions.HasObjectPermission(m_entity.TableName, "INSERT", m_DbObjectFactory) : m_bHasWritePermission;
							break;
						case CDbDialog.DbOperation.ePrototyping:
							// Prototyping always grants write access, without a lookup.
							m_bHasWritePermission = true;
							break;
						// eNone runs no Init and asks for no permission; EnableControls disables OK.
						case CDbDialog.DbOperation.eNone:
							break;
						default:
							// This is caught below, so any other operation leaves the dialog open
							// with the controls read-only unless write permission was set.
							throw new ArgumentOutOfRangeException("Operation must be eEdit or eNew.");
					}

					// Runs last so that read-only states and the OK button reflect the permission
					// decided above.
					EnableControls();
				}
			}
			catch (Exception exc)
			{
				// Exceptions are traced and not rethrown, so a failed load still shows the dialog,
				// its controls following the permission known so far.
				CTrace.TraceException(exc.StackTrace, exc.Message, "");
				EnableControls();
			}
		}

		protected bool AddControl(Control control, string sAttributeName)
		{
			return AddControl(control, sAttributeName, -1);
		}

		/// <summary>
		/// Binds a control to the entity's value for sAttributeName and returns whether it was
		/// registered. It returns false, and does nothing, if the control is not an IDbControl or
		/// the entity has no such attribute. The length cap applies only when nFieldLength is not
		/// -1 and the value's exact type is CDbValueString; a derived type is not capped. For
		/// example, AddControl(textBox, "Name", 40) sets MaxLength to 40 on a string value.
		/// </summary>
		protected bool AddControl(Control control, string sAttributeName, int nFieldLength)
		{
			bool bResult = false;

			Allador.Windows.Controls.Db.IDbControl dbControl = control as Allador.Windows.Controls.Db.IDbControl;

			if (dbControl != null)
			{
				Allador.Data.Common.CDbValueBase dbValue = m_entity.GetDbValue(sAttributeName);

				if (dbValue != null)
				{
					if (nFieldLength != -1 && dbValue.GetType() == typeof(Allador.Data.Common.CDbValueString))
					{
						((Allador.Data.Common.CDbValueString)dbValue).MaxLength = nFieldLength;
					}

					dbControl.DbValue = dbValue;

					m_ControlArray.Add(control);
					bResult = true;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Returns the first registered control whose value's attribute name matches exactly, or
		/// null if none matches.
		/// </summary>
		public System.Windows.Forms.Control GetControl(string sAttributeName)
		{
			foreach (System.Windows.Forms.Control ctrl in m_ControlArray)
			{
				if (ctrl is Allador.Windows.Controls.Db.IDbControl)
				{
					IDbControl dbControl = ctrl as Allador.Windows.Controls.Db.IDbControl;

					if (dbControl.DbValue != null && dbControl.DbValue.AttributeName == sAttributeName)
					{
						return ctrl;
					}
				}
			}

			return null;
		}

		protected void ResetErrorState()
		{
			foreach (object ctrl in m_ControlArray)
			{
				((Allador.Windows.Controls.Db.IDbControl)ctrl).ErrorState = false;
			}
		}

		/// <summary>
		/// Runs the subclass hook first and then loads the entity's values into the controls. Load
		/// ignores the returned value.
		/// </summary>
		protected virtual bool InitNew()
		{
			bool bResult = OnAfterInitNew();

			UpdateControls();

			return bResult;
		}

		/// <summary>
		/// Throws if no entity was set; Load catches the exception and only traces it.
		/// </summary>
		protected virtual bool InitEdit()
		{
			bool bResult = false;

			if (null != m_entity)
			{
				bResult = OnAfterInitEdit();
				UpdateControls();
				EnableControls();
			}
			else
			{
				throw new ArgumentException("The CEntityBase object is not initialized.");
			}

			if (!bResult)
			{
				// A false result from OnAfterInitEdit sets the result to Abort, which ends a
				// modally shown form.
				DialogResult = DialogResult.Abort;
			}

			return bResult;
		}

		protected virtual void UpdateControls()
		{
			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				((Allador.Windows.Controls.Db.IDbControl)m_ControlArray[i]).UpdateControl();
			}
		}

		protected virtual bool ValidateControls()
		{
			bool bResult = true;

			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				Allador.Windows.Controls.Db.IDbControl control = (Allador.Windows.Controls.Db.IDbControl)m_ControlArray[i];

				// The &= operator does not short-circuit, so every control is validated even after
				// an earlier one fails. For example, results true, false, true give false, but all
				// three run.
				bResult &= control.ValidateControl();
			}

			return bResult;
		}

		protected virtual bool UpdateData()
		{
			bool bResult = true;

			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				IDbControl control = (IDbControl)m_ControlArray[i];

				// Every control writes back even if an earlier one failed.
				bResult &= control.UpdateData();
			}

			// The entity is marked modified whether or not every write succeeded.
			Entity.Modified = true;

			return bResult;
		}

		protected virtual bool IsModified()
		{
			bool bResult = false;

			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				IDbControl control = (IDbControl)m_ControlArray[i];
				// The result is true if any control reports a change, and false for an empty list.
				bResult |= control.IsModified();
			}

			return bResult;
		}

		protected virtual void EnableControls()
		{
			foreach (Control control in m_ControlArray)
			{
				// Controls flagged NoUserInput keep their state. Text and date controls are made
				// read-only instead of disabled; all other controls are enabled or disabled.
				if (control is IDbControl && !((IDbControl)control).NoUserInput)
				{
					if (control is CDbTextBox)
					{
						((CDbTextBox)control).ReadOnly = !HasWritePermission;
					}

					else if (control is CDbDateControl)
					{
						((CDbDateControl)control).ReadOnly = !HasWritePermission;
					}

					else
					{
						control.Enabled = HasWritePermission;
					}
				}
			}

			// OK stays disabled without write permission and for eNone, regardless of permission.
			this.buttonOk.Enabled = HasWritePermission && (Operation != CDbDialog.DbOperation.eNone);
		}

		protected virtual bool OnOk()
		{
			bool bResult = false;

			try
			{
				// A new entity is always validated and written. An edit with no modified control
				// skips both steps and still returns true.
				if (Operation == CDbDialog.DbOperation.eNew || IsModified())
				{
					if (ValidateControls())
					{
						if (UpdateData())
						{
							bResult = true;
						}
					}
				}
				else
				{
					bResult = true;
				}
			}
			catch (Exception exc)
			{
				// An exception is traced and yields false, so buttonOk_Click leaves the form open.
				CTrace.TraceException(exc.StackTrace, exc.Message, "");
			}

			return bResult;
		}

		protected virtual bool OnAfterInitNew()
		{
			return true;
		}

		protected virtual bool OnAfterInitEdit()
		{
			return true;
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// The result is set only on success; the Cancel button's DialogResult is assigned in
			// InitializeComponent.
			if (OnOk())
			{
				this.DialogResult = DialogResult.OK;
			}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CEntityDialog));
			this.panelOkCancel = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.panelBrowseBar = new System.Windows.Forms.Panel();
			this.labelOkCancelSeparator = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panelOkCancel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelOkCancel
			// 
			this.panelOkCancel.BackColor = System.Drawing.Color.WhiteSmoke;
			this.panelOkCancel.Controls.Add(this.buttonCancel);
			this.panelOkCancel.Controls.Add(this.buttonOk);
			resources.ApplyResources(this.panelOkCancel, "panelOkCancel");
			this.panelOkCancel.Name = "panelOkCancel";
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
			// panelBrowseBar
			// 
			this.panelBrowseBar.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.panelBrowseBar, "panelBrowseBar");
			this.panelBrowseBar.Name = "panelBrowseBar";
			// 
			// labelOkCancelSeparator
			// 
			this.labelOkCancelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelOkCancelSeparator, "labelOkCancelSeparator");
			this.labelOkCancelSeparator.Name = "labelOkCancelSeparator";
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// CEntityDialog
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelOkCancelSeparator);
			this.Controls.Add(this.panelOkCancel);
			this.Controls.Add(this.panelBrowseBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CEntityDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.CEntityDialog_Load);
			this.panelOkCancel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
