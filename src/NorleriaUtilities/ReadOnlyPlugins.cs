/*
 * A read-only view over a list of plug-in instances, which PluginManager.FindByObjectClassName
 * returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorleriaUtilities
{
	public class ReadOnlyPlugins : ReadOnlyCollection<object>
	{
		public ReadOnlyPlugins(IList<object> PluginList) : base(PluginList)
		{
		}
	}
}
