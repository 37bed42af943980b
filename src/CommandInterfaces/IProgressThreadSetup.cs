/*
 * Declares one call to set up and one to close thread-safe operation.
 */
namespace CommandInterfaces
{
	public interface IProgressThreadSetup
	{
		void SetupThreadSafeOperation();
		void CloseThreadSafeOperation();
	}
}
