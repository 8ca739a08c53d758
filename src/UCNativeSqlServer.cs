using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	public class UCNativeSqlServer : UserControl
	{
		public VerifyDatabase TestDb;
		public string DataSource { get; set; }
		public CDbObjectFactory.eAuthentificationMethod AuthentificationMethod { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string InitialCatalog { get; set; }
		public bool Encrypt { get; set; }
		public string ConnectionString { get { return string.Empty; } }
	}
}
