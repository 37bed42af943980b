using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace NorleriaUtilities
{
	public static class Logging
	{
		// Called from a catch block that holds no exception: names the method that caught it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogException()
		{
			MethodBase Caller = new StackFrame(1).GetMethod();
			Trace.TraceError("Exception caught in {0}.{1}", Caller.DeclaringType.FullName, Caller.Name);
		}
	}
}
