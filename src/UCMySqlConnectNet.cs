using System.Windows.Forms;
using Allador.Data.Common;

namespace Allador.Windows.Forms.Db
{
	public class UCMySqlConnectNet : UserControl
	{
		public VerifyDatabase TestDb;
		public string ServerName { get; set; }
		public CDbObjectFactory.eAuthentificationMethod AuthentificationMethod { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string Database { get; set; }
		public bool Encrypt { get; set; }
		public string ConnectionString { get { return string.Empty; } }
	}
}
