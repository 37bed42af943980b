/*
 * Declares a result item's source, ID, category and multiple-results flag.
 */
using System;

namespace CommandInterfaces
{
	public interface IResultsComposite
	{
		object SourceItemID { get; set; }
		Guid ResultItemID { get; set; }
		string ResultsCategory { get; set; }
		bool SaveMultipleResults { get; set; }
	}
}
