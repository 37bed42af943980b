/*
 * Declares an error store that reports its runtime error count through a ref argument.
 */
namespace CommandInterfaces
{
	public interface ICommandErrors
	{
		bool GetNumRuntimeErrors(ref int Count);
	}
}
