/*
 * Forwards progress notifications to a wrapped ICommandProgressNotify, either inline on the
 * calling thread or, once SetupThreadSafeOperation has created an AsyncOperation, by posting each
 * call to the synchronization context captured at that moment. Each public method packs its
 * arguments (a MultiPostItems bag when there are two) and hands them to a matching Post method,
 * which unpacks them and calls the wrapped notifier if it is not null. Call
 * SetupThreadSafeOperation on the thread that should receive the notifications, before worker
 * threads start reporting progress.
 */
using System;
using CommandInterfaces;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

namespace CommandEngine
{
	public class CommandProgressBase : ICommandProgressNotify, IProgressThreadSetup
	{
		ICommandProgressNotify m_CommandProgressNotify;
		/// <summary>
		/// Null until SetupThreadSafeOperation runs; while it is null, every notification runs
		/// synchronously on the caller's thread.
		/// </summary>
		AsyncOperation m_AsyncOp;

		public CommandProgressBase(ICommandProgressNotify CommandProgressNotify)
		{
			m_CommandProgressNotify = CommandProgressNotify;
		}

		public void SetupThreadSafeOperation()
		{
			// CreateOperation captures the SynchronizationContext current on this thread, so later
			// Posts run there; on a Windows Forms UI thread they are queued to its message loop.
			m_AsyncOp = AsyncOperationManager.CreateOperation(Guid.NewGuid());
		}

		public void CloseThreadSafeOperation()
		{
		}

		public bool ClearProgressText()
		{
			bool Success = true;

			if (m_AsyncOp != null)
			{
				// Post queues the call and returns without waiting, so Success reports only that
				// the call was handed off, not how the wrapped notifier handled it.
				m_AsyncOp.Post(new SendOrPostCallback(ClearProgressTextPost), null);
			}
			else
			{
				ClearProgressTextPost(null);
			}

			return Success;
		}

		public bool DecrementIndentLevel()
		{
			bool Success = true;

			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(DecrementIndentLevelPost), null);
			}
			else
			{
				DecrementIndentLevelPost(null);
			}

			return Success;
		}

		public bool EndRun(object Runtime)
		{
			bool Success = true;

			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(EndRunPost), Runtime);
			}
			else
			{
				EndRunPost(Runtime);
			}


			return Success;
		}

		public bool IncrementIndentLevel()
		{
			bool Success = true;

			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(IncrementIndentLevelPost), null);
			}
			else
			{
				IncrementIndentLevelPost(null);
			}

			return Success;
		}

		public bool PrintReport(bool Prompt)
		{
			bool Success = true;

			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(PrintReportPost), Prompt);
			}
			else
			{
				PrintReportPost(Prompt);
			}

			return Success;
		}

		/// <summary>
		/// RuntimeForm is read and written directly on the wrapped notifier rather than posted, and
		/// it throws as soon as posting is set up.
		/// </summary>
		public Form RuntimeForm
		{
			get
			{
				if (m_AsyncOp != null)
				{
					throw new Exception("The method or operation is not implemented.");
				}

				return m_CommandProgressNotify.RuntimeForm;
			}
			set
			{
				if (m_AsyncOp != null)
				{
					throw new Exception("The method or operation is not implemented.");
				}

				m_CommandProgressNotify.RuntimeForm = value;
			}
		}

		public bool StartItem(object Runtime, string UpdateText)
		{
			bool Success = true;

			// SendOrPostCallback carries a single object, so both arguments travel in one bag; a
			// new bag per call keeps calls still waiting in the queue from sharing state.
			MultiPostItems Items = new MultiPostItems();
			Items.Runtime = Runtime;
			Items.Text = UpdateText;
			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(StartItemPost), Items);
			}
			else
			{
				StartItemPost(Items);
			}

			return Success;
		}

		public bool StartRun(object Runtime, bool ClearResult)
		{
			bool Success = true;

			MultiPostItems Items = new MultiPostItems();
			Items.Runtime = Runtime;
			Items.BoolItem = ClearResult;
			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(StartRunPost), Items);
			}
			else
			{
				StartRunPost(Items);
			}
			return Success;
		}

		public bool UpdateItem(string UpdateText, bool NewLine)
		{
			bool Success = true;

			MultiPostItems Items = new MultiPostItems();
			Items.Text = UpdateText;
			Items.BoolItem = NewLine;
			if (m_AsyncOp != null)
			{
				m_AsyncOp.Post(new SendOrPostCallback(UpdateItemPost), Items);
			}
			else
			{
				UpdateItemPost(Items);
			}
			return Success;
		}

		/// <summary>
		/// BoolItem means ClearResult for StartRun and NewLine for UpdateItem; Text starts as an
		/// empty string when a caller does not set it.
		/// </summary>
		class MultiPostItems
		{
			public object Runtime;
			public String Text = "";
			public bool BoolItem;

			public MultiPostItems()
			{
			}

		}

		/// <summary>
		/// The argument is ignored; it is there only to fit the SendOrPostCallback signature, like
		/// the other parameterless Post methods.
		/// </summary>
		private void ClearProgressTextPost(object AnObject)
		{
			if (m_CommandProgressNotify != null)
			{
				m_CommandProgressNotify.ClearProgressText();
			}
		}

		private void DecrementIndentLevelPost(object AnObject)
		{
			if (m_CommandProgressNotify != null)
			{
				m_CommandProgressNotify.DecrementIndentLevel();
			}
		}

		public void EndRunPost(object Runtime)
		{
			if (m_CommandProgressNotify != null)
			{
				m_CommandProgressNotify.EndRun(Runtime);
			}
		}
		private void IncrementIndentLevelPost(object AnObject)
		{
			if (m_CommandProgressNotify != null)
			{
				m_CommandProgressNotify.IncrementIndentLevel();
			}
		}

		public void PrintReportPost(object AnObject)
		{
			// Prompt arrives boxed as object; if the state is not a bool, nothing is called
			// instead of throwing on the cast.
			if (m_CommandProgressNotify != null && AnObject is bool)
			{
				bool Prompt = (bool)AnObject;
				m_CommandProgressNotify.PrintReport(Prompt);
			}
		}

		public void StartItemPost(object AnObject)
		{
			// If the state is not a MultiPostItems, the call is dropped, so a mismatched payload
			// cannot reach the wrapped notifier.
			if (m_CommandProgressNotify != null && AnObject is MultiPostItems)
			{
				MultiPostItems Items = AnObject as MultiPostItems;
				m_CommandProgressNotify.StartItem(Items.Runtime, Items.Text);
			}
		}

		public void StartRunPost(object AnObject)
		{
			if (m_CommandProgressNotify != null && AnObject is MultiPostItems)
			{
				MultiPostItems Items = AnObject as MultiPostItems;
				m_CommandProgressNotify.StartRun(Items.Runtime, Items.BoolItem);
			}
		}

		public void UpdateItemPost(object AnObject)
		{
			if (m_CommandProgressNotify != null && AnObject is MultiPostItems)
			{
				MultiPostItems Items = AnObject as MultiPostItems;
				m_CommandProgressNotify.UpdateItem(Items.Text, Items.BoolItem);
			}
		}


	}
}
