// The caller's part of the library, as a program wires it: command plug-ins, editors, a proxy,
// a progress notify, an error store and containers.
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using BaseCommandObject;
using CommandEngine;
using CommandInterfaces;
using NorleriaDefines;

namespace CommandEngine.Tests
{
	/// <summary>
	/// A composite command: Execute hands itself and its StopOnError flag to RunComposite and
	/// reports true whatever its sub-commands do.
	/// </summary>
	[NorleriaPlugin]
	public class TestComposite : BaseCommandObj
	{
		public bool StopOnError;

		public override ICommandInterface CreateNewObject()
		{
			return new TestComposite();
		}

		/// <summary>
		/// Called by BaseCommandObj.Clone after the name and sub-commands are copied; the cast
		/// means NewObject must come from this class's CreateNewObject.
		/// </summary>
		public override void CopyMembers(ICommandInterface NewObject)
		{
			((TestComposite)NewObject).StopOnError = StopOnError;
		}

		protected override bool Execute(RunModes Mode, IAppContext AppContext)
		{
			new RunComposite().Run(Mode, AppContext, this, StopOnError);
			return true;
		}
	}

	// Stores its name under "Steps"; a step whose name starts with "Fail" adds an error.
	[NorleriaPlugin]
	public class TestStep : BaseCommandObj
	{
		public override ICommandInterface CreateNewObject()
		{
			return new TestStep();
		}

		public override void CopyMembers(ICommandInterface NewObject)
		{
		}

		/// <summary>
		/// The error is counted before the result is stored, and the cast needs the macro context's
		/// ErrorStore to be a TestErrors, as Wiring.NewContext sets it.
		/// </summary>
		protected override bool Execute(RunModes Mode, IAppContext AppContext)
		{
			if (Name.StartsWith("Fail"))
			{
				((TestErrors)AppContext.MacroContext.ErrorStore).Count++;
			}
			// Name is both the result name and its value, so the run tests read step C back as "C"
			// from category "Steps".
			return AppContext.ResultContext.SetResultObject("Steps", Name, Name);
		}
	}

	/// <summary>
	/// Also ICreateAble, so the editor handed out can be a fresh copy; CommandTests expects it not
	/// to be the registered instance.
	/// </summary>
	[NorleriaPlugin]
	public class TestFormEditor : ICommandFormEditor, ICreateAble
	{
		public List<string> SupportedCommands()
		{
			return new List<string> { "TestStep", "TestComposite" };
		}

		public object Clone()
		{
			return new TestFormEditor();
		}

		public object CreateNewObject()
		{
			return new TestFormEditor();
		}
	}

	/// <summary>
	/// Not ICreateAble, and CommandTests expects the registered instance itself back as the dialog
	/// editor for TestStep.
	/// </summary>
	[NorleriaPlugin]
	public class TestDialogEditor : ICommandEditDialog
	{
		public List<string> SupportedCommands()
		{
			return new List<string> { "TestStep" };
		}
	}

	// Hands out a form editor (not a dialog) for TestComposite.
	[NorleriaPlugin]
	public class TestProxy : INorleriaPluginProxy
	{
		public List<string> SupportedCommands()
		{
			return new List<string> { "TestComposite" };
		}

		public object CreateObject()
		{
			return new ProxiedEditor();
		}
	}

	/// <summary>
	/// Has no [NorleriaPlugin], so the registry never holds it and it is reached only through
	/// TestProxy.
	/// </summary>
	public class ProxiedEditor : ICommandFormEditor
	{
		public List<string> SupportedCommands()
		{
			return new List<string>();
		}
	}

	/// <summary>
	/// Records every progress call as a line so tests can compare the order of calls; Ended lets a
	/// test wait for a run on another thread to finish.
	/// </summary>
	public class TestNotify : ICommandProgressNotify
	{
		public List<string> Log = new List<string>();
		public ManualResetEvent Ended = new ManualResetEvent(false);

		public Form RuntimeForm { get; set; }

		/// <summary>
		/// Locked because a threaded run adds lines from its own thread while the test reads them.
		/// </summary>
		void Add(string Line)
		{
			lock (Log)
			{
				Log.Add(Line);
			}
		}

		public string[] Lines()
		{
			lock (Log)
			{
				return Log.ToArray();
			}
		}

		public bool ClearProgressText() { Add("ClearProgressText"); return true; }
		public bool DecrementIndentLevel() { Add("DecrementIndentLevel"); return true; }
		/// <summary>
		/// Ended is set after the line is added, so a waiter finds "EndRun" in Lines.
		/// </summary>
		public bool EndRun(object Runtime) { Add("EndRun"); Ended.Set(); return true; }
		public bool IncrementIndentLevel() { Add("IncrementIndentLevel"); return true; }
		public bool PrintReport(bool Prompt) { Add("PrintReport " + Prompt); return true; }
		public bool StartItem(object Runtime, string UpdateText) { Add("StartItem " + UpdateText); return true; }
		public bool StartRun(object Runtime, bool ClearResult) { Add("StartRun " + ClearResult); return true; }
		public bool UpdateItem(string UpdateText, bool NewLine) { Add("UpdateItem " + UpdateText + " " + NewLine); return true; }
	}

	public class TestErrors : ICommandErrors
	{
		public int Count;

		public bool GetNumRuntimeErrors(ref int Count)
		{
			Count = this.Count;
			return true;
		}
	}

	public class TestContainer : IDataContainer, IUndoContainer
	{
		public TestContainer(string Name)
		{
			ContainerName = Name;
		}

		public string ContainerName { get; private set; }
		public string UndoContainerName { get { return ContainerName; } }
	}

	/// <summary>
	/// Sets the application's hidden data value; ContextTests passes a temporary folder and expects
	/// the persisted file in it.
	/// </summary>
	public class TestAppContext : AppContext
	{
		public TestAppContext(string UserHiddenData)
		{
			m_ApplicationUserHiddenData = UserHiddenData;
		}
	}

	static class Wiring
	{
		// A CommandContext and an AppContext wired as a caller wires them.
		public static CommandContext NewContext(out AppContext App)
		{
			CommandContext Context = new CommandContext();
			Context.ResultsRoot = new ResultsComposite();
			Context.ErrorStore = new TestErrors();
			Context.ProgressNotify = new TestNotify();
			App = new AppContext();
			// The one CommandContext is handed in three times, and ContextTests expects it back as
			// the macro, result and container context.
			App.Initialize(Context, Context, Context, null);
			return Context;
		}
	}
}
