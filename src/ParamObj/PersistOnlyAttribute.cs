using System;

namespace ParamObj
{
	// A field that ParamObject saves and loads.
	[AttributeUsage(AttributeTargets.Field)]
	public class PersistOnlyAttribute : Attribute
	{
	}
}
