/*
 * Declares a data container that is known only by its name.
 */
namespace CommandInterfaces
{
	public interface IDataContainer
	{
		string ContainerName { get; }
	}
}
