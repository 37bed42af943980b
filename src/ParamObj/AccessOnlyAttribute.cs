using System;

namespace ParamObj
{
	// A property that gives access to persisted data and is not persisted itself.
	[AttributeUsage(AttributeTargets.Property)]
	public class AccessOnlyAttribute : Attribute
	{
	}
}
