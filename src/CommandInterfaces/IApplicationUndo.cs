/*
 * Declares lookup of undo containers by name, the active one, and the full list.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface IApplicationUndo
	{
		IUndoContainer GetUndoContainer(string UndoContainerName);
		IUndoContainer ActiveUndoContainer { get; set; }
		List<IUndoContainer> UndoContainerList { get; }
	}
}
