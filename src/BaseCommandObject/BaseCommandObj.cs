using System.Collections;
using CommandInterfaces;

namespace BaseCommandObject
{
	/// <summary>
	/// The base of every command: a command is the ordered list of its sub-commands.
	/// </summary>
	public abstract class BaseCommandObj : ArrayList, ICommandInterface, ICreateAble
	{
		protected bool m_IsComposite;
		protected bool m_Internal;
		private string m_Name = "";

		#region ICommandInterface Members

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value ?? ""; }
		}

		public bool Run(RunModes Mode, IAppContext AppContext)
		{
			return Execute(Mode, AppContext);
		}

		#endregion

		#region ICreateAble Members

		// A new command of the same class, with the same name, members and a clone of each sub-command.
		public override object Clone()
		{
			BaseCommandObj NewObject = (BaseCommandObj)CreateNewObject();

			NewObject.Name = Name;
			foreach (ICreateAble SubCommand in this)
			{
				NewObject.Add(SubCommand.Clone());
			}
			CopyMembers(NewObject);
			return NewObject;
		}

		object ICreateAble.CreateNewObject()
		{
			return CreateNewObject();
		}

		#endregion

		public abstract ICommandInterface CreateNewObject();

		public abstract void CopyMembers(ICommandInterface NewObject);

		protected abstract bool Execute(RunModes Mode, IAppContext AppContext);
	}
}
