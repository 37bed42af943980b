using System.Globalization;
using System.Resources;

namespace CommandEngine.Properties
{
	/// <summary>
	/// The strongly typed access to Properties/Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager s_ResourceManager;
		private static CultureInfo s_Culture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_ResourceManager == null)
				{
					s_ResourceManager = new ResourceManager("CommandEngine.Properties.Resources", typeof(Resources).Assembly);
				}
				return s_ResourceManager;
			}
		}

		internal static CultureInfo Culture
		{
			get { return s_Culture; }
			set { s_Culture = value; }
		}

		internal static string ERROR_STRING
		{
			get { return ResourceManager.GetString("ERROR_STRING", s_Culture); }
		}

		internal static string UNDO_STRING
		{
			get { return ResourceManager.GetString("UNDO_STRING", s_Culture); }
		}
	}
}
