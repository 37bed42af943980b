/*
 * Declares a stored result value together with its system time.
 */
using System;

namespace CommandInterfaces
{
	public interface IResultsLeaf
	{
		DateTime SystemTime { get; set; }
		object ResultItem { get; set; }
	}
}
