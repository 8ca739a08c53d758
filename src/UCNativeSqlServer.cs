namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// Page of CDbDatasourcePicker that builds a SQL Server connection string (provider
	/// "System.Data.SqlClient"); for example server "db1", user "u", password "p", database
	/// "Sales" with encryption gives "Data Source=db1;User ID=u;Password=p;Initial Catalog=Sales;Encrypt=true".
	/// </summary>
	public class UCNativeSqlServer : UCServerPage
	{
		public UCNativeSqlServer()
			: base("System.Data.SqlClient", "SQL Server", "Enter the server, the sign-in and the database of the SQL Server connection.",
				"Data Source", "User ID", "Password", "Initial Catalog", "Integrated Security", "SSPI", "Encrypt", "true")
		{
		}

		public string DataSource
		{
			get { return textBoxServername.Text; }
			set { textBoxServername.Text = value; }
		}

		public string InitialCatalog
		{
			get { return textBoxDatabase.Text; }
			set { textBoxDatabase.Text = value; }
		}
	}
}
