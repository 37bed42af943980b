/*
 * Runs the workflow Root[A, FailB, C] and checks progress calls, results and run state for a plain
 * run, a run stopped by the first error, single-stepping on another thread driven through
 * RunState, and a threaded run whose progress is posted to the caller's SynchronizationContext.
 * FailB counts an error, after which an extra "StartItem Error" item is reported.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommandInterfaces;
using Xunit;

namespace CommandEngine.Tests
{
	public class RunTests
	{
		const string Workflow = "<COMMAND CLASS=\"TestComposite\" NAME=\"Root\"><COMMAND CLASS=\"TestStep\" NAME=\"A\"/>"
			+ "<COMMAND CLASS=\"TestStep\" NAME=\"FailB\"/><COMMAND CLASS=\"TestStep\" NAME=\"C\"/></COMMAND>";

		static CommandContext NewWorkflow(out AppContext App, out TestNotify Notify)
		{
			CommandContext Context = Wiring.NewContext(out App);
			Context.WorkflowRoot = Context.CreateInitializedCommand(Workflow);
			Notify = (TestNotify)Context.ProgressNotify;
			return Context;
		}

		[Fact]
		public void RunExecutesEachStepInOrderAndReportsProgress()
		{
			AppContext App;
			TestNotify Notify;
			CommandContext Context = NewWorkflow(out App, out Notify);
			Context.SetResultObject("Steps", "Old", 1);

			// With the first flag true the asserts follow the call directly, as the run has ended;
			// the second reaches StartRun and clears the earlier result Old.
			Assert.True(Context.Run(RunModes.NORMAL, true, true, App));

			// No item is reported for Root itself, and the error item follows FailB before C
			// starts.
			Assert.Equal(new[] { "StartRun True", "StartItem A", "StartItem FailB", "StartItem Error", "StartItem C", "EndRun" }, Notify.Lines());
			Assert.Equal("C", Context.GetResultObject("Steps", "C"));
			Assert.Null(Context.GetResultObject("Steps", "Old"));
			Assert.Equal(RunStates.NOTRUNNING, Context.RunState);
		}

		[Fact]
		public void StopOnErrorEndsTheRunAfterTheFirstError()
		{
			AppContext App;
			TestNotify Notify;
			CommandContext Context = NewWorkflow(out App, out Notify);
			((TestComposite)Context.WorkflowRoot).StopOnError = true;

			// StopOnError ends the run right after the error item, so C never stores its result.
			Context.Run(RunModes.NORMAL, true, false, App);

			Assert.Equal(new[] { "StartRun False", "StartItem A", "StartItem FailB", "StartItem Error", "EndRun" }, Notify.Lines());
			Assert.Null(Context.GetResultObject("Steps", "C"));
		}

		[Fact]
		public void SingleStepOnAThreadWaitsForEachStepRequest()
		{
			AppContext App;
			TestNotify Notify;
			CommandContext Context = NewWorkflow(out App, out Notify);
			Context.SingleStep = true;

			// With the first flag false the call returns before the steps run; the test then waits
			// on RunState and on Ended.
			Context.Run(RunModes.NORMAL, false, false, App);

			// Each pause comes after one more step: A, then FailB. The sleep gives a step that ran
			// too early time to show in the count, and SINGLE_STEP_REQ releases the next step; C
			// then runs to the end.
			for (int Step = 1; Step < 3; Step++)
			{
				Assert.True(SpinWait.SpinUntil(() => Context.RunState == RunStates.SINGLE_STEP_PAUSE, 10000));
				Thread.Sleep(300);
				Assert.Equal(Step, Context.GetListOfResultNames("Steps").Count);
				Context.RunState = RunStates.SINGLE_STEP_REQ;
			}
			Assert.True(Notify.Ended.WaitOne(10000));
			Assert.Equal(new[] { "A", "FailB", "C" }, Context.GetListOfResultNames("Steps"));
		}

		[Fact]
		public void ProgressBaseRelaysEachCallDirectly()
		{
			TestNotify Notify = new TestNotify();
			CommandProgressBase Progress = new CommandProgressBase(Notify);

			Progress.StartRun(null, true);
			Progress.StartItem(null, "Item");
			Progress.UpdateItem("Text", false);
			Progress.IncrementIndentLevel();
			Progress.DecrementIndentLevel();
			Progress.ClearProgressText();
			Progress.PrintReport(true);
			Progress.EndRun(null);

			Assert.Equal(new[] { "StartRun True", "StartItem Item", "UpdateItem Text False", "IncrementIndentLevel",
				"DecrementIndentLevel", "ClearProgressText", "PrintReport True", "EndRun" }, Notify.Lines());
		}

		[Fact]
		public void ThreadedRunPostsProgressThroughTheCallersContext()
		{
			// The queue is made current on the test thread before the contexts are built, and the
			// previous context is restored in finally.
			SynchronizationContext Previous = SynchronizationContext.Current;
			QueueContext Queue = new QueueContext();
			SynchronizationContext.SetSynchronizationContext(Queue);
			try
			{
				AppContext App;
				TestNotify Notify;
				CommandContext Context = NewWorkflow(out App, out Notify);
				Context.ProgressNotify = new CommandProgressBase(Notify);

				Context.Run(RunModes.NORMAL, false, false, App);

				// Six posts, one for each expected line, and none delivered until RunAll.
				Assert.True(SpinWait.SpinUntil(() => Queue.Count == 6, 10000));
				Assert.Empty(Notify.Lines());
				Queue.RunAll();
				Assert.Equal(new[] { "StartRun False", "StartItem A", "StartItem FailB", "StartItem Error", "StartItem C", "EndRun" }, Notify.Lines());
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(Previous);
			}
		}

		// Holds what is posted to it until the test runs it.
		class QueueContext : SynchronizationContext
		{
			List<Action> m_Posted = new List<Action>();

			public int Count
			{
				get { lock (m_Posted) { return m_Posted.Count; } }
			}

			/// <summary>
			/// Holds the callback instead of running it, so the test decides when progress is
			/// delivered.
			/// </summary>
			public override void Post(SendOrPostCallback Callback, object State)
			{
				lock (m_Posted)
				{
					m_Posted.Add(() => Callback(State));
				}
			}

			public void RunAll()
			{
				lock (m_Posted)
				{
					m_Posted.ForEach(Posted => Posted());
				}
			}
		}
	}
}
