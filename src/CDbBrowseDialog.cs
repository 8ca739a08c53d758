/*
 * A dialog built on CDbDialog that, in edit mode, steps through the rows of a CDbListView with
 * first, previous, next and last buttons and edits each row's record in turn. Assigning DbListView
 * records the list's sorting and multi-select settings and switches both off, because navigation
 * works by item index and SelectedIndices[0]. Closing the form puts those settings back. Every
 * move and every save action first calls SaveDb and goes on only when it returns true. After a
 * successful save, the list row is refreshed or appended, the next record is loaded, and the
 * button states and position label are recomputed.
 */
using System.Runtime.InteropServices;
using Allador.Diagnostics;
using Allador.Data.Common;
using Allador.Windows.Controls.Db;

namespace Allador.Windows.Forms.Db
{
	public class CDbBrowseDialog : CDbDialog
	{
        #region member variable
        /// <summary>
        /// When true, SetRedraw sends WM_SETREDRAW to suspend and resume painting; when false,
        /// SetRedraw does nothing.
        /// </summary>
        private bool m_bFlickerFree;
        /// <summary>
        /// Win32 message id of WM_SETREDRAW: a wParam of false stops the window from painting and
        /// true lets it paint again.
        /// </summary>
        private const int WM_SETREDRAW = 11;
        private CDbListView m_DbListView;
        /// <summary>
        /// Sorting and multi-select settings the list had when it was assigned;
        /// RestoreDbListSettings writes them back when the form closes.
        /// </summary>
        private bool m_bEnableSorting;
        private bool m_bMultiSelect;
       #endregion

        #region dllimport
        /// <summary>
        /// The bool wParam is marshalled as a Win32 BOOL, so false and true arrive as 0 and 1.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(System.IntPtr hWnd, int wMsg, bool wParam, int lParam);
        #endregion

