using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Page 1 of CDbDatasourcePicker: lists the provider classes to choose from. A selection change
	/// lets the picker update its buttons, a double click moves on to the chosen class's page.
	/// </summary>
	public class UCProviderClass : UserControl
	{
		// the names shown, indexed by CDbObjectFactory.DataProviderClass
		static readonly string[] s_ClassNames = { string.Empty, "SQL Server (OLE DB)", "SQL Server", "Oracle", "MySQL", "DB2" };

		CDbObjectFactory.DataProviderClass m_eDataProviderClass = CDbObjectFactory.DataProviderClass.Unknown;
		List<CDbObjectFactory.DataProviderClass> m_AppSupportedProviderClasses = new List<CDbObjectFactory.DataProviderClass>();
		// the class of each list entry, in list order
		List<CDbObjectFactory.DataProviderClass> m_ListedClasses = new List<CDbObjectFactory.DataProviderClass>();
		bool m_bFilling = false;

		private ListBox listBoxProviderClass;

		public CDbDatasourcePicker ParentDialog { get; set; }

		/// <summary>
		/// The class selected when the list is filled.
		/// </summary>
		public CDbObjectFactory.DataProviderClass DataProviderClass
		{
			get { return m_eDataProviderClass; }
			set
			{
				m_eDataProviderClass = value;
				FillList();
			}
		}

		/// <summary>
		/// The classes listed; empty lists every class.
		/// </summary>
		public List<CDbObjectFactory.DataProviderClass> AppSupportedProviderClasses
		{
			get { return m_AppSupportedProviderClasses; }
			set
			{
				m_AppSupportedProviderClasses = value;
				FillList();
			}
		}

		public UCProviderClass()
		{
			InitializeComponent();
			FillList();
		}

		/// <summary>
		/// Unknown when nothing is selected.
		/// </summary>
		public CDbObjectFactory.DataProviderClass GetSelectedDataProviderClass()
		{
			int nIndex = listBoxProviderClass.SelectedIndex;
			return nIndex < 0 ? CDbObjectFactory.DataProviderClass.Unknown : m_ListedClasses[nIndex];
		}

		/// <summary>
		/// Lists the supported classes in their enum order and selects DataProviderClass if listed,
		/// without telling the picker.
		/// </summary>
		private void FillList()
		{
			m_bFilling = true;
			listBoxProviderClass.Items.Clear();
			m_ListedClasses.Clear();
			for (int nClass = 1; nClass < s_ClassNames.Length; nClass++)
			{
				CDbObjectFactory.DataProviderClass eClass = (CDbObjectFactory.DataProviderClass)nClass;
				if (m_AppSupportedProviderClasses.Count == 0 || m_AppSupportedProviderClasses.Contains(eClass))
				{
					m_ListedClasses.Add(eClass);
					listBoxProviderClass.Items.Add(s_ClassNames[nClass]);
				}
			}
			listBoxProviderClass.SelectedIndex = m_ListedClasses.IndexOf(m_eDataProviderClass);
			m_bFilling = false;
		}

		private void listBoxProviderClass_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_bFilling)
			{
				ParentDialog.EnableButtons();
			}
		}

		private void listBoxProviderClass_DoubleClick(object sender, EventArgs e)
		{
			ParentDialog.DoNext();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			ConnectionPage.AddHeading(this, "Data provider", "Choose the kind of database to connect to, then press Next.");
			ConnectionPage.Place(this, new Label(), "label2", 24, 76, 300, "&Provider:", 2);
			this.listBoxProviderClass = ConnectionPage.Place(this, new ListBox(), "listBoxProviderClass", 24, 100, 452, null, 3);
			this.listBoxProviderClass.Height = 200;
			this.listBoxProviderClass.SelectedIndexChanged += new EventHandler(this.listBoxProviderClass_SelectedIndexChanged);
			this.listBoxProviderClass.DoubleClick += new EventHandler(this.listBoxProviderClass_DoubleClick);
			this.ResumeLayout(false);
		}
	}
}
