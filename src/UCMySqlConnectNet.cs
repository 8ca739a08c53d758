namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Page of CDbDatasourcePicker that builds a MySQL connection string (provider
	/// "MySql.Data.MySqlClient"); for example server "db1", user "u", password "p", database
	/// "sales" with encryption gives "Server=db1;Uid=u;Pwd=p;Database=sales;SslMode=Required".
	/// </summary>
	public class UCMySqlConnectNet : UCServerPage
	{
		public UCMySqlConnectNet()
			: base("MySql.Data.MySqlClient", "MySQL", "Enter the server, the sign-in and the database of the MySQL connection.",
				"Server", "Uid", "Pwd", "Database", "Integrated Security", "yes", "SslMode", "Required")
		{
		}

		public string ServerName
		{
			get { return textBoxServername.Text; }
			set { textBoxServername.Text = value; }
		}

		public string Database
		{
			get { return textBoxDatabase.Text; }
			set { textBoxDatabase.Text = value; }
		}
	}
}
