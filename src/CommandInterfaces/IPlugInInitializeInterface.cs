/*
 * Declares four lifecycle hooks: before and after the system starts running, and while and after
 * it stops. Each hook receives a context object.
 */
namespace CommandInterfaces
{
	public interface IPlugInInitializeInterface
	{
		void InitializeBeforeSystemRunning(object ContextObject);
		void InitializeAfterSystemRunning(object ContextObject);
		void ShutDownWhileSystemRunning(object ContextObject);
		void ShutDownAfterSystemStopped(object ContextObject);
	}
}
