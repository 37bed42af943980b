/*
 * Declares cloning and creating a fresh instance; BaseCommandObj.Clone builds its copy from
 * CreateNewObject.
 */
namespace CommandInterfaces
{
	public interface ICreateAble
	{
		object Clone();

		object CreateNewObject();
	}
}
