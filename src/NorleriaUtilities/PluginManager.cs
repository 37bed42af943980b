using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using NorleriaDefines;

namespace NorleriaUtilities
{
	/// <summary>
	/// The plug-in registry: one instance, for the life of the process, of each non-abstract [NorleriaPlugin]
	/// class with a public parameterless constructor in the assemblies loaded in the AppDomain.
	/// </summary>
	public class PluginManager
	{
		static List<object> s_Plugins = new List<object>();
		static HashSet<Assembly> s_ScannedAssemblies = new HashSet<Assembly>();

		public PluginManager()
		{
		}

		public Plugins GetDictionaryOfInterface(string InterfaceName)
		{
			Plugins Dictionary = new Plugins();

			foreach (object Plugin in InterfaceList(InterfaceName))
			{
				Dictionary[Plugin.GetType().Name] = Plugin;
			}
			return Dictionary;
		}

		public ReadOnlyCollection<object> InterfaceList(string InterfaceName)
		{
			return LoadedPlugins().FindAll(Plugin => Plugin.GetType().GetInterface(InterfaceName) != null).AsReadOnly();
		}

		public ReadOnlyPlugins FindByObjectClassName(string ClassName)
		{
			return new ReadOnlyPlugins(LoadedPlugins().FindAll(Plugin => Plugin.GetType().Name == ClassName));
		}

		// Registers the plug-ins of the assemblies loaded since the last call, then gives them all.
		static List<object> LoadedPlugins()
		{
			Assembly EngineAssembly = typeof(PluginManager).Assembly;
			string EngineName = EngineAssembly.GetName().Name;

			lock (s_Plugins)
			{
				foreach (Assembly LoadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					// Only this assembly and those that reference it can mark a class [NorleriaPlugin].
					if (!s_ScannedAssemblies.Add(LoadedAssembly) || (LoadedAssembly != EngineAssembly
						&& !Array.Exists(LoadedAssembly.GetReferencedAssemblies(), Reference => Reference.Name == EngineName)))
					{
						continue;
					}
					foreach (Type PluginType in LoadedAssembly.GetTypes())
					{
						if (!PluginType.IsAbstract && PluginType.IsDefined(typeof(NorleriaPluginAttribute), false)
							&& PluginType.GetConstructor(Type.EmptyTypes) != null)
						{
							s_Plugins.Add(Activator.CreateInstance(PluginType));
						}
					}
				}
				return new List<object>(s_Plugins);
			}
		}
	}
}
