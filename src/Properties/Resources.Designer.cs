//------------------------------------------------------------------------------
// Strongly typed access to Resources.resx, in the form the resource designer writes.
//------------------------------------------------------------------------------

namespace Allador.Windows.Forms.Db.Properties
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("Allador.Windows.Forms.Db.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string IDS_CONFIG_DATASOURCE_INFO
		{
			get { return ResourceManager.GetString("IDS_CONFIG_DATASOURCE_INFO", resourceCulture); }
		}

		internal static string IDS_CONNECTION_VALIDATION_FAILED
		{
			get { return ResourceManager.GetString("IDS_CONNECTION_VALIDATION_FAILED", resourceCulture); }
		}

		internal static string IDS_DB2_SERVER_AUTHENTIFICATION
		{
			get { return ResourceManager.GetString("IDS_DB2_SERVER_AUTHENTIFICATION", resourceCulture); }
		}

		internal static string IDS_DSPICKER_TITLE
		{
			get { return ResourceManager.GetString("IDS_DSPICKER_TITLE", resourceCulture); }
		}

		internal static string IDS_EMPTY_RESULTSET
		{
			get { return ResourceManager.GetString("IDS_EMPTY_RESULTSET", resourceCulture); }
		}

		internal static string IDS_ENUMERATE_DB_ERROR
		{
			get { return ResourceManager.GetString("IDS_ENUMERATE_DB_ERROR", resourceCulture); }
		}

		internal static string IDS_ENUMERATE_SERVER_ERROR
		{
			get { return ResourceManager.GetString("IDS_ENUMERATE_SERVER_ERROR", resourceCulture); }
		}

		internal static string IDS_LOGIN_FAILED
		{
			get { return ResourceManager.GetString("IDS_LOGIN_FAILED", resourceCulture); }
		}

		internal static string IDS_MISSING_CONNECTION_PARAMS
		{
			get { return ResourceManager.GetString("IDS_MISSING_CONNECTION_PARAMS", resourceCulture); }
		}

		internal static string IDS_OPTIMISTIC_LOCKING_IS_LOCKED
		{
			get { return ResourceManager.GetString("IDS_OPTIMISTIC_LOCKING_IS_LOCKED", resourceCulture); }
		}

		internal static string IDS_ORACLE_AUTHENTIFICATION
		{
			get { return ResourceManager.GetString("IDS_ORACLE_AUTHENTIFICATION", resourceCulture); }
		}

		internal static string IDS_SERVER_AUTHENTIFICATION
		{
			get { return ResourceManager.GetString("IDS_SERVER_AUTHENTIFICATION", resourceCulture); }
		}

		internal static string IDS_TEST_FAILED
		{
			get { return ResourceManager.GetString("IDS_TEST_FAILED", resourceCulture); }
		}

		internal static string IDS_TEST_SUCCESSFUL
		{
			get { return ResourceManager.GetString("IDS_TEST_SUCCESSFUL", resourceCulture); }
		}

		internal static string IDS_WINDOWS_AUTHENTIFICATION
		{
			get { return ResourceManager.GetString("IDS_WINDOWS_AUTHENTIFICATION", resourceCulture); }
		}
	}
}
