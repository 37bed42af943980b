using System.Collections.Generic;
using CommandInterfaces;
using System.Collections;

namespace CommandEngine
{
	public class CommandUtils
	{
		/// <summary>
		/// Returns the command that follows foundObject in a depth-first walk of inputList and its
		/// sub lists. A found composite is followed by its next sibling, not its first child.
		/// Returns null when foundObject is last or absent.
		/// </summary>
		public static ICommandInterface GetNextCommandObjAfterObject(ICommandInterface foundObject, IList inputList)
		{
			bool found = false;

			// Go through each immediate sub command object of the input
			// Do a recursive call on each command object (if there happens to be sub objects).
			// If one of the sub command objects contains the foundObject go to the next one.
			// In the end if we find the foundObject return the next object.
			foreach (ICommandInterface cmdObj in inputList)
			{
				if (found)
				{
					return cmdObj;
				}
				// Reference comparison, so an equal but separate command object never matches.
				if (cmdObj == foundObject)
				{
					found = true;
				}
				IList subList = cmdObj as IList;
				if (subList != null && subList.Count > 0)
				{
					ICommandInterface nextSubCmdObj = GetNextCommandObjAfterObject(foundObject, subList);
					if (nextSubCmdObj != null)
					{
						return nextSubCmdObj;
					}
					// Nothing follows inside the sub list when the foundObject ends it (at any depth), so its next sibling is the one.
					for (IList lastList = subList; !found && lastList != null && lastList.Count > 0; lastList = lastList[lastList.Count - 1] as IList)
					{
						found = lastList[lastList.Count - 1] == foundObject;
					}
				}
			}
			return null;
		}
	}
}
