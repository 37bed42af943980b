/*
 * Declares the modes a command can run in; NORMAL is the only one.
 */
namespace CommandInterfaces
{
	public enum RunModes
	{
		NORMAL
	}
}
