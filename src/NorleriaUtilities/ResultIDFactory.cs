using System;

namespace NorleriaUtilities
{
	public static class ResultIDFactory
	{
		// The result category under which variables are kept.
		public const string ParameterResultID = "Parameters";

		public static Guid CreateNullGuid()
		{
			return Guid.Empty;
		}

		public static bool IsNullGuid(Guid ID)
		{
			return ID == Guid.Empty;
		}

		public static Guid CreateUniqueID()
		{
			return Guid.NewGuid();
		}
	}
}
