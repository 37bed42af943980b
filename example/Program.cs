// The library's one short example: a program that wires CommandEngine as a caller does and runs a workflow
// of its own two command plug-ins.
using System;
using System.IO;
using System.Windows.Forms;
using BaseCommandObject;
using CommandEngine;
using CommandInterfaces;
using NorleriaDefines;
using NorleriaUtilities;

namespace Example
{
	// Runs its sub-commands in order, stopping at the first error.
	[NorleriaPlugin]
	public class Sequence : BaseCommandObj
	{
		/// <summary>
		/// BaseCommandObj.Clone calls this for the fresh copy, then sets the copy's name and
		/// sub-commands; Sequence has no other state, so CopyMembers is empty.
		/// </summary>
		public override ICommandInterface CreateNewObject()
		{
			return new Sequence();
		}

		public override void CopyMembers(ICommandInterface NewObject)
		{
		}

		protected override bool Execute(RunModes Mode, IAppContext AppContext)
		{
			// Hands this command, whose list items are its sub-commands, to RunComposite to run
			// them.
			new RunComposite().Run(Mode, AppContext, this, true);
			return true;
		}
	}

	// Its name is an expression: stores the expression's value under that name in the "Results" category.
	[NorleriaPlugin]
	public class Compute : BaseCommandObj
	{
		public override ICommandInterface CreateNewObject()
		{
			return new Compute();
		}

		public override void CopyMembers(ICommandInterface NewObject)
		{
		}

		protected override bool Execute(RunModes Mode, IAppContext AppContext)
		{
			// The name serves both as the expression and as the key of its result, so "Gain*2" is
			// stored under "Gain*2" in Results. The command succeeds only if SetResultObject does.
			return AppContext.ResultContext.SetResultObject("Results", Name, AppContext.ResultContext.EvaluateExpression(Name));
		}
	}

	/// <summary>
	/// Writes the run start, each step, updates and the run end to the console. Indenting, clearing
	/// and report printing do nothing, and every method returns true.
	/// </summary>
	class ConsoleProgress : ICommandProgressNotify
	{
		public Form RuntimeForm { get; set; }

		public bool StartRun(object Runtime, bool ClearResult) { Console.WriteLine("Start run"); return true; }
		public bool StartItem(object Runtime, string UpdateText) { Console.WriteLine("  Step: " + UpdateText); return true; }
		public bool UpdateItem(string UpdateText, bool NewLine) { Console.WriteLine("  " + UpdateText); return true; }
		public bool EndRun(object Runtime) { Console.WriteLine("End run"); return true; }
		public bool ClearProgressText() { return true; }
		public bool IncrementIndentLevel() { return true; }
		public bool DecrementIndentLevel() { return true; }
		public bool PrintReport(bool Prompt) { return true; }
	}

	class ExampleAppContext : CommandEngine.AppContext
	{
		public ExampleAppContext()
		{
			m_ApplicationName = "Example";
			// The folder path ends with a separator so a file name can be appended directly, as
			// Main does when printing where the run count is kept.
			m_ApplicationUserHiddenData = Path.Combine(Path.GetTempPath(), "CommandEngineExample") + Path.DirectorySeparatorChar;
		}
	}

	static class Program
	{
		const string Workflow = "<COMMAND CLASS=\"Sequence\" NAME=\"Demo\">"
			+ "<COMMAND CLASS=\"Compute\" NAME=\"Gain*2\"/><COMMAND CLASS=\"Compute\" NAME=\"(Gain+Offset)/2\"/></COMMAND>";

		static void Main()
		{
			ExampleAppContext App = new ExampleAppContext();
			// CreateDirectory also succeeds when the folder already exists, so every run can call
			// it.
			Directory.CreateDirectory(App.ApplicationUserHiddenData);
			CommandContext Context = new CommandContext();
			Context.ResultsRoot = new ResultsComposite();
			Context.ProgressNotify = new ConsoleProgress();
			App.Initialize(Context, Context, Context, null);
			// The cast throws InvalidCastException if the persisted context does not implement
			// IPlugInInitializeInterface; the same object is shut down at the end of Main.
			IPlugInInitializeInterface Persisted = (IPlugInInitializeInterface)App.Persisted;
			Persisted.InitializeBeforeSystemRunning(App);

			int Runs;
			// When no count is stored yet, TryGetValue leaves Runs at 0, so the first run prints
			// run number 1.
			App.Persisted.Ints.TryGetValue("Runs", out Runs);
			App.Persisted.Ints["Runs"] = Runs + 1;
			Console.WriteLine("Run number " + (Runs + 1) + " (counted in " + App.ApplicationUserHiddenData + "AppContextPersisted.xml)");

			// These are the variables that the workflow's expressions name.
			Context.SetResultObject(ResultIDFactory.ParameterResultID, "Gain", 1.5);
			Context.SetResultObject(ResultIDFactory.ParameterResultID, "Offset", 4);
			Context.WorkflowRoot = Context.CreateInitializedCommand(Workflow);
			Context.Run(RunModes.NORMAL, true, false, App);

			Console.WriteLine("Results:");
			foreach (string Name in Context.GetListOfResultNames("Results"))
			{
				Console.WriteLine("  " + Name + " = " + Context.GetResultObject("Results", Name));
			}
			Persisted.ShutDownAfterSystemStopped(App);
		}
	}
}
