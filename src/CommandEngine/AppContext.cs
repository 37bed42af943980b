/*
 * Holds application-wide state for the command engine: four context objects, string settings with
 * fixed defaults, shared parameter, object and instrument collections, and a list of undo
 * containers with one marked active. The constructor leaves the contexts null, so Initialize must
 * run before the context properties return anything. Initialize also looks up a persisted-items
 * object through PluginManager. Collections are handed out by reference, so callers change them in
 * place.
 */
using System;
using System.Collections.Generic;

using NorleriaUtilities;
using BaseCommandObject;
using NorleriaDefines;

using CommandInterfaces;

namespace CommandEngine
	{
		public class AppContext : IAppContext, IApplicationUndo
			{
				#region | Private Members |

				protected object m_SecurityHelper;

				protected IMacroContext m_MacroContext;
				protected IContainerContext m_ContainerContext;
				protected IResultContext m_ResultContext;
				protected IHelpContext m_HelpContext;
				/// <summary>
				/// Set either by Initialize from the plugin lookup or through the Persisted setter;
				/// stays null if neither supplies one.
				/// </summary>
				internal PersistedAppContextItems m_Persisted;

				/// <summary>
				/// Keys use the default case-sensitive string comparer, so "Port" and "port" are
				/// separate entries.
				/// </summary>
				private Dictionary<string, object> m_AppParameterList = new Dictionary<string, object>();
				private Dictionary<string, object> m_AppObjectList = new Dictionary<string, object>();
				private List<object> m_AppInstrumentList = new List<object>();

				protected string m_ApplicationName = "DefaultAppName";
				protected string m_ApplicationPath = "";
				protected string m_OperatorName = "";
				protected string m_ApplicationCommonHiddenData = "";
				protected string m_ApplicationUserHiddenData = "";
				protected string m_ApplicationCommonData = "";
				#endregion | Private Members |

				#region | Ctor |
				public AppContext()
					{
					}

				/// <summary>
				/// The parameter order (macro, result, container, help) differs from the field
				/// order, so callers must pass the result context second. Calling Initialize again
				/// replaces all four contexts.
				/// </summary>
				public void Initialize(IMacroContext imc,IResultContext irc, IContainerContext icc,IHelpContext ihc) 
					{
						m_MacroContext = imc;
						m_ContainerContext = icc;
						m_ResultContext = irc;
						m_HelpContext = ihc;

						PluginManager pm = new PluginManager();
            ReadOnlyPlugins rop =  pm.FindByObjectClassName("PersistedAppContextItems");
						// Only the first match is taken, and "as" yields null if it is another
						// type. When the lookup finds nothing, m_Persisted keeps its previous
						// value.
						if(rop != null && rop.Count > 0) m_Persisted = rop[0] as PersistedAppContextItems;
					}
				#endregion | Ctor |

				#region | IAppContext Implementation |

				public string ApplicationName 
					{
						get 
							{
								return (this.m_ApplicationName);
							}
					}

				public string ApplicationPath 
					{
						get 
							{
								return (this.m_ApplicationPath);
							}
					}

				public string ApplicationCommonHiddenData 
					{
						get 
							{
								return (this.m_ApplicationCommonHiddenData);
							}
					}

				public string ApplicationUserHiddenData 
					{
						get 
							{
								return (this.m_ApplicationUserHiddenData);
							}
					}

				public string ApplicationCommonData 
					{
						get 
							{
								return (this.m_ApplicationCommonData);
							}
					}

				public string OperatorName 
					{
						get 
							{
								return this.m_OperatorName;
							}
					}


				public Dictionary<string, object> AppParameterList 
					{
						get 
							{
								return (this.m_AppParameterList);
							}
					}

				public Dictionary<string, object> AppObjectList 
					{
						get 
							{
								return (this.m_AppObjectList);
							}
					}

				public List<object> AppInstrumentList 
					{
						get 
							{
								return this.m_AppInstrumentList;
							}
					}

				public object SecurityHelper 
					{
						get 
							{
								return this.m_SecurityHelper ;
							}
					}

				public IContainerContext ContainerContext 
					{
						get 
							{
								return m_ContainerContext;
							}
					}

				public IResultContext ResultContext 
					{
						get 
							{
								return m_ResultContext;
							}
					}

				public IMacroContext MacroContext 
					{
						get 
							{
								return m_MacroContext;
							}
					}

				public IHelpContext HelpContext 
					{
						get 
							{
								return m_HelpContext;
							}
					}

				public IPersistedContext Persisted 
					{
						get 
							{
								return m_Persisted;
							}
						set
							{
								// The cast throws InvalidCastException for any other
								// IPersistedContext implementation; null passes through.
								m_Persisted = (PersistedAppContextItems)value;
							}
					}

				/// <summary>
				/// Linear scan with case-sensitive matching where the first hit wins. For
				/// containers named "Edit" and "edit", asking for "edit" returns the second; no
				/// match returns null.
				/// </summary>
				public IUndoContainer GetUndoContainer(string UndoContainerName)
					{
						IUndoContainer ui_return = null;

						foreach(IUndoContainer iun in m_UndoContainerList)
							{
								if(iun.UndoContainerName.Equals(UndoContainerName))
									{
										ui_return = iun;
										break;
									}
							}

						return ui_return;
					}

				private IUndoContainer m_ActiveUndoContainer;
				public IUndoContainer ActiveUndoContainer 
					{
						get
							{
								return m_ActiveUndoContainer;
							}
						// Any container is accepted, including one not in UndoContainerList.
						set
							{
								m_ActiveUndoContainer = value;
							}
					}

				/// <summary>
				/// Created at declaration, so undo lookups work even before Initialize.
				/// </summary>
				private List<IUndoContainer> m_UndoContainerList = new List<IUndoContainer>();

				public List<IUndoContainer> UndoContainerList
					{
						get { return m_UndoContainerList; }
					}
				#endregion | IAppContext Implementation |
    }
}
