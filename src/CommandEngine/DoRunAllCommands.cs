/*
 * Runs a macro context once, from start to end, optionally clearing its results first and
 * bracketing the run with StartRun and EndRun progress notifications. Call Initialize before
 * RunCommands; RunCommands takes and ignores an object argument, so it fits a
 * ParameterizedThreadStart.
 */
using System;
using System.Threading;
using CommandInterfaces;
using NorleriaUtilities;

namespace CommandEngine
{
	/// <summary>
	/// A small helper class to make is easy to start a run on a macro like object or a composite.
	/// </summary>
	class DoRunAllCommands
	{
		private RunModes m_Mode;
		private IMacroContext m_MacroContext;
		private IResultContext m_ResultContext;
		private AppContext m_AppContext;
		private ICommandProgressNotify m_ProgressNotify;
		private bool m_ClearResult;
		private bool m_RunAsThread;

		public DoRunAllCommands()
		{
		}

		public bool Initialize(IMacroContext MacroContext, IAppContext TheAppContext, RunModes Mode, bool ClearResult)
		{
			m_MacroContext = MacroContext;
			m_ProgressNotify = MacroContext.ProgressNotify;
			// Results are cleared only when the macro context also implements IResultContext;
			// otherwise m_ResultContext stays null and clearing is skipped.
			if (MacroContext is IResultContext)
			{
				m_ResultContext = MacroContext as IResultContext;
			}
			// The as cast leaves m_AppContext null when the supplied context is not an AppContext.
			m_AppContext = TheAppContext as AppContext;
			m_Mode = Mode;
			m_ClearResult = ClearResult;

			return true;
		}

		public bool RunAsThread
		{
			get
			{
				return m_RunAsThread;
			}
			set
			{
				m_RunAsThread = value;
			}
		}

		public void RunCommands(object AnObject)
		{
			if (m_RunAsThread)
			{
				// A worker thread's UI culture is set to match its culture, so resource lookups on
				// it follow that culture.
				Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
			}

			// A run starts only from NOTRUNNING; a call made while the context is running or
			// paused does nothing.
			if (m_MacroContext != null && m_MacroContext.RunState == RunStates.NOTRUNNING)
			{
				string AssociatedNodeName = "";
				Guid associatedNodeID = ResultIDFactory.CreateNullGuid();
				m_MacroContext.RunState = RunStates.RUNNING;
				if (m_ResultContext != null && m_ClearResult)
				{
					m_ResultContext.ClearResultItems(AssociatedNodeName, associatedNodeID);
				}
				if (m_ProgressNotify != null)
				{
					m_ProgressNotify.StartRun(this, m_ClearResult);
				}
				m_MacroContext.Run(m_Mode, m_AppContext);
				m_MacroContext.RunState = RunStates.NOTRUNNING;
				if (m_ProgressNotify != null)
				{
					m_ProgressNotify.EndRun(this);
				}
			}
		}
	}
}
