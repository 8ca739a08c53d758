using System;
using Microsoft.Win32;

namespace Allador.Diagnostics
{
	/// <summary>
	/// Per-user settings, kept in the current user's registry under the key path the caller
	/// passes ("A\B\C"). Mono keeps that registry in files under the home folder.
	/// </summary>
	public static class CConfigurationManager
	{
		/// <summary>
		/// Where settings are kept: the current user's registry.
		/// </summary>
		public enum Scope
		{
			eUser = 0,
		}

		private static RegistryKey GetRoot(Scope scope)
		{
			return Registry.CurrentUser;
		}

		public static string ReadConfigString(Scope scope, string sKey, string sName, string sDefault)
		{
			using (RegistryKey key = GetRoot(scope).OpenSubKey(sKey))
			{
				return key == null ? sDefault : Convert.ToString(key.GetValue(sName, sDefault));
			}
		}

		public static void WriteConfigString(Scope scope, string sKey, string sName, string sValue)
		{
			using (RegistryKey key = GetRoot(scope).CreateSubKey(sKey))
			{
				key.SetValue(sName, sValue);
			}
		}

		/// <summary>
		/// Null when the key does not exist.
		/// </summary>
		public static string[] GetValueNames(Scope scope, string sKey)
		{
			using (RegistryKey key = GetRoot(scope).OpenSubKey(sKey))
			{
				return key == null ? null : key.GetValueNames();
			}
		}

		/// <summary>
		/// True when the value existed and was removed.
		/// </summary>
		public static bool DeleteValue(Scope scope, string sKey, string sName)
		{
			using (RegistryKey key = GetRoot(scope).OpenSubKey(sKey, true))
			{
				if (key == null || key.GetValue(sName) == null)
				{
					return false;
				}
				key.DeleteValue(sName);
				return true;
			}
		}
	}
}
