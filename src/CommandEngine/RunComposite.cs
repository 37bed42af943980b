using System;
using System.Collections;
using CommandInterfaces;
using CommandEngine.Properties;

namespace CommandEngine
{
	/// <summary>
	/// RunComposite is a helper class to aid in the process of running
	/// a composite command. 
	/// </summary>
	public class RunComposite
	{
		public RunComposite()
		{
		}

		/// <summary>
		/// Runs SubComponents one step per loop until the list ends, the context cancels, or
		/// StopOnError sees an error.
		/// </summary>
		public void Run(RunModes Mode, IAppContext AppContext, ArrayList SubComponents, bool StopOnError)
		{
			string LevelName;
			bool SingleStep = false;
			bool TakeNextStep = true;
			int CurrentErrorCount = 0;
			int ComponentIndex = 0;
			int MaxErrorCount = 0;
			bool MoreSteps = true;
			ICommandErrors CommandErrors = AppContext.MacroContext.ErrorStore;
			if (CommandErrors != null)
			{
				// Seeded with the errors already in the store, so only errors added during this
				// run send the ERROR notice.
				CommandErrors.GetNumRuntimeErrors(ref MaxErrorCount);
			}

			while (MoreSteps && TakeNextStep)
			{
				// Check for a pause or a cancel from external sources first.
				AppContext.MacroContext.ContinueExecute(ref MoreSteps);
				if (MoreSteps)
				{
					// The direction is read again before every step, so a run can turn round part
					// way through.
					if (AppContext.MacroContext.RunForward)
					{
						TakeNextStep = StepForward(Mode, AppContext, SubComponents, ref ComponentIndex);
					}
					else
					{
						TakeNextStep = StepBackward(Mode, AppContext, SubComponents, ref ComponentIndex);
					}

					if (CommandErrors != null)
					{
						CommandErrors.GetNumRuntimeErrors(ref CurrentErrorCount);
						if (CurrentErrorCount > MaxErrorCount)
						{
							// When a new error is added, let the user know by sending an arbitrary node name "ERROR".
							MaxErrorCount = CurrentErrorCount;
							if (AppContext.MacroContext.ProgressNotify != null)
							{
								LevelName = Resources.ERROR_STRING;
								AppContext.MacroContext.ProgressNotify.StartItem(AppContext, LevelName);
							}
						}

						// Each sub component that executes will also be able to send back the number of errors.
						// You can stop on errors here if required.
						if (StopOnError && CurrentErrorCount > 0)
						{
							MoreSteps = false;
						}
					}
					SingleStep = AppContext.MacroContext.SingleStep;
					if (SingleStep)
					{
						// Set after each step while single stepping is on.
						AppContext.MacroContext.RunState = RunStates.STEPMODE;
					}
				}
			}
		}

		/// <summary>
		/// General Utility for compositing. Performs a step of the steps stored in a list of components.
		/// </summary>
		/// <param name="Mode"></param>
		/// <param name="AppContext"></param>
		/// <param name="SubComponents"></param>
		/// <param name="ComponentIndex"></param>
		/// <returns></returns>
		private bool StepForward(RunModes Mode, IAppContext AppContext, ArrayList SubComponents, ref int ComponentIndex)
		{
			// Loops through each component. makes each component run and also
			// keep track of where we are in the list. ONE step at a time.
			bool isBeforeEnd = true;
			ICommandInterface TestComponent = null;

			int Count = SubComponents.Count;

			if (ComponentIndex >= Count)
			{
				isBeforeEnd = false;
			}
			// An empty list or an index at the end runs nothing and returns false.
			if (isBeforeEnd)
			{
				TestComponent = SubComponents[ComponentIndex] as ICommandInterface;
				ComponentIndex++;
				if (AppContext.MacroContext.ProgressNotify != null)
				{
					string LevelName = TestComponent.Name;
					AppContext.MacroContext.ProgressNotify.StartItem(this, LevelName);
				}
				TestComponent.Run(Mode, AppContext);
				// Returns false once the last component has run, which ends the caller's loop.
				if (ComponentIndex >= Count)
				{
					isBeforeEnd = false;
				}
			}
			return isBeforeEnd;
		}

		private bool StepBackward(RunModes Mode, IAppContext AppContext, ArrayList SubComponents, ref int ComponentIndex)
		{
			bool isAfterBegin = true;
			ICommandInterface TestComponent = null;

			// Loops through each component. makes each component run and also
			// keep track of where we are in the list. ONE step at a time.

			int Count = SubComponents.Count;

			// Decrements first, so the index points at the last component stepped forward. For
			// example, with 3 components and an index of 3, backward steps announce 2, 1 and 0.
			ComponentIndex--;
			if (ComponentIndex < 0)
			{
				isAfterBegin = false;
			}
			if (isAfterBegin)
			{
				TestComponent = SubComponents[ComponentIndex] as ICommandInterface;
				if (AppContext.MacroContext.ProgressNotify != null)
				{
					string LocalName = TestComponent.Name;
					string UndoText = Resources.UNDO_STRING;
					AppContext.MacroContext.ProgressNotify.StartItem(this, UndoText + " " + LocalName);
				}
			}
			// Reaching index 0 ends backward stepping after that component has been announced.
			if (ComponentIndex == 0)
			{
				isAfterBegin = false;
			}
			return isAfterBegin;
		}
	}

}
