/*
 * Holds the state of one workflow run and acts as the shared workspace that commands read and
 * write while it runs. It builds commands and their editors from plugins, starts the workflow on
 * the calling thread or on a new one, and lets a running command wait on single-step states
 * through ContinueExecute. It also keeps subroutines in two parallel lists, a list of named data
 * containers with one active container, and a three-level results tree. In that tree ResultsRoot
 * lists category composites, each category lists item composites, and each item holds ResultsLeaf
 * values. Most result calls first find the category by exact name, then the item by ID or by
 * case-insensitive name, and SetResultObject raises OnResultContextChangeHandler after storing a
 * value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Collections;

using CommandInterfaces;
using NorleriaUtilities;
using NorleriaDefines;

namespace CommandEngine
{
	/// <summary>
	/// Implements the macro, container and result contexts on one object, so the single instance
	/// handed to DoRunAllCommands and to EquationParser serves all three roles.
	/// </summary>
	public class CommandContext : IMacroContext, CommandInterfaces.IContainerContext, IResultContext
	{
		/// <summary>
		/// Shared by every instance and created on the first CreateNewCommand call; the editor
		/// factories below build their own PluginManager each time instead.
		/// </summary>
		static PluginManager				m_PluginMgr = null;
		ICommandInterface					m_WorkflowRoot = null;
		ICommandInterface					m_CurrentRoot = null;
		bool								m_SingleStep;
		/// <summary>
		/// Starts true; only stored and returned here.
		/// </summary>
		bool								m_RunForward = true;
		ICommandProgressNotify				m_ProgressNotify = null;
		/// <summary>
		/// Polled by ContinueExecute, where the single-step states decide whether a command waits,
		/// takes one step or stops.
		/// </summary>
		RunStates							m_RunState;
        ICommandErrors                      m_CommandErrors;
        /// <summary>
        /// Set only by Run(RunModes, IAppContext), and only when a workflow root exists, so it
        /// keeps its default value until such a run starts.
        /// </summary>
        DateTime                            m_RunStartTime;
        /// <summary>
        /// Mode and the clear flag below are recorded by the four-argument Run before its
        /// DoRunAllCommands worker is created.
        /// </summary>
        RunModes                            m_Mode;
        bool                                m_ClearResult;
        /// <summary>
        /// Parallel to m_SubroutineResultsList: the result node for the subroutine at index i sits
        /// at index i of the other list, and add and remove keep both in step.
        /// </summary>
        ArrayList							m_SubroutineList = new ArrayList();
		ArrayList							m_SubroutineResultsList = new ArrayList();
		string								m_CommandName = "";
		/// <summary>
		/// Static and reused by every CreateInitializedCommand call across all instances; each Load
		/// replaces its previous content.
		/// </summary>
		static XmlDocument						m_XmlDocument = null;
        /// <summary>
        /// Root of the results tree; it is used as an IList whose elements are category composites,
        /// and several lookups return empty or false while it is null.
        /// </summary>
        ICommandInterface                   m_ResultsRoot = null;
        /// <summary>
        /// Backing delegate for the OnResultContextChangeHandler event, invoked by both
        /// SetResultObject overloads after a value is stored on a composite.
        /// </summary>
        ResultContextChangeHandler          m_OnResultContextChangeHandler;
        private List<IDataContainer> m_ContainerList = new List<IDataContainer>();
        /// <summary>
        /// Need not be one of m_ContainerList; SetActiveContainer accepts any container, including
        /// null.
        /// </summary>
        private IDataContainer m_CurrentContainer = null;

		public CommandContext()
		{
		}

        #region IMacroContext Members

        /// <summary>
        /// Root command that Run(RunModes, IAppContext) runs.
        /// </summary>
        public ICommandInterface WorkflowRoot
		{
			get { return m_WorkflowRoot; }
			set{ m_WorkflowRoot = value; }
		}

		public ICommandInterface CurrentRoot
		{
			get { return m_CurrentRoot; }
			set { m_CurrentRoot = value; }
		}

        public ICommandErrors ErrorStore
        {
            get { return m_CommandErrors; }
            set{ m_CommandErrors = value; }
        }

        public RunStates RunState
        {
            set { m_RunState = value; }
            get { return m_RunState; }
        }

        public bool SingleStep
		{
			set{ m_SingleStep = value; }
			get{ return m_SingleStep; }
		}

        public bool RunForward
        {
            set { m_RunForward = value; }
            get { return m_RunForward; }
        }

        public DateTime RunStartTime
        {
            get
            {
                return m_RunStartTime;
            }
        }

		public string CommandName
		{
			get { return m_CommandName; }
			set { m_CommandName = value; }
		}

		/// <summary>
		/// Also read by the four-argument Run, which prepares it for thread use when it implements
		/// IProgressThreadSetup.
		/// </summary>
		public ICommandProgressNotify ProgressNotify
		{
			get{ return m_ProgressNotify; }
			set{ m_ProgressNotify = value; }
		}

		/// <summary>
		/// Strips everything up to the last dot, so "Tools.Math.Add" looks up "Add", while ".Add"
		/// keeps its dot because index 0 fails the index &gt; 0 test. The name is looked up among
		/// plugins registered for ICommandInterface and the found object acts as a prototype: only
		/// an ICreateAble plugin is cloned and returned, so a missing name or a non-cloneable
		/// plugin yields null.
		/// </summary>
		public ICommandInterface CreateNewCommand( string CommandName )
		{
            // Lazy creation of the static manager; later calls from any instance reuse it.
            if( m_PluginMgr == null)
            {
                m_PluginMgr = new PluginManager();
            }
			object		commandObject = null;
			int			index = CommandName.LastIndexOf( '.' );

			if( index > 0 )
			{
				CommandName = CommandName.Substring( index + 1 );
			}

            Plugins dict = m_PluginMgr.GetDictionaryOfInterface("ICommandInterface");
            commandObject = dict.TryGetValue(CommandName);

			ICreateAble	createAbleType = null;
			ICommandInterface	commandInterface = null;

			if( commandObject != null )
			{
				createAbleType = commandObject as ICreateAble;
                if (createAbleType != null)
                {
                    // Cloning gives each caller its own command rather than the registered
                    // prototype.
                    commandInterface = createAbleType.Clone() as ICommandInterface;
                }
			}

			return commandInterface;
		}

		/// <summary>
		/// Parses one XML fragment whose root is an element, then hands the COMMAND node that
		/// XMLUtils returns for index 0 to BaseCommandUtils to build a configured command. A parse
		/// error is logged and gives null, as does a fragment without that node.
		/// </summary>
		public ICommandInterface CreateInitializedCommand( string CommandXMLText )
		{			
			if( m_XmlDocument == null )
			{
				m_XmlDocument = new XmlDocument();
                m_XmlDocument.PreserveWhitespace = false;
			}

			// Fragment mode with XmlNodeType.Element lets the text be a bare element with no XML
			// declaration; default XmlSpace with PreserveWhitespace false drops insignificant
			// whitespace.
			XmlParserContext		parserContext = new XmlParserContext(null, null, null, XmlSpace.Default);
			XmlTextReader			textReader = new XmlTextReader(CommandXMLText, XmlNodeType.Element, parserContext );
			// With no resolver, external entities or DTDs named in the text are not fetched.
			textReader.XmlResolver = null;
			bool					res = false;

			try
			{
				m_XmlDocument.Load(textReader);
				res = true;       
			}
			catch
			{
				res = false;
                Logging.LogException();
			}

			// Reached whether or not Load succeeded, because the catch swallows the exception, so
			// the reader is always closed.
			textReader.Close();

			if( res )
			{
				System.Xml.XmlNode	commandNode = XMLUtils.GetNodeAtSpecifiedIndex( ref m_XmlDocument, 0, "COMMAND" );
				ICommandInterface		initializedCommand = null;

				if( commandNode != null )
				{
					initializedCommand = BaseCommandObject.BaseCommandUtils.CreateMacroObjectFromXML( commandNode );
					return initializedCommand;
				}
			}
		
			return null;
		}

        /// <summary>
        /// Proxy plugins are asked first, and only if none supplies an editor are
        /// ICommandFormEditor plugins scanned. Names match by exact, case-sensitive Equals against
        /// each plugin's SupportedCommands, and the first plugin listing the name wins. An
        /// ICreateAble plugin yields a new object; otherwise the registered plugin instance itself
        /// is returned and is shared by every caller. Null means no plugin supports the name.
        /// </summary>
        public ICommandFormEditor CreateFormEditorForCommand(string CommandName)
        {
            ICommandFormEditor formEditor = this.CreateFormEditorForCommandFromProxy(CommandName);
            if (formEditor != null)
            {
                return formEditor;
            }

            // A fresh manager on each call, separate from the static one used by CreateNewCommand.
            PluginManager PluginMgr = new PluginManager();
			List<string>				list = new List<string>();
            ReadOnlyCollection<object> col = PluginMgr.InterfaceList("ICommandFormEditor");

            foreach (ICommandFormEditor editorForm in col)
            {
                list = editorForm.SupportedCommands();

                foreach (string name in list)
                {
                    if (name.Equals(CommandName))
                    {
                        ICreateAble createAbleEditor = editorForm as ICreateAble;
                        if (createAbleEditor != null)
                        {
                            formEditor = createAbleEditor.CreateNewObject() as ICommandFormEditor;
                        }
                        else
                        {
                            formEditor = editorForm;
                        }
                        // Leaves only the name loop; the null check after it ends the plugin loop
                        // as well.
                        break;
                    }
                }

                if (formEditor != null)
                {
                    break;
                }
            }

            return formEditor;
        }

        /// <summary>
        /// Same two-stage search as CreateFormEditorForCommand, for dialog editors: proxies first,
        /// then ICommandEditDialog plugins, first exact name match wins, and a plugin that is not
        /// ICreateAble is returned as its shared instance.
        /// </summary>
        public ICommandEditDialog CreateDialogEditorForCommand(string CommandName)
        {
            ICommandEditDialog dialogEditor = this.CreateDialogEditorForCommandFromProxy(CommandName);
            if (dialogEditor != null)
            {
                return dialogEditor;
            }

            PluginManager PluginMgr = new PluginManager();
            List<string> list = new List<string>();
            ReadOnlyCollection<object> col = PluginMgr.InterfaceList("ICommandEditDialog");

            foreach (ICommandEditDialog editorDialog in col)
            {
                list = editorDialog.SupportedCommands();

                foreach (string name in list)
                {
                    if (name.Equals(CommandName))
                    {
                        ICreateAble createAbleEditor = editorDialog as ICreateAble;
                        if (createAbleEditor != null)
                        {
                            dialogEditor = createAbleEditor.CreateNewObject() as ICommandEditDialog;
                        }
                        else
                        {
                            dialogEditor = editorDialog;
                        }
                        break;
                    }
                }

                if (dialogEditor != null)
                {
                    break;
                }
            }
            return dialogEditor;
        }

        /// <summary>
        /// Records the mode and clear flag, prepares a DoRunAllCommands worker bound to this
        /// context, then either runs it on the calling thread or starts it on a new thread and
        /// returns at once. The return value is true in both cases, so it says nothing about how
        /// the commands ran; in the threaded case progress reaches the caller only through the
        /// notifier and this context's state.
        /// </summary>
        public bool Run( RunModes Mode, bool Synchronous, bool ClearResult, IAppContext AppContext)
        {
            bool                res = true;

            m_Mode = Mode;
            m_ClearResult = ClearResult;
            DoRunAllCommands		RunCommands = new DoRunAllCommands();
            RunCommands.Initialize(this, AppContext, m_Mode, ClearResult);

            if (Synchronous)
            {
                RunCommands.RunAsThread = false;
                // RunCommands has the thread-start signature; null is passed, just as the threaded
                // path's Start() with no argument passes null.
                RunCommands.RunCommands(null);
            }
            else
            {
                RunCommands.RunAsThread = true;
                // The notifier is prepared before the thread starts, so it is ready for calls from
                // the worker thread.
                if (m_ProgressNotify is IProgressThreadSetup)
                {
                    IProgressThreadSetup   progress = m_ProgressNotify as IProgressThreadSetup;
                    progress.SetupThreadSafeOperation();
                }
                ParameterizedThreadStart t = new ParameterizedThreadStart(RunCommands.RunCommands);
                if (t != null)
                {
                    Thread trd = new Thread(t);
                    if (trd != null)
                    {
                        // The worker takes the caller's UI culture for both formatting and
                        // resources, so number and date handling in commands follows the UI
                        // language rather than the new thread's default.
                        trd.CurrentCulture = CultureInfo.CurrentUICulture;
                        trd.CurrentUICulture = CultureInfo.CurrentUICulture;
                        trd.Start();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the workflow root directly on the calling thread and returns its result; with no
        /// root nothing runs, the start time stays unchanged and false is returned.
        /// </summary>
        public bool Run(RunModes Mode, IAppContext AppContext)
		{
			bool                res = false;

            if (m_WorkflowRoot != null)
			{
                m_RunStartTime = DateTime.Now;
                res = m_WorkflowRoot.Run(Mode, AppContext);
			}
			return res;
		}

        /// <summary>
        /// Called by a running command to learn whether to go on. It blocks, checking every 200 ms,
        /// while the state is SINGLE_STEP_PAUSE, so another thread has to change RunState to
        /// release it. A pending SINGLE_STEP_REQ becomes RUN_RUNNING and is let through; Continue
        /// is true only for RUN_RUNNING. The method itself always returns true, so callers must
        /// read Continue.
        /// </summary>
        public bool ContinueExecute(ref bool Continue)
		{
			// Cleared first, so every state other than RUN_RUNNING reports stop.
			Continue = false;

            while (RunState == RunStates.SINGLE_STEP_PAUSE)
			{
				Thread.Sleep(200);
			}

            if (RunState == RunStates.SINGLE_STEP_REQ)
            {
                RunState = RunStates.RUN_RUNNING;
            }

            if (RunState == RunStates.RUN_RUNNING)
            {
                Continue = true;
            }

			return true;
		}
		#endregion

		#region Subroutine handling...
		/// <summary>
		/// Entries that are not ICommandInterface are skipped; order follows the order of
		/// AddSubroutineObject calls.
		/// </summary>
		public List<string> GetListOfSubroutineNames()
		{
			List<string>			list = new List<string>();

			if( m_SubroutineList != null )
			{
				ICommandInterface		subroutine;

				foreach( object	obj in m_SubroutineList )
				{
					subroutine = obj as ICommandInterface;
					if( subroutine != null )
					{
						list.Add( subroutine.Name );
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the same objects held in the list, filtered and ordered as in
		/// GetListOfSubroutineNames.
		/// </summary>
		public List<ICommandInterface> GetListOfSubroutineObjects()
		{
			List<ICommandInterface>list = new List<ICommandInterface>();

			if( m_SubroutineList != null )
			{
				ICommandInterface		subroutine;

				foreach( object	obj in m_SubroutineList )
				{
					subroutine = obj as ICommandInterface;
					if( subroutine != null )
					{
						list.Add( subroutine );
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Appends to both parallel lists with no duplicate or null check; when two subroutines
		/// share a name, GetSubroutineObject finds only the earlier one.
		/// </summary>
		public bool AddSubroutineObject( ICommandInterface SubroutineObject, object ResultsNode )
		{
			m_SubroutineList.Add( SubroutineObject );
			m_SubroutineResultsList.Add( ResultsNode );
			return true;
		}

		public void RemoveSubroutineObject( ICommandInterface SubroutineObject )
		{
			// IndexOf compares by object equality, so only the first occurrence is removed when
			// the same object was added twice.
			int index = m_SubroutineList.IndexOf( SubroutineObject );
			if( index >= 0 )
			{
				// The result node at the same index goes too, so GetSubroutineObject keeps the two lists in step.
				m_SubroutineList.RemoveAt( index );
				m_SubroutineResultsList.RemoveAt( index );
			}
		}

		/// <summary>
		/// Matches names with string.CompareTo, which is case-sensitive and culture-aware, and
		/// takes the first match. The result node is read from the same index in the parallel list;
		/// with no match both outputs stay null and false is returned.
		/// </summary>
		public bool GetSubroutineObject( string SubroutineName, out ICommandInterface SubroutineObject, out object ResultNode )
		{
			bool	found = false;

			SubroutineObject = null;
			ResultNode = null;

			foreach( ICommandInterface	 subroutine in m_SubroutineList )
			{
				if(subroutine.Name.CompareTo( SubroutineName ) == 0 )
				{
					SubroutineObject = subroutine;
					// IndexOf returns the first entry equal to this object, which is the position
					// the loop reached, since any earlier equal entry would have matched first.
					int index = m_SubroutineList.IndexOf(subroutine);
					ResultNode = m_SubroutineResultsList[index];
					found = true;
					break;
				}
			}

			return found;
		}

        public bool GenerateErrorReport()
        {
            return false;
        }

        /// <summary>
        /// Scans INorleriaPluginProxy plugins for the first whose SupportedCommands holds the exact
        /// name and asks it to CreateObject. If that object is not an ICommandFormEditor the cast
        /// gives null and the scan goes on to later proxies.
        /// </summary>
        private ICommandFormEditor CreateFormEditorForCommandFromProxy(string CommandName)
        {
            PluginManager PluginMgr = new PluginManager();
            List<string> list = new List<string>();
            ReadOnlyCollection<object> col = PluginMgr.InterfaceList("INorleriaPluginProxy");
            ICommandFormEditor formEditor = null;

            foreach (INorleriaPluginProxy plugin in col)
            {
                list = plugin.SupportedCommands();

                foreach (string name in list)
                {
                    if (name.Equals(CommandName))
                    {
                        formEditor = plugin.CreateObject() as ICommandFormEditor;
                        break;
                    }
                }
                if (formEditor != null)
                {
                    break;
                }
            }
            return formEditor;
        }

        /// <summary>
        /// Same proxy scan as the form-editor version; a created object that is not an
        /// ICommandEditDialog is dropped and later proxies are still tried.
        /// </summary>
        private ICommandEditDialog CreateDialogEditorForCommandFromProxy(string CommandName)
        {
            PluginManager PluginMgr = new PluginManager();
            List<string> list = new List<string>();
            ReadOnlyCollection<object> col = PluginMgr.InterfaceList("INorleriaPluginProxy");
            ICommandEditDialog dialogEditor = null;

            foreach (INorleriaPluginProxy plugin in col)
            {
                list = plugin.SupportedCommands();

                foreach (string name in list)
                {
                    if (name.Equals(CommandName))
                    {
                        dialogEditor = plugin.CreateObject() as ICommandEditDialog;
                        break;
                    }
                }
                if (dialogEditor != null)
                {
                    break;
                }
            }
            return dialogEditor;
        }

        #endregion

        public IDataContainer GetActiveContainer()
        {
            return m_CurrentContainer;
        }

        /// <summary>
        /// Returns the first container whose ContainerName equals the name exactly, case-sensitive,
        /// or null when none does.
        /// </summary>
        public IDataContainer GetContainerByName(string ContainerName)
        {
            IDataContainer container = null;

            foreach (IDataContainer item in this.m_ContainerList)
            {
                if (item.ContainerName.Equals(ContainerName))
                {
                    container = item;
                    break;
                }
            }

            return container;
        }

        public void SetActiveContainer(IDataContainer Container)
        {
            m_CurrentContainer = Container;
        }

        /// <summary>
        /// Rejects null with false; duplicates are accepted and the active container is left
        /// unchanged.
        /// </summary>
        public bool AddContainer(IDataContainer Container)
        {
            if (Container != null)
            {
                m_ContainerList.Add(Container);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes only the first occurrence and leaves the active container as is, even when it
        /// was the one removed.
        /// </summary>
        public bool RemoveContainer(IDataContainer Container)
        {
            return m_ContainerList.Remove(Container);
        }
	
		/// <summary>
		/// Returns the live list, so changes made through it bypass AddContainer's null check.
		/// </summary>
		public List<IDataContainer> ContainerList
		{
			get{ return m_ContainerList; }
		}
	
        #region IResultContext Members

        public ICommandInterface ResultsRoot
        {
            get { return m_ResultsRoot; }
            set { m_ResultsRoot = value; }
        }

        /// <summary>
        /// Reads the ResultsCategory of each category composite under the root, in stored order;
        /// empty when no root is set.
        /// </summary>
        public List<string> GetListOfResultCategories()
        {
            List<string> list = new List<string>();

            if (m_ResultsRoot != null)
            {
                IList			categoryList = m_ResultsRoot as IList;
                IResultsComposite theCategory;

                foreach (object obj in categoryList)
                {
                    theCategory = obj as IResultsComposite;
                    if (theCategory != null)
                    {
                        list.Add(theCategory.ResultsCategory);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Creates a category only when none with this exact name exists, and returns true either
        /// way. A new category gets the null ID from ResultIDFactory and SaveMultipleResults true,
        /// and is appended to the results root, which must already be set.
        /// </summary>
        public bool AddResultCategory(string Category)
        {
            bool							res = true;
            ICommandInterface						root = FindCategoryRoot(Category);

            if (root == null)
            {
                IResultsComposite				newRoot = new ResultsComposite();
                if (newRoot != null)
                {
                    newRoot.ResultsCategory = Category;
                    newRoot.ResultItemID = ResultIDFactory.CreateNullGuid();
                    newRoot.SaveMultipleResults = true;
                    root = newRoot as ICommandInterface;
                    (m_ResultsRoot as IList).Add(root);
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Removes every category with its items and values, whereas ClearAllResults keeps
        /// categories and items and empties only their values.
        /// </summary>
        public void ClearAllCategoriesAndResults()
        {
            if (m_ResultsRoot != null)
            {
                IList	categoryList = m_ResultsRoot as IList;
                categoryList.Clear();
            }
        }

        /// <summary>
        /// Walks all three levels and clears each item's list of leaves, so names, IDs and flags
        /// stay in place for the next run.
        /// </summary>
        public void ClearAllResults()
        {
            IList	categoryList = m_ResultsRoot as IList;

            foreach (ICommandInterface category in categoryList)
            {
                IList	results = category as IList;

                foreach (ICommandInterface result in results)
                {
                    IList itemList = result as IList;
                    itemList.Clear();
                }
            }
        }

        /// <summary>
        /// Names of the item composites in one category, in stored order; empty if the category
        /// does not exist.
        /// </summary>
        public List<string> GetListOfResultNames(string Category)
        {
            List<string> list = new List<string>();
            ICommandInterface root = FindCategoryRoot(Category);

            if (root != null)
            {
                IList				categoryItems = root as IList;
                ICommandInterface	item;

                foreach (object obj in categoryItems)
                {
                    item = obj as ICommandInterface;
                    if (item != null)
                    {
                        list.Add(item.Name);
                    }
                }
            }

            return list;
        }

        public List<ICommandInterface> GetListOfResultItems(string Category)
        {
            List<ICommandInterface> list = new List<ICommandInterface>();

            ICommandInterface root = FindCategoryRoot(Category);
            if (root != null)
            {
                IList				categoryItems = root as IList;
                ICommandInterface	item;

                foreach (object	obj in categoryItems)
                {
                    item = obj as ICommandInterface;
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Makes sure an item named ParameterName exists in Category and makes DataID refer to it.
        /// If a composite with that name already exists under another ID, the item stored under
        /// DataID, if any, is removed and DataID is rewritten to the existing item's ID. Otherwise
        /// a null DataID is replaced by a new unique ID, and the item with that ID is reused or
        /// created as a single-value composite and then named. A null ParameterName returns false
        /// and changes nothing.
        /// </summary>
        public virtual bool DeclareSingleResult(ref Guid DataID, string Category, string ParameterName)
        {
            bool							res = false;

            if (ParameterName != null)
            {
                ICommandInterface						result;
                bool							theFirst = true;

                List<ICommandInterface> results = GetListOfResultItems(Category);
                for (int i = 0; i < results.Count; i++)
                {
                    result = results[i];
                    // This name match is case-sensitive, unlike FindItemByName; an item that
                    // matches but is not a composite is passed over and the loop keeps looking.
                    if (result.Name.Equals(ParameterName))
                    {
                        IResultsComposite					composite = result as IResultsComposite;

                        if (composite != null)
                        {
                            if (!composite.ResultItemID.Equals(DataID))
                            {
                                res = GetResultItem(Category, DataID, out result);
                                if (result != null)
                                {
                                    // Drops the item declared earlier under DataID, so the
                                    // caller's old ID no longer has an item of its own once DataID
                                    // is rewritten below.
                                    RemoveResultObject(Category, DataID);
                                }
                                DataID = composite.ResultItemID;
                            }
                            theFirst = false;
                            res = true;
                            break;
                        }
                    }
                }
                // Reached only when no composite with this name was found.
                if (theFirst)
                {
                    // An ID is generated only for a null DataID with a category given; a
                    // caller-supplied ID is kept and used for the item.
                    if (ResultIDFactory.IsNullGuid(DataID) && Category != null)
                    {
                        DataID = ResultIDFactory.CreateUniqueID();
                    }

                    res = GetResultItem(Category, DataID, out result);

                    if (result == null)
                    {
                        // Created with SaveMultipleResults false, so later SetResultObject calls
                        // replace the value instead of appending; this context is recorded as the
                        // source.
                        res = AddResultComposite(Category, DataID, this, false);
                        if (res)
                        {
                            res = GetResultItem(Category, DataID, out result);
                        }
                    }

                    if (res && result != null)
                    {
                        // Renames whatever item holds this ID, including one that already existed
                        // under a different name.
                        result.Name = ParameterName;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Stores a value under an item found by case-insensitive name, creating the category and,
        /// through DeclareSingleResult, the item when missing. A single-value item has its old
        /// value cleared first; a multiple-value item gets the value appended, so GetResultObject
        /// by name still returns the oldest. After storing, the change handler gets the category,
        /// the item's ID and its name.
        /// </summary>
        public bool SetResultObject(string Category, string ItemName, object ResultItem)
        {
            bool							res = true;
            ResultsLeaf					leaf = new ResultsLeaf();
            leaf.ResultItem = ResultItem;

            ICommandInterface						root = FindCategoryRoot(Category);

            if (root == null)
            {
                // The category is looked up again after adding, because AddResultCategory returns
                // only a flag, not the new root.
                AddResultCategory(Category);
                root = FindCategoryRoot(Category);
            }

            if (root == null)
            {
                res = false;
            }
            else
            {
                ICommandInterface						item = null;

                FindItemByName(ItemName, root, out item);

                if (item == null)
                {
                    // We haven't put a place is the items list to save this result in...
                    // let see if it is a current parameter.
                    Guid ID = Guid.Empty;
                    // Guid.Empty is passed as the ID, so DeclareSingleResult either adopts an
                    // existing item with this name or creates one, and the lookup that follows
                    // finds it by name.
                    DeclareSingleResult(ref ID, Category, ItemName);
                    FindItemByName(ItemName, root, out item);
                }

                if (item == null)
                {
                    res = false;
                }
                else
                {
                    IResultsComposite					composite = item as IResultsComposite;
                    if (composite != null)
                    {
                        IList				items = item as IList;

                        if (composite.SaveMultipleResults)
                        {
                            items.Add(leaf);
                            res = true;
                        }
                        else
                        {
                            items.Clear();
                            items.Add(leaf);
                            res = true;
                        }

                        // Notify change context...
                        if (res && m_OnResultContextChangeHandler != null)
                        {
                            // The arguments are built with null and then tagged with this context
                            // as the sender.
                            NorleriaDefines.ChangeEventArgs changeArgs = new NorleriaDefines.ChangeEventArgs(null);
                            changeArgs.SendingObject = this;
                            m_OnResultContextChangeHandler(Category, composite.ResultItemID, item.Name, changeArgs);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Stores a value under an item found by ID; unlike the name overload it never creates the
        /// category or the item and returns false when either is missing. Append or replace follows
        /// the item's SaveMultipleResults flag, and the handler receives the ID passed in.
        /// </summary>
        public bool SetResultObject(string CategoryID, Guid ItemID, object ResultItem)
        {
            bool							res = true;
            ResultsLeaf					leaf = new ResultsLeaf();
            leaf.ResultItem = ResultItem;

            ICommandInterface						root = FindCategoryRoot(CategoryID);

            if (root == null)
            {
                res = false;
            }
            else
            {
                ICommandInterface						item = null;

                FindItemID(ItemID, root, out item);

                if (item == null)
                {
                    res = false;
                }
                else
                {
                    IResultsComposite					composite = item as IResultsComposite;
                    if (composite != null)
                    {
                        IList				items = item as IList;

                        if (composite.SaveMultipleResults)
                        {
                            items.Add(leaf);
                            res = true;
                        }
                        else
                        {
                            items.Clear();
                            items.Add(leaf);
                            res = true;
                        }

                        // Notify change context...
                        if (res && m_OnResultContextChangeHandler != null)
                        {
                            NorleriaDefines.ChangeEventArgs changeArgs = new NorleriaDefines.ChangeEventArgs(null);
                            changeArgs.SendingObject = this;
                            m_OnResultContextChangeHandler(CategoryID, ItemID, item.Name, changeArgs);
                        }
                    }
                }
            }
            return res;
        }

        public bool AddMultipleResultObject(string Category, string Name, object Result)
        {
            bool	res = false;

            return res;
        }

        /// <summary>
        /// Removes the whole item, with all its stored values, found by case-insensitive name;
        /// false if the category or item is missing.
        /// </summary>
        public bool RemoveResultObject(string Category, string Name)
        {
            bool	res = true;
            ICommandInterface root = FindCategoryRoot(Category);

            if (root == null)
            {
                res = false;
            }
            else
            {
                ICommandInterface item = null;

                this.FindItemByName(Name, root, out item);

                if (item == null)
                {
                    res = false;
                }
                else
                {
                    IList items = root as IList;
                    items.Remove(item);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Same as the name overload but finds the item by ID; DeclareSingleResult uses it to
        /// discard the item whose name was taken over by an existing one.
        /// </summary>
        public bool RemoveResultObject(string CategoryID, Guid ItemID)
        {
            bool	res = true;
            ICommandInterface root = FindCategoryRoot(CategoryID);

            if (root == null)
            {
                res = false;
            }
            else
            {
                ICommandInterface item = null;

                this.FindItemID(ItemID, root, out item);

                if (item == null)
                {
                    res = false;
                }
                else
                {
                    IList items = root as IList;
                    items.Remove(item);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Counts the values stored under the name, using the same case-insensitive lookup as
        /// GetListOfResultObjects; zero when nothing matches.
        /// </summary>
        public int GetCountResultObjects(string Category, string Name)
        {
            return GetListOfResultObjects(Category, Name).Count;
        }

        /// <summary>
        /// Reads the value at position Index of the item with ItemID, checking 0 &lt;= Index &lt;
        /// Count. A bad index, a missing category or item, or an entry that is not a ResultsLeaf
        /// gives null. For an item holding three appended values, Index 2 is the latest and Index 3
        /// gives null.
        /// </summary>
        public object GetResultObject(int Index, string Category, Guid ItemID)
        {
            ICommandInterface						resultItem = null;
            ICommandInterface						item = null;
            ResultsLeaf					leaf = null;
            object						obj = null;

            ICommandInterface						root = FindCategoryRoot(Category);

            if (root != null)
            {
                if (this.FindItemID(ItemID, root, out resultItem))
                {
                    IList				items = resultItem as IList;
                    if (items != null)
                    {
                        if (Index >= 0 && Index < items.Count)
                        {
                            item = items[Index] as ICommandInterface;
                        }
                    }

                    if (item != null)
                    {
                        leaf = item as ResultsLeaf;
                    }

                    if (leaf != null)
                    {
                        obj = leaf.ResultItem;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns the first stored value, which for a multiple-value item is the oldest still
        /// kept, or null when nothing is stored.
        /// </summary>
        public object GetResultObject(string Category, string Name)
        {
            object	theObject = null;

            List<object> theList = GetListOfResultObjects(Category, Name);
            if (theList.Count > 0)
            {
                theObject = theList[0];
            }
            return theObject;
        }

        /// <summary>
        /// Finds the item whose name begins ResultName, as FindItemName describes; StringLen is how
        /// many leading characters of ResultName the matched name covers, and 0 when nothing is
        /// found.
        /// </summary>
        public bool GetResultObjectByName(string ResultName, string CategoryID, out object ResultObject, out int StringLen)
        {
            bool	found = false;

            ResultObject = null;
            StringLen = 0;

            ICommandInterface	categoryRoot = this.FindCategoryRoot(CategoryID);

            if (categoryRoot != null)
            {
                found = FindItemName(ResultName, categoryRoot, out ResultObject,out StringLen);
            }
            return found;
        }

        /// <summary>
        /// Collects every value of the first item whose name equals Name ignoring case; Name must
        /// not be null. The length test skips lower-casing names that cannot match. A matching item
        /// with no values does not stop the scan, so a later same-named item with values can still
        /// be returned.
        /// </summary>
        public List<object> GetListOfResultObjects(string Category, string Name)
        {
            List<object> list = new List<object>();
            ICommandInterface root = FindCategoryRoot(Category);
            
            if (root != null)
            {
                String lName = Name.ToLower();
                String itemName;
                ICommandInterface theItem = null;

                IList			items = root as IList;

                foreach (IResultsComposite item in items)
                {
                    theItem = item as ICommandInterface;
                    if (theItem != null)
                    {
                        // Compare the names ignoring case and length.
                        if (lName.Length == theItem.Name.Length)
                        {
                            itemName = theItem.Name.ToLower();
                            if (itemName.Equals(lName))
                            {
                                IList results = theItem as IList;
                                if (results != null)
                                {
                                    if (results.Count > 0)
                                    {
                                        foreach (ResultsLeaf leaf in results)
                                        {
                                            list.Add(leaf.ResultItem);
                                        }

                                        //We should only find a single name - break out now. Saves time too!
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// True when any item name in Category appears anywhere inside InputString, ignoring case.
        /// It is a plain substring search, so item "rate" matches "fireRate2", and an item with an
        /// empty name would match every string because IndexOf of an empty string is 0.
        /// </summary>
        public bool DoesStringContainResultName(string Category, string InputString)
        {
            bool	res = false;
            String	itemName;

            InputString = InputString.ToLower();

            ICommandInterface root = FindCategoryRoot(Category);

            if (root != null)
            {
                ICommandInterface	theItem = null;

                IList			items = root as IList;

                foreach (IResultsComposite item in items)
                {
                    theItem = item as ICommandInterface;
                    if (theItem != null)
                    {
                        itemName = theItem.Name.ToLower();

                        if (InputString.IndexOf(itemName) >= 0)
                        {
                            res = true;
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same substring test as DoesStringContainResultName, fixed to the category named by
        /// ResultIDFactory.ParameterResultID; ExpandExpressionString uses it to decide whether to
        /// evaluate at all.
        /// </summary>
        public bool DoesStringContainVariableName(string input)
        {
            bool	res = false;
            String	itemName;

            input = input.ToLower();

            ICommandInterface root = this.FindCategoryRoot(ResultIDFactory.ParameterResultID);

            if (root != null)
            {
                ICommandInterface	theItem = null;

                IList			items = root as IList;

                foreach (IResultsComposite item in items)
                {
                    theItem = item as ICommandInterface;
                    if (theItem != null)
                    {
                        itemName = theItem.Name.ToLower();

                        if (input.IndexOf(itemName) >= 0)
                        {
                            res = true;
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Ensures an item composite with ItemID exists in CategoryID, adding the category first if
        /// needed. A new item records the category, ID, source object and multiple-value flag, and
        /// true is returned. For an existing item only the flag is overwritten and the return value
        /// is that new flag, so passing false there returns false. With no results root nothing
        /// happens and false is returned.
        /// </summary>
        public bool AddResultComposite(string CategoryID, Guid ItemID, Object SourceID, bool MultipleResultsFlag)
        {
            bool							res = false;
            Guid							nullID = ResultIDFactory.CreateNullGuid();
            IResultsComposite				newItem = null;

            if (m_ResultsRoot != null)
            {
                ICommandInterface						root = FindCategoryRoot(CategoryID);

                if (root == null)
                {
                    if (AddResultCategory(CategoryID))
                    {
                        root = FindCategoryRoot(CategoryID);
                    }
                }
                if (root == null)
                {
                    res = false;
                }
                else
                {
                    ICommandInterface						item = null;

                    if (!FindItemID(ItemID, root, out item))
                    {
                        newItem = new ResultsComposite();
                        if (newItem != null)
                        {
                            newItem.ResultsCategory = CategoryID;
                            newItem.ResultItemID = ItemID;
                            newItem.SourceItemID = SourceID;
                            newItem.SaveMultipleResults = MultipleResultsFlag;
                            item = newItem as ICommandInterface;
                            (root as IList).Add(item);
                            res = true;
                        }
                    }
                    else if (item != null)
                    {
                        newItem = item as IResultsComposite;
                        if (newItem != null)
                        {
                            res = newItem.SaveMultipleResults = MultipleResultsFlag;
                        }
                    }
                    else
                    {
                        res = false;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Removes the first item composite in the category whose ID equals ItemID, together with
        /// its values; false when there is no root, category or match.
        /// </summary>
        public bool ClearResultComposites(string CategoryID, Guid ItemID)
        {
            bool	res = false;

            if (this.m_ResultsRoot != null)
            {
                ICommandInterface root = FindCategoryRoot(CategoryID);
                if (root != null)
                {
                    IList items = root as IList;
                    for (int i = 0; i < items.Count; i++)
                    {
                        IResultsComposite comp = items[i] as IResultsComposite;
                        if (comp != null)
                        {
                            if (comp.ResultItemID.Equals(ItemID))
                            {
                                res = true;
                                items.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Looks up an item by category and ID; ResultItem is null whenever false is returned.
        /// </summary>
        public bool GetResultItem(string Category, Guid ItemID, out ICommandInterface ResultItem)
        {
            bool	res = false;
            ResultItem = null;

            ICommandInterface	root = FindCategoryRoot(Category);
            if (root != null)
            {
                if (FindItemID(ItemID, root, out ResultItem))
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// An empty category name works across every category, and the result then reflects only
        /// the last category visited. ClearCategoryItems gets false, so items are emptied but kept;
        /// when ResultIDFactory.IsNullGuid(itemID) holds, every item is emptied rather than one.
        /// </summary>
        public bool ClearResultItems(string Category, Guid itemID)
        {
            bool	res = false;

            if (Category.Length > 0)
            {
                ICommandInterface	root = FindCategoryRoot(Category);
                if (root == null)
                {
                    return false;
                }
                res = ClearCategoryItems(root, itemID, false);
            }
            else
            {
                if (this.m_ResultsRoot != null)
                {
                    IList	categoryList = m_ResultsRoot as IList;
                    foreach (ICommandInterface item in categoryList)
                    {
                        res = ClearCategoryItems(item, itemID, false);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Reports an item's SaveMultipleResults flag through MultipleFlag. Returns false, with the
        /// flag false, when the category or the case-insensitively named item is missing or the
        /// item is not a composite.
        /// </summary>
        public bool MultipleResults(string Category, string ItemName, out bool MultipleFlag)
        {
            bool	res = true;
            MultipleFlag = false;

            ICommandInterface	root = this.FindCategoryRoot(Category);
            if (root == null)
            {
                res = false;
            }
            else
            {
                ICommandInterface	item = null;

                this.FindItemByName(ItemName, root, out item);

                if (item == null)
                {
                    res = false;
                }

                IResultsComposite	composite = item as IResultsComposite;
                if (composite != null)
                {
                    MultipleFlag = composite.SaveMultipleResults;
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Evaluates only when the expression mentions a parameter name; otherwise, or when
        /// evaluation fails or gives null, the input comes back unchanged. A successful result is
        /// turned into text with ToString, so the caller always gets a string.
        /// </summary>
        public String ExpandExpressionString(String Expression)
        {
            string	res = Expression;

            if (this.DoesStringContainVariableName(Expression))
            {
                EquationParser.EvaluateEquation equationManager = new EquationParser.EvaluateEquation();
                Object equationResult = null;

                bool success = equationManager.Evaluate(this, Expression, ref equationResult);
                if (success && equationResult != null)
                {
                    res = equationResult.ToString();
                }
            }

            return res;
        }

        /// <summary>
        /// Always runs the parser, unlike ExpandExpressionString, and returns its raw object, or
        /// null when evaluation fails.
        /// </summary>
        public Object EvaluateExpression(string Expression)
        {
            EquationParser.EvaluateEquation equationManager = new EquationParser.EvaluateEquation();
            Object equationResult = null;
            if (equationManager.Evaluate(this, Expression, ref equationResult))
            {
                return equationResult;
            }
            return null;
        }

        /// <summary>
        /// Explicit accessors over the private delegate field, which both SetResultObject overloads
        /// invoke directly.
        /// </summary>
        public event ResultContextChangeHandler OnResultContextChangeHandler
        {
            add
            {
                m_OnResultContextChangeHandler += value;
            }
            remove
            {
                m_OnResultContextChangeHandler -= value;
            }
        }

        #endregion

        /// <summary>
        /// Finds the first item composite in a category whose ResultItemID equals ItemID; every
        /// entry in the category is iterated as an IResultsComposite.
        /// </summary>
        bool FindItemID(Guid ItemID, ICommandInterface CategoryRoot, out ICommandInterface ResultItem)
        {
            bool				res = false;
            ResultItem = null;

            if (CategoryRoot != null)
            {
                IList				items = CategoryRoot as IList;

                foreach (IResultsComposite item in items)
                {
                    if (item.ResultItemID.CompareTo(ItemID) == 0)
                    {
                        res = true;
                        ResultItem = item as ICommandInterface;
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Case-insensitive name lookup that lower-cases both sides; the first match wins, so of
        /// two items differing only in case, only the earlier one is ever found.
        /// </summary>
        bool FindItemByName(string ItemName, ICommandInterface CategoryRoot, out ICommandInterface ResultItem)
        {
            bool				res = false;
            string				name;
            string				targetName = ItemName.ToLower();

            ResultItem = null;

            if (CategoryRoot != null)
            {
                IList				items = CategoryRoot as IList;

                foreach (ICommandInterface item in items)
                {
                    name = item.Name.ToLower();

                    if (name.Equals(targetName))
                    {
                        res = true;
                        ResultItem = item;
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Empties the value lists of items in one category: every item when itemID is the null ID,
        /// otherwise the one with that ID; res is true if any item was emptied. Callers in this
        /// class pass false for Composite, so no item is removed here.
        /// </summary>
        bool ClearCategoryItems(ICommandInterface CategoryRoot, Guid itemID, bool Composite)
        {
            bool				res = false;
            bool				found = false;

            IList				items = CategoryRoot as IList;
            foreach (ICommandInterface item in items)
            {
                found = false;
                if (!ResultIDFactory.IsNullGuid(itemID))
                {
                    IResultsComposite	composite = item as IResultsComposite;
                    if (composite != null)
                    {
                        if (composite.ResultItemID.CompareTo(itemID) == 0)
                        {
                            found = true;
                        }
                    }
                }
                else
                {
                    found = true;
                }
                if (found)
                {
                    IList				result = item as IList;

                    result.Clear();
                    res = true;
                }
                if (Composite)
                {
                    if (found)
                    {
                        items.Remove(item);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Finds a category by its ResultsCategory using ==, an exact, case-sensitive ordinal
        /// match; null when there is no results root or no match.
        /// </summary>
        private ICommandInterface FindCategoryRoot(string Category)
        {
            ICommandInterface						root = null;

            if (m_ResultsRoot != null)
            {
                IList				categoryList = m_ResultsRoot as IList;

                foreach (IResultsComposite item in categoryList)
                {
                    if (item.ResultsCategory == Category)
                    {
                        root = item as ICommandInterface;
                        break;
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Finds the first item whose lower-cased name is a prefix of the lower-cased ItemName and
        /// which holds a ResultsLeaf at index 0. With items "w" and "width" stored in that order,
        /// ItemName "Width*2" matches "w" and StringLen is 1, so stored order decides between
        /// overlapping names. A matching item with no values is skipped.
        /// </summary>
        bool FindItemName(string ItemName, ICommandInterface CategoryRoot, out object ResultObject, out int StringLen)
        {
            string		lcaseName = ItemName.ToLower();
            string		lbaseName = "";
            string		testname = "";
            bool		found = false;

            ResultObject = null;
            StringLen = 0;

            if (CategoryRoot != null)
            {
                ResultsLeaf			resultItem = null;
                ICommandInterface theItem = null;

                IList				items = CategoryRoot as IList;

                foreach (IResultsComposite item in items)
                {
                    theItem = item as ICommandInterface;
                    if (theItem != null)
                    {
                        // The length guard keeps the Substring call inside ItemName.
                        if (lcaseName.Length >= theItem.Name.Length)
                        {
                            lbaseName = theItem.Name.ToLower();
                            testname = lcaseName.Substring(0, lbaseName.Length);
                            if (lbaseName.Equals(testname))
                            {
                                IList results = theItem as IList;

                                if (results != null && results.Count > 0)
                                {
                                    // Only the first stored value is returned, which is the oldest
                                    // for a multiple-value item.
                                    resultItem = results[0] as ResultsLeaf;
                                    if (resultItem != null)
                                    {
                                        ResultObject = resultItem.ResultItem;
                                        StringLen = lbaseName.Length;
                                        found = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return found;
        }
    }
}
