namespace CommandInterfaces
{
	public enum RunStates
	{
		NOTRUNNING,
		RUNNING,
		STEPMODE,
		SINGLE_STEP_REQ,
		// DoRunAllCommands sets RUNNING and ContinueExecute reads RUN_RUNNING: one state.
		RUN_RUNNING = RUNNING,
		// RunComposite pauses in STEPMODE and ContinueExecute waits while SINGLE_STEP_PAUSE: one state.
		SINGLE_STEP_PAUSE = STEPMODE
	}
}
