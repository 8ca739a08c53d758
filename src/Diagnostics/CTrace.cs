using System;
using System.Diagnostics;

namespace Allador.Diagnostics
{
	/// <summary>
	/// Reports errors through System.Diagnostics.Trace, so every trace listener the application
	/// has registered receives them.
	/// </summary>
	public static class CTrace
	{
		public static void TraceError(string sMessage)
		{
			Trace.TraceError(sMessage);
		}

		public static void TraceException(Exception e)
		{
			TraceException(e.StackTrace, e.Message, string.Empty);
		}

		public static void TraceException(string sStackTrace, string sMessage, string sExtra)
		{
			Trace.TraceError("{0} {1}{2}{3}", sMessage, sExtra, Environment.NewLine, sStackTrace);
		}
	}
}
