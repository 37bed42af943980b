/*
 * Declares a dialog editor that lists the command names it supports.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface ICommandEditDialog
	{
		List<string> SupportedCommands();
	}
}