        #region properties
        public CDbListView DbListView 
		{
			get 
			{ 
				return m_DbListView; 
			}
			// The setter dereferences value at once, so a non-null list is required. Sorting and
			// multi-select stay off while the dialog is open so that item indices and the single
			// selection stay stable between moves.
			set 
			{ 
                m_DbListView = value; 

                m_bEnableSorting = m_DbListView.EnableSorting;
                m_bMultiSelect = m_DbListView.MultiSelect;

                m_DbListView.EnableSorting = false;
                m_DbListView.MultiSelect = false;

                // Operation must be set before the list is assigned. In edit mode, when exactly
                // one item is selected, that item's Tag supplies the CDbKey of the record to edit;
                // otherwise DbKey keeps its previous value.
                if (this.Operation == CDbDialog.DbOperation.eEdit)
                {
	                if(m_DbListView.SelectedIndices.Count == 1)
	                {
		                int nIndex = m_DbListView.SelectedIndices[0];
                        this.DbKey = (CDbKey)m_DbListView.Items[nIndex].Tag;
                    }
                }
            }
		}
		public bool FlickerFree 
		{
			get 
			{ 
				return m_bFlickerFree; 
			}
			set 
			{ 
                m_bFlickerFree = value; 
            }
		}
		#endregion
		#region ctor
		public CDbBrowseDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion
        #region inherited methods
        /// <summary>
        /// Skipped at design time; at run time the buttons and the position label are set from the
        /// list's selection before the form is first shown.
        /// </summary>
        private void CDbBrowseDialog_Load(object sender, System.EventArgs e)
        {
            if(!this.DesignMode)
            {
                EnableBrowseButtons();
                DisplayPosition();
            }
        }
        /// <summary>
        /// After the settings are restored, the first selected item is scrolled into view so the
        /// list shows the row the dialog ended on.
        /// </summary>
        private void RestoreDbListSettings() 
        {
	        if(this.DbListView != null)
	        {
                m_DbListView.EnableSorting = m_bEnableSorting;
                m_DbListView.MultiSelect = m_bMultiSelect;

                if(m_DbListView.SelectedIndices.Count > 0)
                {
	                m_DbListView.EnsureVisible(m_DbListView.SelectedIndices[0]);
                }
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// All four navigation handlers use the same order: suspend redraw, save, refresh the
        /// current row, move the selection, load the new record, then update the buttons, the label
        /// and the hook. A failed save leaves everything on the current row. Exceptions are traced
        /// and not rethrown, and the finally block always resumes redraw.
        /// </summary>
        protected virtual void buttonFirst_Click(object sender, System.EventArgs e)
        {
            try
            {
                SetRedraw(false);

                if (this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
                {
                    if (SaveDb() == true)
                    {
                        // The current row is refreshed before the selection moves, because
                        // UpdateRow locates the row by its index.
                        UpdateRow(m_DbListView.SelectedIndices[0]);
                        m_DbListView.SelectItem(0, true);
                        // EditItem takes its key from the selected item, not from this argument,
                        // so SelectItem must run first.
                        EditItem(0);
                        EnableBrowseButtons();
                        DisplayPosition();
                        OnFirstButtonClicked();
                    }
                }
            }
            catch (System.Exception e1)
            {
                CTrace.TraceException(e1.StackTrace, e1.Message, string.Empty);
            }
            finally
            {
                SetRedraw(true);
            }
        }
        protected virtual void buttonPrev_Click(object sender, System.EventArgs e)
        {
            try
            {
                SetRedraw(false);

                if (this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
                {
                    if (SaveDb() == true)
                    {
                        int nIndex = m_DbListView.SelectedIndices[0];
                        UpdateRow(nIndex);

                        // At the first row the save and the row refresh still happen but the
                        // selection stays where it is; EnableBrowseButtons disables Prev there.
                        if (nIndex > 0)
                        {
                            nIndex--;
                            m_DbListView.SelectItem(nIndex, true);
                            EditItem(nIndex);
                            EnableBrowseButtons();
                            DisplayPosition();
                            OnPreviousButtonClicked();
                        }
                    }
                }
            }
            catch (System.Exception e1)
            {
                CTrace.TraceException(e1.StackTrace, e1.Message, string.Empty);
            }
            finally
            {
                SetRedraw(true);
            }
        }
        protected virtual void buttonNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                SetRedraw(false);

                if (this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
                {
                    if (SaveDb() == true)
                    {
                        int nIndex = m_DbListView.SelectedIndices[0];
                        UpdateRow(nIndex);

                        // Example: with 5 items and index 4 selected, 4 < 4 fails, so nothing
                        // moves after the save.
                        if (nIndex < m_DbListView.Items.Count - 1)
                        {
                            nIndex++;
                            m_DbListView.SelectItem(nIndex, true);
                            EditItem(nIndex);
                            EnableBrowseButtons();
                            DisplayPosition();
                            OnNextButtonClicked();
                        }
                    }
                }
            }
            catch (System.Exception e1)
            {
                CTrace.TraceException(e1.StackTrace, e1.Message, string.Empty);
            }
            finally
            {
                SetRedraw(true);
            }
        }
        protected virtual void buttonLast_Click(object sender, System.EventArgs e)
        {
            try
            {
                SetRedraw(false);

                if (this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
                {
                    if (SaveDb() == true)
                    {
                        UpdateRow(m_DbListView.SelectedIndices[0]);
                        // Items.Count - 1 is the last index. With no selection, SelectedIndices[0]
                        // above throws, and the catch block traces the exception.
                        m_DbListView.SelectItem(m_DbListView.Items.Count - 1, true);
                        EditItem(m_DbListView.Items.Count - 1);
                        EnableBrowseButtons();
                        DisplayPosition();
                        OnLastButtonClicked();
                    }
                }
            }
            catch (System.Exception e1)
            {
                CTrace.TraceException(e1.StackTrace, e1.Message, string.Empty);
            }
            finally
            {
                SetRedraw(true);
            }
        }
        /// <summary>
        /// Called after a successful save in edit mode to refresh the list item at nIndex;
        /// AppendRow handles new records and identifies them by DbKey instead of an index.
        /// </summary>
        protected virtual void UpdateRow(int nIndex)
        {
            m_DbListView.UpdateRow(m_DbObjectFactory, m_DbRow.TableName, nIndex);
        }
        protected virtual void AppendRow()
        {
            m_DbListView.AppendRow(m_DbObjectFactory, m_DbRow.TableName, this.DbKey);
        }
        /// <summary>
        /// nIndex is never read; the record comes from the single selected item, so callers select
        /// the target first. Returns false when the selection is not exactly one item, otherwise
        /// the result of InitEdit, and error marks are cleared after loading.
        /// </summary>
        protected virtual bool EditItem(int nIndex)
        {
            bool bResult = false;

	        if(m_DbListView.SelectedIndices.Count == 1)
	        {
		        int nSelectedIndex = m_DbListView.SelectedIndices[0];
                this.DbKey = (CDbKey)m_DbListView.Items[nSelectedIndex].Tag;
                bResult = base.InitEdit();
                ResetErrorState();
            }
            return bResult;
        }
        /// <summary>
        /// Example: with 5 items, row 0 enables only Next and Last, and row 4 enables only First
        /// and Prev. A single item disables all four buttons, as does any operation other than edit
        /// or a missing list.
        /// </summary>
        protected virtual void EnableBrowseButtons()
        {
	        if(this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
	        {
		        int nCurrRow = m_DbListView.SelectedIndices[0];
		        int nTotalRows = m_DbListView.Items.Count;
                this.buttonFirst.Enabled = (nCurrRow > 0 && nTotalRows > 0);
                this.buttonPrev.Enabled = (nCurrRow > 0 && nTotalRows > 0);
                this.buttonNext.Enabled = (nCurrRow < nTotalRows - 1 && nTotalRows > 0);
                this.buttonLast.Enabled = (nCurrRow < nTotalRows - 1 && nTotalRows > 0);
            }
            else
	        {
                this.buttonFirst.Enabled = false;
                this.buttonPrev.Enabled = false;
                this.buttonNext.Enabled = false;
                this.buttonLast.Enabled = false;
            }
        }
        protected virtual void DisplayPosition()
        {
            if (this.Operation == CDbDialog.DbOperation.eEdit && m_DbListView != null)
            {
                int nCurrRow = m_DbListView.SelectedIndices[0];
                // Shown one-based: index 2 of 5 items reads "3 / 5".
                this.labelPosition.Text = string.Format("{0} / {1}", nCurrRow + 1, m_DbListView.Items.Count);
            }
            else
            {
                this.labelPosition.Text = string.Empty;
            }
        }
        /// <summary>
        /// Saves, marks that a save happened, then refreshes the edited row or appends the new one
        /// before reloading the dialog for a new record. Returns false and changes nothing when
        /// SaveDb fails.
        /// </summary>
        protected override bool OnSaveAndNew()
        {
            bool bResult = false;

            if (SaveDb() == true)
            {
                m_bDidSave = true;

                if (m_DbListView != null)
                {
                    if (this.Operation == CDbDialog.DbOperation.eEdit)
                    {
                        UpdateRow(m_DbListView.SelectedIndices[0]);
                    }
                    else if (this.Operation == CDbDialog.DbOperation.eNew)
                    {
                        AppendRow();
                    }
                }

                OnReloadDialog(CDbDialog.DbOperation.eNew);

                // Recomputed after the reload, which has been given the new mode.
                EnableBrowseButtons();
                DisplayPosition();

                bResult = true;
            }

            return bResult;
        }
        /// <summary>
        /// Same steps as OnSaveAndNew, except that the dialog is reloaded in edit mode.
        /// </summary>
        protected override bool OnSaveAndEdit()
        {
            bool bResult = false;

            if (SaveDb() == true)
            {
                m_bDidSave = true;

                if (m_DbListView != null)
                {
                    if (this.Operation == CDbDialog.DbOperation.eEdit)
                    {
                        UpdateRow(m_DbListView.SelectedIndices[0]);
                    }
                    else if (this.Operation == CDbDialog.DbOperation.eNew)
                    {
                        AppendRow();
                    }
                }

                OnReloadDialog(CDbDialog.DbOperation.eEdit);

                EnableBrowseButtons();
                DisplayPosition();

                bResult = true;
            }

            return bResult;
        }
        /// <summary>
        /// Setting DialogResult to OK closes a modal form, and this happens only after a successful
        /// save and the list update; a failed save keeps the dialog open.
        /// </summary>
        protected override void OnOk()
        {
            if (SaveDb() == true)
            {
                if (m_DbListView != null)
                {
                    if (this.Operation == CDbDialog.DbOperation.eEdit)
                    {
                        UpdateRow(m_DbListView.SelectedIndices[0]);
                    }
                    else if (this.Operation == CDbDialog.DbOperation.eNew)
                    {
                        AppendRow();
                    }
                }

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        protected override bool OnCancel()
        {
            return base.OnCancel();
        }
        private void CDbBrowseDialog_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
	        if(m_DbListView != null)
	        {
		        RestoreDbListSettings();
	        }
        }
        #endregion
        #region abstracts
        /// <summary>
        /// Empty hooks for derived dialogs. They run only after the save succeeded and the new row
        /// has been loaded and displayed; for Prev and Next, only when the index actually moved.
        /// </summary>
        protected virtual void OnPreviousButtonClicked()
        {
            // to be overridden
        }
        protected virtual void OnNextButtonClicked()
        {
            // to be overridden
        }
        protected virtual void OnFirstButtonClicked()
        {
            // to be overridden
        }
        protected virtual void OnLastButtonClicked()
        {
            // to be overridden
        }
        #endregion
        #region scrolling
        /// <summary>
        /// Turning redraw back on does not repaint what changed while it was off, so Refresh
        /// repaints the form and its child controls.
        /// </summary>
        protected void SetRedraw(bool bRedraw)
        {
            if(this.FlickerFree)
	        {
                SendMessage(this.Handle, WM_SETREDRAW, bRedraw, 0);

                if (bRedraw == true)
                {
                    this.Refresh();
                }
            }
        }
        #endregion
        #region generated code
        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Protected so derived dialogs can reach them; EnableBrowseButtons sets their Enabled
        /// state.
        /// </summary>
        protected System.Windows.Forms.Button buttonFirst;
        protected System.Windows.Forms.Button buttonPrev;
        protected System.Windows.Forms.Button buttonNext;
        protected System.Windows.Forms.Button buttonLast;
        protected System.Windows.Forms.Label labelBrowseSeparator;
        protected System.Windows.Forms.Panel panelBrowseBar;
        protected System.Windows.Forms.Label labelPosition;

        /// <summary>
        /// Layout and text come from the form's resources. panelOkCancel and labelOkCancelSeparator
        /// belong to CDbDialog and are reordered here together with the browse bar so the bars
        /// stack in order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CDbBrowseDialog));
            this.buttonFirst = new System.Windows.Forms.Button();
            this.buttonPrev = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonLast = new System.Windows.Forms.Button();
            this.labelBrowseSeparator = new System.Windows.Forms.Label();
            this.panelBrowseBar = new System.Windows.Forms.Panel();
            this.labelPosition = new System.Windows.Forms.Label();
            this.panelOkCancel.SuspendLayout();
            this.panelBrowseBar.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.buttonFirst, "buttonFirst");
            this.buttonFirst.Name = "buttonFirst";
            this.buttonFirst.UseVisualStyleBackColor = true;
            this.buttonFirst.Click += new System.EventHandler(this.buttonFirst_Click);
            resources.ApplyResources(this.buttonPrev, "buttonPrev");
            this.buttonPrev.Name = "buttonPrev";
            this.buttonPrev.UseVisualStyleBackColor = true;
            this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            resources.ApplyResources(this.buttonLast, "buttonLast");
            this.buttonLast.Name = "buttonLast";
            this.buttonLast.UseVisualStyleBackColor = true;
            this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
            resources.ApplyResources(this.labelBrowseSeparator, "labelBrowseSeparator");
            this.labelBrowseSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBrowseSeparator.Name = "labelBrowseSeparator";
            resources.ApplyResources(this.panelBrowseBar, "panelBrowseBar");
            this.panelBrowseBar.BackColor = System.Drawing.SystemColors.Window;
            this.panelBrowseBar.Controls.Add(this.buttonLast);
            this.panelBrowseBar.Controls.Add(this.labelPosition);
            this.panelBrowseBar.Controls.Add(this.buttonFirst);
            this.panelBrowseBar.Controls.Add(this.buttonPrev);
            this.panelBrowseBar.Controls.Add(this.buttonNext);
            this.panelBrowseBar.Name = "panelBrowseBar";
            resources.ApplyResources(this.labelPosition, "labelPosition");
            this.labelPosition.Name = "labelPosition";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelBrowseSeparator);
            this.Controls.Add(this.panelBrowseBar);
            this.Name = "CDbBrowseDialog";
            this.Load += new System.EventHandler(this.CDbBrowseDialog_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CDbBrowseDialog_FormClosed);
            this.Controls.SetChildIndex(this.panelBrowseBar, 0);
            this.Controls.SetChildIndex(this.labelBrowseSeparator, 0);
            this.Controls.SetChildIndex(this.panelOkCancel, 0);
            this.Controls.SetChildIndex(this.labelOkCancelSeparator, 0);
            this.panelOkCancel.ResumeLayout(false);
            this.panelBrowseBar.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
