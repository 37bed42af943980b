/*
 * Declares the signature of IResultContext's change event: category, item ID, name and event
 * arguments.
 */
using System;

namespace CommandInterfaces
{
	public delegate void ResultContextChangeHandler(string Category, Guid ItemID, string Name, NorleriaDefines.ChangeEventArgs e);
}
