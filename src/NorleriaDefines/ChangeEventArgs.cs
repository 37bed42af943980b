/*
 * Event arguments that carry the object sending a change; ResultContextChangeHandler takes them as
 * its last argument.
 */
using System;

namespace NorleriaDefines
{
	public class ChangeEventArgs : EventArgs
	{
		private object m_SendingObject;

		public ChangeEventArgs(object SendingObject)
		{
			m_SendingObject = SendingObject;
		}

		public object SendingObject
		{
			get { return m_SendingObject; }
			set { m_SendingObject = value; }
		}
	}
}
