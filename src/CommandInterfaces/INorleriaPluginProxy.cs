/*
 * Declares a proxy that lists the command names it supports and creates an object.
 */
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface INorleriaPluginProxy
	{
		List<string> SupportedCommands();
		object CreateObject();
	}
}
