/*
 * Declares a registry of data containers that can be looked up by name, added, removed and listed,
 * and that tracks which container is active.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface IContainerContext
	{
		IDataContainer GetActiveContainer();
		IDataContainer GetContainerByName(string ContainerName);
		void SetActiveContainer(IDataContainer Container);
		bool AddContainer(IDataContainer Container);
		bool RemoveContainer(IDataContainer Container);
		List<IDataContainer> ContainerList { get; }
	}
}
