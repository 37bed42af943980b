/*
 * Declares a form editor that lists the command names it supports.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface ICommandFormEditor
	{
		List<string> SupportedCommands();
	}
}
