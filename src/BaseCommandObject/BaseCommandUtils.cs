using System.Collections;
using System.Xml;
using CommandEngine;
using CommandInterfaces;

namespace BaseCommandObject
{
	public static class BaseCommandUtils
	{
		// The command that a COMMAND element describes: CLASS names the plug-in, NAME its name,
		// and each child COMMAND element a sub-command. Null when a class is unknown.
		public static ICommandInterface CreateMacroObjectFromXML(XmlNode CommandNode)
		{
			XmlAttribute ClassAttribute = CommandNode.Attributes["CLASS"];
			XmlAttribute NameAttribute = CommandNode.Attributes["NAME"];
			ICommandInterface Command = null;

			if (ClassAttribute != null)
			{
				Command = new CommandContext().CreateNewCommand(ClassAttribute.Value);
			}
			if (Command == null)
			{
				return null;
			}
			if (NameAttribute != null)
			{
				Command.Name = NameAttribute.Value;
			}
			foreach (XmlNode ChildNode in CommandNode.ChildNodes)
			{
				if (ChildNode.Name == "COMMAND")
				{
					ICommandInterface SubCommand = CreateMacroObjectFromXML(ChildNode);
					if (SubCommand == null)
					{
						return null;
					}
					((IList)Command).Add(SubCommand);
				}
			}
			return Command;
		}
	}
}
