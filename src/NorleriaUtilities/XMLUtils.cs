using System.Xml;

namespace NorleriaUtilities
{
	public static class XMLUtils
	{
		// The Index-th element named NodeName in the document, or null when there is none.
		public static XmlNode GetNodeAtSpecifiedIndex(ref XmlDocument Document, int Index, string NodeName)
		{
			return Document.GetElementsByTagName(NodeName).Item(Index);
		}
	}
}
