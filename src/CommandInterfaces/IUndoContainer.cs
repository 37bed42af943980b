/*
 * Declares an undo container that is known only by its name.
 */
namespace CommandInterfaces
{
	public interface IUndoContainer
	{
		string UndoContainerName { get; }
	}
}
