/*
 * Declares the workflow runner. It holds the root and current command trees, the run state and
 * stepping flags, and progress reporting. It also has factories that build commands from a class
 * name or from XML text. Program builds WorkflowRoot with CreateInitializedCommand and then calls
 * Run.
 */
using System;

namespace CommandInterfaces
{
	public interface IMacroContext
	{
		ICommandInterface WorkflowRoot { get; set; }
		ICommandInterface CurrentRoot { get; set; }
		ICommandErrors ErrorStore { get; set; }
		RunStates RunState { get; set; }
		bool SingleStep { get; set; }
		bool RunForward { get; set; }
		DateTime RunStartTime { get; }
		string CommandName { get; set; }
		ICommandProgressNotify ProgressNotify { get; set; }

		ICommandInterface CreateNewCommand(string CommandName);
		/// <summary>
		/// The text Program passes here is a COMMAND element with CLASS and NAME attributes and
		/// nested COMMAND children.
		/// </summary>
		ICommandInterface CreateInitializedCommand(string CommandXMLText);
		ICommandFormEditor CreateFormEditorForCommand(string CommandName);
		ICommandEditDialog CreateDialogEditorForCommand(string CommandName);
		bool Run(RunModes Mode, bool Synchronous, bool ClearResult, IAppContext AppContext);
		bool Run(RunModes Mode, IAppContext AppContext);
		bool ContinueExecute(ref bool Continue);
	}
}
