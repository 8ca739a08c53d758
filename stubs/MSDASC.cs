// Stand-in for MSDASC.DataLinksClass, Windows' OLE DB Data Links dialog (a COM component): there is no COM here.
namespace MSDASC
{
	public class DataLinksClass
	{
		public bool PromptEdit(ref object connection)
		{
			return false;
		}
	}
}
