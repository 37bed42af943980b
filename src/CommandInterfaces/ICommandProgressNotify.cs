/*
 * Declares the callbacks that report a run's start, each step, text updates and end, along with
 * indenting, clearing text and printing a report. Every callback returns a bool.
 */
using System.Windows.Forms;

namespace CommandInterfaces
{
	public interface ICommandProgressNotify
	{
		Form RuntimeForm { get; set; }

		bool ClearProgressText();
		bool DecrementIndentLevel();
		bool EndRun(object Runtime);
		bool IncrementIndentLevel();
		bool PrintReport(bool Prompt);
		bool StartItem(object Runtime, string UpdateText);
		bool StartRun(object Runtime, bool ClearResult);
		bool UpdateItem(string UpdateText, bool NewLine);
	}
}
