/*
 * Declares the result store. Results are kept by category and by name or Guid, a name can hold
 * several values, and changes are announced through an event. Commands read variables and store
 * outcomes through it: Compute evaluates its name with EvaluateExpression and saves the value with
 * SetResultObject.
 */
using System;
using System.Collections.Generic;

namespace CommandInterfaces
{
	public interface IResultContext
	{
		ICommandInterface ResultsRoot { get; set; }

		List<string> GetListOfResultCategories();
		bool AddResultCategory(string Category);
		void ClearAllCategoriesAndResults();
		void ClearAllResults();
		List<string> GetListOfResultNames(string Category);
		List<ICommandInterface> GetListOfResultItems(string Category);
		bool DeclareSingleResult(ref Guid DataID, string Category, string ParameterName);
		bool SetResultObject(string Category, string ItemName, object ResultItem);
		bool SetResultObject(string CategoryID, Guid ItemID, object ResultItem);
		bool AddMultipleResultObject(string Category, string Name, object Result);
		bool RemoveResultObject(string Category, string Name);
		bool RemoveResultObject(string CategoryID, Guid ItemID);
		int GetCountResultObjects(string Category, string Name);
		object GetResultObject(int Index, string Category, Guid ItemID);
		object GetResultObject(string Category, string Name);
		/// <summary>
		/// EvaluateEquation passes the rest of an expression here. When the call returns true and
		/// StringLen is above zero, it puts in the value and skips StringLen characters. For
		/// example, "Gain*2" matching Gain with StringLen 4 leaves "*2" to copy as is.
		/// </summary>
		bool GetResultObjectByName(string ResultName, string CategoryID, out object ResultObject, out int StringLen);
		List<object> GetListOfResultObjects(string Category, string Name);
		bool DoesStringContainResultName(string Category, string InputString);
		bool DoesStringContainVariableName(string input);
		bool AddResultComposite(string CategoryID, Guid ItemID, object SourceID, bool MultipleResultsFlag);
		bool ClearResultComposites(string CategoryID, Guid ItemID);
		bool GetResultItem(string Category, Guid ItemID, out ICommandInterface ResultItem);
		bool ClearResultItems(string Category, Guid itemID);
		bool MultipleResults(string Category, string ItemName, out bool MultipleFlag);
		string ExpandExpressionString(string Expression);
		object EvaluateExpression(string Expression);

		event ResultContextChangeHandler OnResultContextChangeHandler;
	}
}
