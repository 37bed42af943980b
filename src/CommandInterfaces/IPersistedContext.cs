/*
 * Declares persisted state as named objects and named integers; Program keeps its run count in
 * Ints.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface IPersistedContext
	{
		Dictionary<string, object> Items { get; }
		Dictionary<string, int> Ints { get; }
	}
}
