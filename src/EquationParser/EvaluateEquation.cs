using System;
using System.Data;
using System.Globalization;
using System.Text;
using CommandInterfaces;
using NorleriaUtilities;

namespace EquationParser
{
	/// <summary>
	/// Computes an arithmetic expression whose variables are the results kept under ResultIDFactory.ParameterResultID.
	/// </summary>
	public class EvaluateEquation
	{
		public bool Evaluate(IResultContext Context, string Equation, ref object Result)
		{
			StringBuilder Expanded = new StringBuilder();
			int Position = 0;

			// Put each variable's value in place of its name.
			while (Position < Equation.Length)
			{
				object Value;
				int Length;

				if (Context.GetResultObjectByName(Equation.Substring(Position), ResultIDFactory.ParameterResultID, out Value, out Length) && Length > 0)
				{
					Expanded.Append(Convert.ToString(Value, CultureInfo.InvariantCulture));
					Position += Length;
				}
				else
				{
					Expanded.Append(Equation[Position]);
					Position++;
				}
			}

			try
			{
				object Computed = new DataTable().Compute(Expanded.ToString(), "");
				if (Computed == null || Computed is DBNull)
				{
					return false;
				}
				Result = Computed;
				return true;
			}
			catch (Exception)
			{
				// Not an expression that can be computed.
				return false;
			}
		}
	}
}
