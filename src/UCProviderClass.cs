using System.Collections.Generic;
using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Page 1 of CDbDatasourcePicker: the provider classes to choose from.
	/// </summary>
	public class UCProviderClass : UserControl
	{
		public CDbDatasourcePicker ParentDialog { get; set; }
		public CDbObjectFactory.DataProviderClass DataProviderClass { get; set; }
		public List<CDbObjectFactory.DataProviderClass> AppSupportedProviderClasses { get; set; }
		public CDbObjectFactory.DataProviderClass GetSelectedDataProviderClass() { return DataProviderClass; }
	}
}
