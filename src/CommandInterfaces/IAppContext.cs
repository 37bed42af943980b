/*
 * Declares what a running application exposes to commands: its name, paths and operator, shared
 * parameter, object and instrument collections, and the container, result, macro, help and
 * persisted contexts.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface IAppContext
	{
		string ApplicationName { get; }
		string ApplicationPath { get; }
		string ApplicationCommonHiddenData { get; }
		string ApplicationUserHiddenData { get; }
		string ApplicationCommonData { get; }
		string OperatorName { get; }
		Dictionary<string, object> AppParameterList { get; }
		Dictionary<string, object> AppObjectList { get; }
		List<object> AppInstrumentList { get; }
		object SecurityHelper { get; }
		IContainerContext ContainerContext { get; }
		IResultContext ResultContext { get; }
		IMacroContext MacroContext { get; }
		IHelpContext HelpContext { get; }
		IPersistedContext Persisted { get; set; }
	}
}
