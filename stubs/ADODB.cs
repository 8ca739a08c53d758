// Stand-in for the ADODB.Connection COM class (Microsoft ActiveX Data Objects): there is no COM here.
namespace ADODB
{
	public class Connection
	{
		public string ConnectionString { get; set; } = string.Empty;
	}
}
