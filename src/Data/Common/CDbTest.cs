namespace Allador.Data.Common
{
	/// <summary>
	/// A test of a new data source that the application hands in (LoginDlg.DbTest,
	/// CDbDatasourcePicker.DbTest); Message says why it failed.
	/// </summary>
	public abstract class CDbTest
	{
		public string Message { get; protected set; } = string.Empty;

		public abstract bool RunTest(string sProviderName, string sConnectionString);
	}
}
