using System;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Windows.Forms.Db;

namespace Example
{
	/// <summary>
	/// Logs in through LoginDlg, then adds a contact (no argument) or edits the contact whose id
	/// is the first argument.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();

			LoginDlg login = new LoginDlg();
			login.UserConfigKeyName = @"Software\Allador\Example";
			if (login.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			CDbObjectFactory factory = new CDbObjectFactory();
			factory.Initialize(login.ProviderName, login.ConnectionString);

			ContactDialog dialog = new ContactDialog();
			dialog.DbObjectFactory = factory;
			dialog.TableName = "contact";
			if (args.Length > 0)
			{
				dialog.Operation = CDbDialog.DbOperation.eEdit;
				dialog.DbKey = new CDbKey("id", int.Parse(args[0]));
			}
			else
			{
				dialog.Operation = CDbDialog.DbOperation.eNew;
			}
			dialog.ShowDialog();
		}
	}
}
