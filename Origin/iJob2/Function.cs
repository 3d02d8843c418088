using System;

namespace Origin.iJob2
{
    public class Function
    {
        public enum FunctionType
        {
            CurrentDate = 0,
            NonNullValue = 1,
            Expression = 2,
            NotExpression = 3,
            NullValue = 4,
            LengthEquals = 5,
            LongerOrEqual = 6,
            ShorterOrEqual = 7,
            InRange = 8,
            GreaterOrEqual = 9,
            LessOrEqual = 10,
            GreaterThan = 11,
            LessThan = 12,
            BetweenInc = 13,
            BetweenExc = 14,
            CSVAppliedExpression = 15,
            CSVAppliedNotExpression = 16
        } // FunctionType

        public struct FunctionValue
        {
            public FunctionType functionType;
            public string functionArgument;
        } // FunctionValue

        static string funcIdentifier = "$$";
        /// <summary>
        /// Order must match FunctionType: the array index is cast straight to the enum, e.g. index
        /// 8 "INRANGE" is InRange.
        /// </summary>
        static string[] typeCodes = new string[] 
        {
            "TODAY", "NOTNULL", "EXPR", "NOTEXPR", "NULL", "LENGTHEQUALS", "LONGEROREQUAL", "SHORTEROREQUAL",
            "INRANGE", "GREATEROREQUAL", "LESSOREQUAL", "GREATERTHAN", "LESSTHAN", "BETWEENINC", "BETWEENEXC",
            "CSVEXPR", "CSVNOTEXPR"            
        }; // typeCodes


        public Function()
        {
        } // Function()


        public static string GetFunctionName(FunctionType functionType)
        {
            int functionVal = (int) functionType;

            // Guards casts of out-of-range integers to FunctionType, which the language allows.
            if (functionVal < 0 || functionVal >= typeCodes.Length)
            {
                return null;
            } // if

            return funcIdentifier + typeCodes[functionVal];
        } // GetFunctionName

        /// <summary>
        /// A null string throws here. Requires at least one character after "$$", so "$$" alone is
        /// not a function.
        /// </summary>
        public static bool IsAFunction(string functionAsString)
        {
            // If the funcAsString isn't long enough to be a function then bail
            if (functionAsString.Length <= funcIdentifier.Length)
            {
                return false;
            } // if

            if (functionAsString.Substring(0, funcIdentifier.Length) != funcIdentifier)
            {
                return false;
            } // if

            // OK we've got to here and no faults found so far so assume it's OK
            return true;
        } // IsAFunction()

        public static bool GetFunctionValue(string functionAsString, ref FunctionValue functionValue)
        {
            if (!IsAFunction(functionAsString))
            {
                return false;
            } // if

            // Strip off the initial function descriptor
            functionAsString = functionAsString.Substring(funcIdentifier.Length);

            // At this point functionAsString will contain either the function type or 
            // function type plus argument as a string, as in :

            // For $$TODAY the string will be 'TODAY'
            // For $$NOTNULL the string will actually be 'NOTNULL'
            // For $$EXPR(something) the string is 'EXPR(something)'

            // Do we have an argument ?
            int argStart;
            int functionTypeLength;
            string functionType;
            string functionArgument;

            // Only the first '(' splits name from argument, so nested or extra parentheses stay
            // inside the argument.
            argStart = functionAsString.IndexOf('(');

            if (argStart == -1)
            {
                // Must be justthe function type with no arg, so strip it out
                functionType = functionAsString;   // "TODAY"

                // Ok if we don't have an argument use a blank string
                functionArgument = "";
            }
            else if (argStart == 0)
            {
                // A '(' straight after "$$" means an empty function name, which is rejected.
                return false;
            }
            else
            {
                // Initial '(' will have been found, so there must be trailing ')' - if not bail
                if (!functionAsString.EndsWith(")"))
                {
                    return false;
                } // if

                // We have an arg
                functionType = functionAsString.Substring(0, argStart);  // "EXPR"

                // Subtracts the '(' position and two more for the two parentheses, e.g. "EXPR(ab)"
                // has length 8 and argStart 4, giving 8-4-2=2 characters "ab".
                functionTypeLength = functionAsString.Length - argStart - 2;
                functionArgument = functionAsString.Substring(argStart + 1, functionTypeLength);    // "something"
            } // else

            // Argument is taken care of, need to get numeric value for the function type

            // Note this is where we impose the condition that we can't have blank in the code
            functionValue.functionArgument = functionArgument;

            int loopCondition;
            for (loopCondition = 0; loopCondition < typeCodes.Length; loopCondition++)
            {
                // Matching is case-sensitive and exact; "today" or " TODAY" does not match.
                if (functionType == typeCodes[loopCondition])
                {
                    functionValue.functionType = (Function.FunctionType) loopCondition;
                    break;
                } // if
            } // for

            // The loop only reaches typeCodes.Length when no code matched.
            if (loopCondition == typeCodes.Length)
            {
                // Didn't find it
                return false;
            } // if

            return true;
        } // GetFunctionValue()

        /// <summary>
        /// Evaluates the function held in the string and replaces the string with the result.
        /// Only the current date function can be evaluated, anything else is left to the calling function.
        /// </summary>
        /// <param name="functionAsString">typically this is the function string we want expanded</param>
        /// <returns>true if the function was evaluated</returns>
        public static bool EvaluateFunction(ref string functionAsString)
        {
            // Translate the type and try and evaluate my function type
            string resultString = functionAsString;

            FunctionValue funcValue = new FunctionValue();
            if (!GetFunctionValue(resultString, ref funcValue))
            {
                return false;
            } // if

            // Only TODAY is evaluated; any other recognised function returns false and the string
            // stays unchanged.
            if (funcValue.functionType == FunctionType.CurrentDate)
            {
                DateTime theDate = DateTime.Now;

                // UK date
                resultString = theDate.ToString(@"dd/MM/yyyy HH:mm:ss");
            } // if
            else
            {
                return false;
            } // else

            // OK we have a result, through all the evaluation, so stick that in the return value and return
            functionAsString = resultString;

            return true;
        } // EvaluateFunction

    } // Function
} // Origin.iJob2
