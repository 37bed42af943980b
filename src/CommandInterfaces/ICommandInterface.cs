/*
 * Declares a named command that runs in a given mode against an application context.
 */
namespace CommandInterfaces
{
	public interface ICommandInterface
	{
		string Name { get; set; }

		bool Run(RunModes Mode, IAppContext AppContext);
	}
}
