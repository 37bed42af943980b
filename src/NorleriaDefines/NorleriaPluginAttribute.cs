using System;

namespace NorleriaDefines
{
	/// <summary>
	/// Marks a class that the plug-in registry (NorleriaUtilities.PluginManager) creates and hands out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NorleriaPluginAttribute : Attribute
	{
	}
}
