using System;
using System.Collections.Generic;
using CommandInterfaces;
using ParamObj;
using NorleriaDefines;
using NorleriaUtilities;

namespace CommandEngine
{
	[NorleriaPlugin]
	public class PersistedAppContextItems : ParamObject, IPersistedContext, IPlugInInitializeInterface
	{
		private AppContext m_AppContext;

		// Any item in the dictionary after initialiation from file will be marked persist only.
		[PersistOnly]
		private Dictionary<String, Object> m_Dictionary;

		// Any item in the dictionary after initialiation from file will be marked persist only.
		[PersistOnly]
		private Dictionary<String, int> m_Ints;

		public PersistedAppContextItems()
		{
		}

		[AccessOnly]
		public Dictionary<String, Object> Items
		{
			get
			{
				// Loading happens on first access to Items or Ints. It throws if that access comes
				// before InitializeBeforeSystemRunning has supplied an AppContext with
				// ApplicationUserHiddenData.
				if (m_Dictionary == null)
				{
					LoadDictionary();
				}
				return m_Dictionary;
			}
		}

		[AccessOnly]
		public Dictionary<String, int> Ints
		{
			get
			{
				// LoadDictionary creates both dictionaries together, so testing m_Dictionary also
				// covers m_Ints.
				if(m_Dictionary == null)
				{
					LoadDictionary();
				}
				return m_Ints;
			}
		}

		private void LoadDictionary()
		{
			if (m_AppContext == null || m_AppContext.ApplicationUserHiddenData == null)
			{
				throw new ApplicationException("Attempt to retrieve persisted app context data before setting ApplicationUserHiddenData.");
			}
			
			m_Dictionary = new Dictionary<string,object>();
			m_Ints = new Dictionary<String, int>();
			// The file name is appended with no separator, so ApplicationUserHiddenData must end
			// with one, e.g. "data/" gives "data/AppContextPersisted.xml".
			string FilePath = m_AppContext.ApplicationUserHiddenData + "AppContextPersisted.xml";
			LoadObject(FilePath);
		}

		#region IPlugInInitializeInterface Members

		public void InitializeBeforeSystemRunning(object ContextObject)
		{
			// A context that is not an AppContext leaves m_AppContext null. Later access to the
			// items then throws, and saving at shutdown is skipped.
			m_AppContext = ContextObject as AppContext;
		}

		public void InitializeAfterSystemRunning(object ContextObject)
		{
		}

		public void ShutDownWhileSystemRunning(object ContextObject)
		{
		}

		public void ShutDownAfterSystemStopped(object ContextObject)
		{
			// Remember, do not save in cases where Run was called by a Test Harness
			if (m_AppContext == null || m_AppContext.ApplicationUserHiddenData == null)
			{
				return;
			}
			string FilePath = m_AppContext.ApplicationUserHiddenData + "AppContextPersisted.xml";
			SaveObject(FilePath);
		}

		#endregion
	}
}
