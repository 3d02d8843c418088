using System;

namespace Origin.GenLib
{
	/// <summary>
	/// Field values of the form $$NAME or $$NAME(argument): $$TODAY is the current date and time,
	/// $$READFILE(file) names a file whose contents are the value.
	/// </summary>
	public static class OriginFunction
	{
		public enum FunctionType
		{
			eOriginDateTime = 0,
			OReadFile = 1
		}

		public struct FunctionData
		{
			public FunctionType functionType;
			public string functionArgument;
		}

		private const string funcIdentifier = "$$";

		/// <summary>
		/// Indexed by FunctionType.
		/// </summary>
		private static readonly string[] typeCodes = new string[] { "TODAY", "READFILE" };

		public static bool IsAFunction(string functionAsString)
		{
			return (functionAsString != null) && (functionAsString.Length > funcIdentifier.Length)
				&& functionAsString.StartsWith(funcIdentifier, StringComparison.Ordinal);
		}

		/// <summary>
		/// False when the string is not a function or names none that is known.
		/// </summary>
		public static bool GetFunctionData(string functionAsString, ref FunctionData functionData)
		{
			if (!IsAFunction(functionAsString))
				return false;

			string body = functionAsString.Substring(funcIdentifier.Length);
			string name = body;
			string argument = "";
			int argStart = body.IndexOf('(');
			if (argStart != -1)
			{
				if ((argStart == 0) || !body.EndsWith(")"))
					return false;
				name = body.Substring(0, argStart);
				argument = body.Substring(argStart + 1, body.Length - argStart - 2);
			}

			int index = Array.IndexOf(typeCodes, name);
			if (index == -1)
				return false;

			functionData.functionType = (FunctionType)index;
			functionData.functionArgument = argument;
			return true;
		}

		/// <summary>
		/// A date-time function gives its DateTime in result; other functions are not evaluated
		/// here and give false.
		/// </summary>
		public static bool EvaluateFunction(string functionAsString, ref object result)
		{
			FunctionData functionData = new FunctionData();
			if (!GetFunctionData(functionAsString, ref functionData) || (functionData.functionType != FunctionType.eOriginDateTime))
				return false;

			result = DateTime.Now;
			return true;
		}
	}
}
