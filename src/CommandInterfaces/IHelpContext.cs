/*
 * Declares an application's help context, which has no members.
 */
namespace CommandInterfaces
{
	public interface IHelpContext
	{
	}
}
