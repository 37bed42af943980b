using System.Collections.Generic;

namespace NorleriaUtilities
{
	/// <summary>
	/// Plug-in instances keyed by their class name.
	/// </summary>
	public class Plugins : Dictionary<string, object>
	{
		public object TryGetValue(string ClassName)
		{
			object Plugin;
			TryGetValue(ClassName, out Plugin);
			return Plugin;
		}
	}
}
