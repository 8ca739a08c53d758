using System;
using System.Data.Common;
using System.Collections;
using System.Windows.Forms;
using System.Resources;

using Allador.Windows.Controls.Db;
using Allador.Diagnostics;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// User Control für Datenbankarbeit, z.B. Eingabe der zu erzeugenden Datei deren Zeitstempel überwacht wird
	/// </summary>
	public class UCDbDialog : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The factory has to be set before Load, because Load hands it to the row used for all
		/// selects and writes.
		/// </summary>
		protected CDbObjectFactory m_DbObjectFactory;
		protected CDbRow m_DbRow;
		protected CDbDialog.DbOperation m_eDbOperation;
		protected ArrayList m_ControlArray;

		// Construction
		//=============
		public UCDbDialog()
		{
			InitializeComponent();
			if (!DesignMode)
			{
				m_DbRow = new CDbRow();
				// New controls default to editing an existing record; set Operation to eNew for
				// inserts before saving.
				Operation = CDbDialog.DbOperation.eEdit;
				m_ControlArray = new ArrayList();
			}
		}

		// MFC Message Map
		//================
		protected void UCDbDialog_Load(object sender, EventArgs e)
		{
			if (!DesignMode)
			{
				m_DbRow.DbObjectFactory = DbObjectFactory;
				ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
			}
		}

		// Properties
		//===========
		public CDbObjectFactory DbObjectFactory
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

		public CDbKey DbKey
		{
			get
			{
				return m_DbRow.DbKey;
			}
			set
			{
				m_DbRow.DbKey = value;
				// The key values are pushed into bound controls at once, so controls bound with
				// AddControl before the key is set receive them; controls added later do not.
				UpdateKeyBindings();
			}
		}

		public string TableName
		{
			get
			{
				return m_DbRow.TableName;
			}
			set
			{
				m_DbRow.TableName = value;
			}
		}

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

		// Member functions
		//=================
		/// <summary>
		///  init neuer Datensatz:
		///  die Inputcontrols werden von Werten initialisiert
		/// </summary>
		/// <returns></returns>
		protected virtual bool InitNew()
		{
			// Controls im eingefügten Dialog updaten
			bool bResult = OnAfterInitNew();
			// The hook runs before the controls are filled, so values it sets on the row appear in
			// the fields.
			UpdateControls();
			return bResult;
		}

		/// <summary>
		///  init alter Datensatz:
		///  CDbRow.Selekt wird aufgerufen
		///  und die Inputcontrols werden von Werten initialisiert
		/// </summary>
		/// <returns></returns>
		protected virtual bool InitEdit()
		{
			bool bResult = false;
			// Controls are only refreshed and the hook only called when the select succeeds;
			// otherwise an empty result is traced and false returned.
			if (m_DbRow.SelectDb())
			{
				bResult = OnAfterInitEdit();
				UpdateControls();
			}
			else
			{
				CTrace.TraceError(Windows.Forms.Db.Properties.Resources.IDS_EMPTY_RESULTSET);
			}
			return bResult;
		}

		/// <summary>
		/// Kopieren der Werte aus den Key in die assoziierten Controls
		/// </summary>
		private void UpdateKeyBindings()
		{
			// Spaces are removed so a list like "A, B" matches attribute names exactly.
			string[] keyAttributes = m_DbRow.DbKey.KeyAttributes.Replace(" ", "").Split(',');
			foreach (string sAttributeName in keyAttributes)
			{
				for (int i = 0; i < m_ControlArray.Count; i++)
				{
					IDbControl dbControl = (IDbControl)m_ControlArray[i];
					if (dbControl.DbValue.AttributeName == sAttributeName)
					{
						dbControl.DbValue = m_DbRow.DbKey.GetDbValue(sAttributeName);
					}
				}
			}
		}

		/// <summary>
		/// Erzeugt ein Daten-Element
		/// </summary>
		/// <param name="sAttributeName">Column name</param>
		/// <param name="type">Column type</param>
		/// <param name="bNullable">Column is Nullable</param>
		/// <returns></returns>
		protected CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable)
		{
			return m_DbRow.AddDataElement(sAttributeName, type, bNullable);
		}

		protected CDbValueBase AddDataElement(string sAttributeName, Type type, bool bNullable, object value)
		{
			return m_DbRow.AddDataElement(sAttributeName, type, bNullable, value);
		}

		protected CDbValueBase AddKeyElement(string sAttributeName, Type type)
		{
			return m_DbRow.AddKeyElement(sAttributeName, type);
		}

		/// <summary>
		/// Setzt Value eines CDbValue über dessen Name
		/// </summary>
		/// <param name="sAttributeName">Name des Attributes, defined in AddElement</param>
		/// <param name="value">Setzt die Value zurück auf null bei null Pointer</param>
		protected void SetDataElementValue(string sAttributeName, object value)
		{
			m_DbRow.SetDbValue(sAttributeName, value);
		}

		/// <summary>
		/// Verbindet ein Control mit einem CDbRow-Attribut
		/// </summary>
		/// <param name="control">Control</param>
		/// <param name="sAttributeName">CDbValue-Name  (AddElement)</param>
		/// <returns>true bei Eintrag des Controls</returns>
		protected bool AddControl(Control control, string sAttributeName)
		{
			bool bResult = false;
			// Controls that are not IDbControl, or names never added with AddDataElement or
			// AddKeyElement, are rejected and return false.
			IDbControl dbControl = control as IDbControl;
			if (dbControl != null)
			{
				CDbValueBase dbValue = m_DbRow.GetDbValue(sAttributeName);
				if (dbValue != null)
				{
					dbControl.DbValue = dbValue;
					m_ControlArray.Add(control);
					bResult = true;
				}
			}
			return bResult;
		}

		/// <summary>
		/// Ein evtl. Validation-Error durch den Endanwender wurde vom ihm behoben
		/// </summary>
		protected void ResetErrorState()
		{
			foreach (Object o in m_ControlArray)
			{
				((IDbControl)o).ErrorState = false;
			}
		}

		/// <summary>
		/// Daten-Werte aus dem Datensatz in die Inputcontrols übertragen
		/// </summary>
		protected virtual void UpdateControls()
		{
			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				((IDbControl)m_ControlArray[i]).UpdateControl();
			}
		}

		/// <summary>
		/// Die Inputcontrols validieren, die Controls erkennen ungültige Inputs automatisch und ändern ihr Aussehen
		/// </summary>
		/// <returns></returns>
		protected virtual bool ValidateControls()
		{
			bool bResult = true;
			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				IDbControl dbControl = (IDbControl)m_ControlArray[i];
				// The non-short-circuit &= validates every control, so all invalid fields are
				// marked at once rather than just the first.
				bResult &= dbControl.ValidateControl();
			}
			return bResult;
		}

		/// <summary>
		/// Übergibt die Werte von den Inputcontrols an den Datensatz dieses DbDialogs
		/// </summary>
		/// <returns></returns>
		protected virtual bool UpdateData()
		{
			bool bResult = true;
			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				IDbControl dbControl = (IDbControl)m_ControlArray[i];
				// Every control writes its value even after one fails; the result is false if any
				// failed.
				bResult &= dbControl.UpdateData();
			}
			return bResult;
		}

		/// <summary>
		/// Frage ab, ob der Benutzer Daten in den Controls verändert hat
		/// </summary>
		/// <returns>true=modifiziert</returns>
		protected virtual bool IsModified()
		{
			bool bResult = false;
			for (int i = 0; i < m_ControlArray.Count; i++)
			{
				IDbControl dbControl = (IDbControl)m_ControlArray[i];
				// All controls are asked even after a modification is found.
				bResult |= dbControl.IsModified();
			}
			return bResult;
		}

		/// <summary>
		/// Speichert die Werte der Controls in der Datenbank
		/// tut so als seien wir im best and cheapest Datenbank-Tool
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Keine Operation gewählt</exception>
		/// <returns></returns>
		protected virtual bool SaveDb()
		{
			bool bResult = false;
			switch (m_eDbOperation)
			{
				case CDbDialog.DbOperation.eNew:
					bResult = InsertDb();
					break;

				case CDbDialog.DbOperation.eEdit:
					bResult = UpdateDb();
					break;

				default:
					// Any operation other than eNew or eEdit throws instead of silently saving
					// nothing.
					throw new ArgumentOutOfRangeException("Operation must be eEdit or eNew.");
			}
			return bResult;
		}

		/// <summary>
		/// Insert-Statement für Daten in Controls
		/// Diese Funktion erstellt eine zweite Connection im Falle starkem nesting unnötig
		/// </summary>
		/// <returns>true -> erfolgreich</returns>
		protected virtual bool InsertDb()
		{
			bool bResult = false;
			if (ValidateControls() &&
				UpdateData() &&
				m_DbRow.QueryNewKey())
			{
				// Connection für schreibenden Zugriff öffnen
				using DbConnection cnn = m_DbObjectFactory.CreateConnection();
				// The insert and the hook share one transaction on a connection opened here, so a
				// failing hook rolls back the inserted row.
				cnn.Open();
				using DbTransaction dbTransaction = cnn.BeginTransaction();

				// Datenbank updaten
				if (m_DbRow.InsertDb(dbTransaction))
				{
					bResult = OnAfterInsertDb(dbTransaction);
				}

				if (bResult)
				{
					dbTransaction.Commit();
				}
				else
				{
					dbTransaction.Rollback();
				}
				// An exception from the insert or the hook skips this; the using declarations then
				// roll back and close.
				cnn.Close();
			}
			return bResult;
		}

		/// <summary>
		/// Insert-Statement für Daten in Controls
		/// </summary>
		/// <param name="dbTransaction">Transaktion bereits geöffnet oder null</param>
		/// <returns>true -> erfolgreich</returns>
		protected virtual bool InsertDb(DbTransaction dbTransaction)
		{
			bool bResult = false;
			if (ValidateControls() &&
				UpdateData() &&
				m_DbRow.QueryNewKey() &&
				m_DbRow.InsertDb(dbTransaction))
			{
				// Runs inside the caller's transaction; commit, rollback and closing are the
				// caller's job.
				bResult = OnAfterInsertDb(dbTransaction);
			}
			return bResult;
		}

		/// <summary>
		/// InsertDb wurde erfolgreich aufgerufen
		/// </summary>
		/// <param name="dbTransaction"></param>
		/// <returns></returns>
		protected virtual bool OnAfterInsertDb(DbTransaction dbTransaction)
		{
			return true;
		}

		/// <summary>
		/// Update-Statement für Daten in Controls
		/// Diese Funktion erstellt eine zweite Connection im Falle starkem nesting unnötig
		/// </summary>
		/// <returns>true -> erfolgreich</returns>
		protected virtual bool UpdateDb()
		{
			bool bResult = false;

			// Lock-Test
			if (IsModified())
			{
				if (ValidateControls())
				{
					// The lock check runs before values leave the controls, so a locked record
					// keeps the row data unchanged.
					if (!m_DbRow.IsLocked())
					{
						if (UpdateData())
						{
							// Connection für schreibenden Zugriff öffnen
							using DbConnection cnn = m_DbObjectFactory.CreateConnection();
							// Update and hook share this transaction; a false result from either
							// rolls both back.
							cnn.Open();
							using DbTransaction dbTransaction = cnn.BeginTransaction();

							// Datenbank updaten
							if (m_DbRow.UpdateDb(dbTransaction))
							{
								bResult = OnAfterUpdateDb(dbTransaction);
							}

							if (bResult)
							{
								dbTransaction.Commit();
							}
							else
							{
								dbTransaction.Rollback();
							}
							cnn.Close();
						}
					}
					else
					{
						CTrace.TraceError(Windows.Forms.Db.Properties.Resources.IDS_OPTIMISTIC_LOCKING_IS_LOCKED);
					}
				}
			}
			else
			{
				// kein Modify, IsModifiy == false und gut ist
				bResult = true;
			}
			return bResult;
		}

		/// <summary>
		/// Update-Statement für Daten in Controls
		/// </summary>
		/// <param name="dbTransaction">Transaktion bereits geöffnet</param>
		/// <returns>true -> erfolgreich</returns>
		protected virtual bool UpdateDb(DbTransaction dbTransaction)
		{
			bool bResult = false;

			// Lock-Test
			if (IsModified())
			{
				if (ValidateControls())
				{
					// The lock check runs inside the caller's transaction so it sees that
					// transaction's own changes.
					if (!m_DbRow.IsLocked(dbTransaction))
					{
						if (UpdateData())
						{
							// Datenbank updaten
							if (m_DbRow.UpdateDb(dbTransaction))
							{
								bResult = OnAfterUpdateDb(dbTransaction);
							}
						}
					}
					else
					{
						CTrace.TraceError(Windows.Forms.Db.Properties.Resources.IDS_OPTIMISTIC_LOCKING_IS_LOCKED);
					}
				}
			}
			else
			{
				// kein Modify, IsModifiy == false und gut ist
				bResult = true;
			}
			return bResult;
		}

		/// <summary>
		/// UpdateDb wurde erfolgreich aufgerufen
		/// </summary>
		/// <param name="dbTransaction"></param>
		/// <returns></returns>
		protected virtual bool OnAfterUpdateDb(DbTransaction dbTransaction)
		{
			return true;
		}

		/// <summary>
		/// InitNew wurde aufgerufen
		/// </summary>
		/// <returns></returns>
		protected virtual bool OnAfterInitNew()
		{
			return true;
		}

		/// <summary>
		/// InitEdit wurde aufgerufen
		/// </summary>
		/// <returns></returns>
		protected virtual bool OnAfterInitEdit()
		{
			return true;
		}

		/// <summary>
		/// Erlaubt dem Anwender Änderungen in den Controlvalues bewußt aufzugeben
		/// </summary>
		/// <returns>true=Close the control</returns>
		protected virtual bool OnCancel()
		{
			return true;
		}

		/// <summary>
		/// Passiert wenn der Benutzer den Dialog schließt (X - Button)
		/// </summary>
		private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Returning false from OnCancel keeps the form open.
			e.Cancel = !OnCancel();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UCDbDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UCDbDialog";
			this.Size = new System.Drawing.Size(486, 307);
			this.Load += new System.EventHandler(this.UCDbDialog_Load);
			this.ResumeLayout(false);
		}
	}
}
