namespace Allador.Windows.Forms.Db
{
	/// <summary>
	/// An extra check of a connection string, run by the provider pages' Test buttons; it may
	/// fill in the message shown to the user.
	/// </summary>
	public delegate bool VerifyDatabase(string sConnectionString, ref string sMessage);
}
