/*
 * Checks results kept in a CommandContext: values by category and name, result items by ID that
 * can keep several values, removing and clearing, and expressions over the variables in
 * ResultIDFactory.ParameterResultID. Each test wires its contexts through Wiring.NewContext.
 */
using System;
using System.Collections.Generic;
using CommandInterfaces;
using NorleriaUtilities;
using Xunit;

namespace CommandEngine.Tests
{
	public class ResultTests
	{
		[Fact]
		public void SetResultObjectByNameKeepsOneValueAndNotifies()
		{
			AppContext App;
			CommandContext Context = Wiring.NewContext(out App);
			List<string> Changes = new List<string>();
			// Records each change as Category/Name so the count and order of notifications can be
			// checked.
			Context.OnResultContextChangeHandler += (Category, ItemID, Name, e) => Changes.Add(Category + "/" + Name);

			Assert.True(Context.SetResultObject("Measure", "Volts", 1.0));
			// A second set under the same name replaces the value: one value, 2.0, yet two
			// notifications.
			Assert.True(Context.SetResultObject("Measure", "Volts", 2.0));

			// The lowercase name still finds Volts, so names match whatever their case; "2*VOLTS"
			// below is found inside an expression the same way.
			Assert.Equal(2.0, Context.GetResultObject("Measure", "volts"));
			Assert.Equal(1, Context.GetCountResultObjects("Measure", "Volts"));
			Assert.Equal(new[] { "Measure" }, Context.GetListOfResultCategories());
			Assert.Equal(new[] { "Volts" }, Context.GetListOfResultNames("Measure"));
			Assert.Equal(new[] { "Measure/Volts", "Measure/Volts" }, Changes);
			bool Multiple;
			Assert.True(Context.MultipleResults("Measure", "Volts", out Multiple));
			Assert.False(Multiple);
			Assert.True(Context.DoesStringContainResultName("Measure", "2*VOLTS"));
			Assert.False(Context.DoesStringContainResultName("Measure", "Amps"));
		}

		[Fact]
		public void SetResultObjectByIdKeepsEachValueOfAMultipleResult()
		{
			AppContext App;
			CommandContext Context = Wiring.NewContext(out App);
			Guid ID = ResultIDFactory.CreateUniqueID();
			ICommandInterface Item;

			// The item is created with ID and true, then named so that name lookups reach it; both
			// values set by ID are kept in order.
			Assert.True(Context.AddResultComposite("Measure", ID, this, true));
			Assert.True(Context.GetResultItem("Measure", ID, out Item));
			Item.Name = "Samples";
			Context.SetResultObject("Measure", ID, 1);
			Context.SetResultObject("Measure", ID, 2);

			// Index 1 gives the second value, 2.
			Assert.Equal(2, Context.GetResultObject(1, "Measure", ID));
			Assert.Equal(new List<object> { 1, 2 }, Context.GetListOfResultObjects("Measure", "Samples"));
			bool Multiple;
			Assert.True(Context.MultipleResults("Measure", "Samples", out Multiple));
			Assert.True(Multiple);
			// An ID or a category that does not exist is refused.
			Assert.False(Context.SetResultObject("Measure", Guid.NewGuid(), 3));
			Assert.False(Context.SetResultObject("NoCategory", ID, 3));
		}

		[Fact]
		public void RemoveAndClearResults()
		{
			AppContext App;
			CommandContext Context = Wiring.NewContext(out App);
			Context.SetResultObject("Measure", "Volts", 1);
			Context.SetResultObject("Measure", "Amps", 2);
			Context.SetResultObject("Other", "Ohms", 3);

			Assert.True(Context.RemoveResultObject("Measure", "Amps"));
			Assert.False(Context.RemoveResultObject("Measure", "Amps"));
			Assert.Equal(new[] { "Volts" }, Context.GetListOfResultNames("Measure"));

			// The null Guid clears every item of Measure and leaves Other alone; an unknown
			// category gives false.
			Assert.True(Context.ClearResultItems("Measure", ResultIDFactory.CreateNullGuid()));
			Assert.Null(Context.GetResultObject("Measure", "Volts"));
			Assert.Equal(3, Context.GetResultObject("Other", "Ohms"));
			Assert.False(Context.ClearResultItems("NoCategory", Guid.Empty));

			Context.ClearAllResults();
			Assert.Null(Context.GetResultObject("Other", "Ohms"));
			// ClearAllResults drops the values but keeps the names.
			Assert.Equal(new[] { "Ohms" }, Context.GetListOfResultNames("Other"));
		}

		[Fact]
		public void ExpressionsComputeOverVariables()
		{
			AppContext App;
			CommandContext Context = Wiring.NewContext(out App);
			Context.SetResultObject(ResultIDFactory.ParameterResultID, "Gain", 1.5);
			Context.SetResultObject(ResultIDFactory.ParameterResultID, "Offset", 4);

			// Gain becomes 1.5, so 1.5*2 gives 3; Volts is no variable and stays as written.
			Assert.Equal(3.0, double.Parse(Context.ExpandExpressionString("Gain*2")));
			Assert.Equal("Volts*2", Context.ExpandExpressionString("Volts*2"));
			// Traced: (1.5 + 4) * 2 = 11, with names matched regardless of case; an incomplete
			// expression or an unknown name gives null.
			Assert.Equal(11.0, Convert.ToDouble(Context.EvaluateExpression("(gain + OFFSET) * 2")));
			Assert.Null(Context.EvaluateExpression("Gain*"));
			Assert.Null(Context.EvaluateExpression("Volts*2"));
		}
	}
}
