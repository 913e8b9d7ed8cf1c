/*
 * Evaluates a formula string and returns the result as text. Plain numbers come back as given, and
 * text opening with a single quote comes back without that quote. Anything else is split into
 * tokens, turned from infix into postfix order with an operator stack (_infixStack), and then
 * computed on a value stack. Along the way, unit symbols, parser-dictionary aliases and named
 * constants become numbers, and every other name is resolved by the CalculateExpression callback
 * passed to the constructor together with its reference list. Exceptions raised inside are caught
 * and returned as text starting with Error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NewMath.Geometry.Solids;
using NewMath.Physics;

namespace NewMath.Calculus
{
    public class Equation
    {
        /// <summary>
        /// Resolves one operand that Evaluate does not recognise itself, receiving the token and
        /// the constructor's reference list. A result starting with Error stops Evaluate and
        /// becomes its return value; any other result is pushed onto the value stack as the
        /// operand.
        /// </summary>
        public delegate string CalculateExpression(string expression, List<TreeCell> fromReferences);

        /// <summary>
        /// Operator stack of the infix-to-postfix pass: holds '(' markers, function names and
        /// operators waiting for their right-hand side. Evaluate creates a new one on each call.
        /// </summary>
        private StringStack _infixStack;
        /// <summary>
        /// Postfix text built during that pass. Each token is appended with a leading space, so the
        /// text is trimmed before it is split.
        /// </summary>
        private string _output;
        /// <summary>
        /// Evaluate rewrites this in place: tabs in quoted text, padding, unit factors and finally
        /// the postfix form. Once a call has got past the numeric and single-quote checks, the
        /// original formula is gone, and a second call starts from the rewritten text.
        /// </summary>
        string _equation;
        /// <summary>
        /// Handed unchanged to the callback; null when the constructor without references is used.
        /// </summary>
        readonly List<TreeCell> _fromReferences;
        readonly CalculateExpression _calculateExpression;
        /// <summary>
        /// Alias table consulted for each postfix token. Both constructors that take arguments
        /// replace this empty dictionary with the caller's own instance, so later changes the
        /// caller makes are seen here; only the parameterless constructor keeps the empty one.
        /// </summary>
        readonly Dictionary<string, string> _parserDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Evaluates the equation
        /// </summary>
        public string Evaluate()
        {
            //operator precedence is specified by the order in which the items appear in the switch block (from lowest priority to highest)
            //operators are evaluated in the order in which they appear in this function's switch block (code is commented where this happens)
            //<> & < = > : comparison operators supported
            //xor : exclusive or
            //or : conditional or
            //and : conditional and
            //not : conditional inverse not
            //+ - : addition, substraction
            //mod : modulo
            //\ : integer divide
            //* / : divide, times
            //^ : power
            //abs : absolute value
            //the following functions are supported :
            //ln, now, min, max, cos, exp, fix, iif, int, rnd, sgn, sin, tan, mod, atan, asin, acos, sqrt
            string resultString = "";

            // Everything runs inside try so that any exception becomes an error string. The
            // finally block then maps infinite and NaN results to error messages and puts spaces
            // back.
            try
            {
                //if the equation is a number then simply return it
                if (Helper.IsNumeric(_equation))
                {
                    // The finally block still runs but only changes resultString, so the number is
                    // returned exactly as written, without rounding.
                    return _equation;
                }
                // A leading single quote marks literal text. The else branch returns it without
                // the quote and without parsing, so 'a+b gives a+b.
                if (_equation[0] != '\'')
                {
                    _infixStack = new StringStack();
                    _output = "";

                    // Flipped by every double quote, so it is true between an opening and a
                    // closing quote.
                    bool isInString = false;

                    //spaces inside quoted strings are replaced by tabs so that the strings stay single tokens
                    if (_equation.Length > 0)
                    {
                        for (int i = 0; i <= _equation.Length - 1; i++)
                        {
                            if (_equation[i] == '"')
                            {
                                isInString = !isInString;
                            }

                            if (_equation[i] == ' ')
                            {
                                if (isInString)
                                {
                                    // Remove followed by Insert keeps the length, so the loop
                                    // index still lines up with the text.
                                    _equation = _equation.Remove(i, 1);
                                    _equation = _equation.Insert(i, "\t");
                                }
                            }

                        }
                    }

                    // Only the parts outside quoted text (the even parts between double quotes)
                    // are split. A degree sign gets a space before it so that it splits off as its
                    // own token. Each comma closes one argument group and opens the next.
                    // "max(a,b)" becomes "max ( a ) ( b )", so every argument reaches the output
                    // before the function.
                    string[] quotedParts = _equation.Split('"');
                    for (int i = 0; i <= quotedParts.GetUpperBound(0); i += 2)
                    {
                        quotedParts[i] = quotedParts[i].Replace("°", " °").Replace("(", " ( ").Replace(")", " ) ").Replace(",", " ) ( ");
                    }
                    _equation = string.Join("\"", quotedParts);

                    // Split(' ') yields an empty token for every extra space, so
                    // runs are collapsed. Three passes reduce a run of up to eight spaces to one.
                    _equation = _equation.Replace("  ", " ");
                    _equation = _equation.Replace("  ", " ");
                    _equation = _equation.Replace("  ", " ");

                    // Trim strips the padding at both ends before the split, so the first and last
                    // tokens are not empty.
                    var splitEquation = _equation.Trim().Split(' ');

                    //append unit factors except at the beginning - but not to unitless numbers
                    if (splitEquation.GetUpperBound(0) >= 1)
                    {
                        for (int i = 1; i <= splitEquation.GetUpperBound(0); i++)
                        {
                            // After a number, or after a token ending in ')', a unit symbol
                            // becomes a multiplication. For example "2 m" turns into "2 * F",
                            // where F is the Factor of the unit whose Symbol is exactly "m" (the
                            // match is case-sensitive). The inserted space makes "*" and F
                            // separate tokens once the array is joined and split again. The
                            // continue skips the bare-factor loop below.
                            if (Helper.IsNumeric(splitEquation[i - 1]) | (splitEquation[i - 1].Substring(splitEquation[i - 1].Length - 1, 1) == ")"))
                            {
                                foreach (UnitOfMeasure UoM in Units.Items)
                                {
                                    if (splitEquation[i] == UoM.Symbol)
                                    {
                                        splitEquation[i] = "* " + UoM.Factor;
                                    }

                                }
                                continue;
                            }
                            // Anywhere else, such as after an operator or a name, a unit symbol is
                            // replaced by its factor alone, so "x + m" adds F.
                            foreach (UnitOfMeasure UoM in Units.Items)
                            {
                                if (splitEquation[i] == UoM.Symbol)
                                {
                                    splitEquation[i] = UoM.Factor;
                                }
                            }
                        }
                    }
                    _equation = string.Join(" ", splitEquation);

                    // The outer parentheses give every token a predecessor, which the sign check
                    // below relies on. They also make the final ')' flush the operator stack down
                    // to this '('.
                    _equation = "( " + _equation + " ) ";

                    if (_equation.IndexOf(')') > -1 | _equation.IndexOf('(') > -1)
                    {
                        //check for unmatched parentheses, return meaningless errors if they are discovered,
                        //because otherwise they could cause an infinite loop
                        int leftParenthesesCount = 0;
                        int rightParenthesesCount = 0;

                        // Parentheses inside quoted text are not counted, as they were not split.
                        isInString = false;
                        for (int i = 0; i <= _equation.Length - 1; i++)
                        {
                            switch (_equation[i])
                            {
                                case '"':
                                    isInString = !isInString;
                                    break;

                                case '(' when !isInString:
                                    leftParenthesesCount++;
                                    break;

                                case ')' when !isInString:
                                    rightParenthesesCount++;
                                    break;
                            }
                        }

                        // More '(' than ')' yields ")-parenthesis", and the reverse yields
                        // "(-parenthesis". Either one replaces the whole formula with a single
                        // token that is neither a number, an operator nor quoted text. Unless the
                        // parser dictionary maps that token, it reaches the reference callback
                        // during evaluation.
                        if (leftParenthesesCount > rightParenthesesCount)
                        {
                            _equation = ")-parenthesis";
                        }
                        else if (leftParenthesesCount < rightParenthesesCount)
                        {
                            _equation = "(-parenthesis";
                        }
                    }

                    // The tokens now include the split-off parentheses, the comma groups and the
                    // unit factors.
                    string[] inFix = _equation.Trim().Split(' ');

                    // Infix-to-postfix pass. Operands go straight to _output, and functions and
                    // '(' are pushed. A ')' pops back to its '('. An operator first moves stacked
                    // operators of higher or equal rank to the output. For "( 1 + 2 * 3 )" the
                    // output is "1 2 3 * +", which the evaluation loop computes as 7.
                    for (int loopCounter = 0; loopCounter <= inFix.GetUpperBound(0); loopCounter++)
                    {
                        string token = inFix[loopCounter];
                        // Stays -1 for operands, functions and parentheses, which skip the
                        // reordering step. Operators get ranks from 0 (lowest) to 10.
                        int priority = -1; /* set priority to -1 */
                        // Matching ignores case, but the token keeps its original case on the
                        // stack and in the output.
                        switch (token.ToLowerInvariant())
                        {
                            case "<>":
                            case "&":
                            case "<":
                            case "=":
                            case ">":
                                priority = 0;
                                break;

                            case "xor":
                                priority = 1;
                                break;

                            case "or":
                                priority = 2;
                                break;

                            case "and":
                                priority = 3;
                                break;

                            case "not":
                                priority = 4;
                                break;

                            case "+":
                            case "-":
                                // Because of the outer '(', loopCounter - 1 is always a valid
                                // index here. A sign directly after '(' gets a "0" pushed as its
                                // left operand. The reordering below ranks that "0" at 11, so it
                                // moves to the output at once, ahead of the operand: "- 3 * 2"
                                // becomes "0 3 2 * -", which evaluates to -6.
                                if (inFix[loopCounter - 1] == "(")
                                    _infixStack.Push("0");       // to cope with '- xyz+12' leading signs
                                priority = 5;
                                break;
                            case "mod":
                                priority = 6;
                                break;

                            case "\\":
                                priority = 7;
                                break;

                            case "*":
                            case "/":
                                priority = 8;
                                break;

                            case "^":
                                priority = 9;
                                break;
                            // abs is ranked as an operator (10, above ^) rather than pushed like a
                            // function, so "abs 2 ^ 2" becomes "2 abs 2 ^".
                            case "abs":
                                priority = 10;
                                break;
                            case "ln":
                            case "now":
                            case "min":
                            case "max":
                            case "cos":
                            case "exp":
                            case "fix":
                            case "iif":
                            case "int":
                            case "rnd":
                            case "sgn":
                            case "sin":
                            case "tan":
                            case "atan":
                            case "asin":
                            case "acos":
                            case "sqrt":
                            case "(":
                                // A function name sits under the '(' that follows it. After its
                                // parentheses close, it is popped by the next operator or by an
                                // enclosing ')'.
                                _infixStack.Push(token); /* push "token" onto infixStack */
                                break;

                            // Moves everything above the nearest '(' to the output and discards
                            // that '('. A function name below it stays for later. An empty stack
                            // means there is nothing to close.
                            case ")":
                                if (_infixStack.Count == 0)
                                {
                                    break;
                                }
                                string popToken;
                                do
                                {
                                    popToken = _infixStack.Pop();
                                    if (popToken != "(")
                                    {
                                        _output = _output + " " + popToken;
                                    }
                                } while (!(popToken == "(" | _infixStack.Count <= 0));
                                break;

                            default:
                                _output = _output + " " + token;
                                break;
                        }
                        //reorganize items based on priorities (lowest priority first)
                        if (priority > -1)
                        {
                            // Pops each stacked operator ranked at or above the new one to the
                            // output, then pushes the new operator. Popping stops at a '(' or at a
                            // lower-ranked operator (both are put back), or at an empty stack.
                            // Equal ranks pop, so operators of one level group left to right, ^
                            // included: "2 ^ 3 ^ 2" becomes "2 3 ^ 2 ^", which is 64.
                            int extractedpriority = 0;
                            if (_infixStack.Count != 0)
                            {
                                string extractedToken;
                                do
                                {
                                    extractedToken = _infixStack.Pop();
                                    if (extractedToken == "(")
                                    {
                                        _infixStack.Push(extractedToken);
                                    }
                                    else
                                    {
                                        // These ranks must match the ones assigned in the first
                                        // switch; any difference changes how expressions group.
                                        switch (extractedToken.ToLowerInvariant())
                                        {
                                            case "<>":
                                            case "&":
                                            case "<":
                                            case "=":
                                            case ">":
                                                extractedpriority = 0;
                                                break;

                                            case "xor":
                                                extractedpriority = 1;
                                                break;

                                            case "or":
                                                extractedpriority = 2;
                                                break;

                                            case "and":
                                                extractedpriority = 3;
                                                break;

                                            case "not":
                                                extractedpriority = 4;
                                                break;

                                            case "+":
                                            case "-":
                                                extractedpriority = 5;
                                                break;
                                            case "mod":
                                                extractedpriority = 6;
                                                break;

                                            case "\\":
                                                extractedpriority = 7;
                                                break;

                                            case "*":
                                            case "/":
                                                extractedpriority = 8;
                                                break;

                                            case "^":
                                                extractedpriority = 9;
                                                break;
                                            case "abs":
                                                extractedpriority = 10;
                                                break;
                                            // Function names and any other stacked token rank as
                                            // 11, above every operator, so "sin(0.5) ^ 2" squares
                                            // the sine.
                                            default:
                                                extractedpriority = 11;
                                                break;
                                        }
                                        if (extractedpriority < priority)
                                        {
                                            _infixStack.Push(extractedToken);
                                        }
                                        else
                                        {
                                            _output = _output + " " + extractedToken;
                                        }
                                    }
                                } while (!(extractedpriority < priority | extractedToken == "(" | _infixStack.Count == 0));
                            }
                            _infixStack.Push(token); /* push "token" onto infixStack */
                        }
                    }

                    // Flushes whatever is left on the stack, in pop order.
                    while (_infixStack.Count > 0)
                    {
                        _output = _output + " " + _infixStack.Pop();
                    }
                    //process variables
                    _equation = _output.Trim();

                    // The same tab protection as before, now applied to the postfix text, so
                    // quoted strings stay whole in the split below.
                    bool isStringTerm = false;

                    if (_equation.Length > 0)
                    {
                        for (int i = 0; i <= _equation.Length - 1; i++)
                        {
                            if (_equation[i] == '"')
                            {
                                isStringTerm = !isStringTerm;
                            }

                            if (_equation[i] == ' ' && isStringTerm)
                            {
                                _equation = _equation.Remove(i, 1);
                                _equation = _equation.Insert(i, "\t");
                            }
                        }
                    }

                    _equation = _equation.Replace("  ", " ");
                    splitEquation = _equation.Trim().Split(' ');

                    // Value stack of strings. Each operator pops its operands, right operand
                    // first, and pushes its result; "6 3 -" pops 3 and then 6.
                    StringStack evaluationStack = new StringStack();

                    for (int i = 0; i <= splitEquation.GetUpperBound(0); i++)
                    {
                        // Aliases are swapped in by exact, case-sensitive key. The replacement
                        // then goes through the name table and the checks below like any other
                        // token.
                        if (_parserDictionary.ContainsKey(splitEquation[i]))
                        {
                            splitEquation[i] = _parserDictionary[splitEquation[i]];
                        }

                        // Named constants become numbers before the numeric check; several names
                        // share a value.
                        switch (splitEquation[i].ToLowerInvariant())
                        {
                            case "pi":
                                splitEquation[i] = Math.PI.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "false":
                            case "none":
                            case "din28011":
                            case "radial":
                                splitEquation[i] = "0";
                                break;
                            case "point":
                            case "din28013":
                            case "tangential":
                                splitEquation[i] = "1";
                                break;
                            case "axial":
                            case "line":
                                splitEquation[i] = "2";
                                break;
                            case "fill":
                            case "skew":
                                splitEquation[i] = "3";
                                break;
                            case "offsetskew":
                                splitEquation[i] = "4";
                                break;
                            case "axialelbow":
                                splitEquation[i] = "5";
                                break;
                            case "radialelbow":
                                splitEquation[i] = "6";
                                break;
                            case "offsetradialelbow":
                                splitEquation[i] = "7";
                                break;
                            case "positionbyplaneaxis":
                                splitEquation[i] = "8";
                                break;
                            case "positionbypoint":
                                splitEquation[i] = "9";
                                break;

                            case "distribflow_undefined":
                                splitEquation[i] = "0";
                                break;
                            case "distribflow_out":
                                splitEquation[i] = "1";
                                break;
                            case "distribflow_in":
                                splitEquation[i] = "2";
                                break;
                            case "distribflow_both":
                                splitEquation[i] = "3";
                                break;
                            case "distribflow_noflow":
                                splitEquation[i] = "4";
                                break;
                            // true is -1, with all bits set, so the bitwise and, or and xor below
                            // also act as logical operators on -1 and 0. For example, true and
                            // false gives 0, and true or false gives -1.
                            case "true":
                                splitEquation[i] = "-1";
                                break;
                        }
                        // Numbers are pushed as the text they were written in.
                        if (Helper.IsNumeric(splitEquation[i]))
                        {
                            evaluationStack.Push(splitEquation[i]);
                        }
                        else
                        {
                            switch (splitEquation[i].ToLowerInvariant())
                            {
                                case "xor":
                                    evaluationStack.Push(evaluationStack.PopInt() ^ evaluationStack.PopInt());
                                    break;

                                case "or":
                                    evaluationStack.Push(evaluationStack.PopInt() | evaluationStack.PopInt());
                                    break;

                                case "and":
                                    evaluationStack.Push(evaluationStack.PopInt() & evaluationStack.PopInt());
                                    break;

                                case "not":
                                    evaluationStack.Push(!evaluationStack.PopBool());
                                    break;

                                // = and <> compare text after trimming single quotes, not numbers.
                                // So 1 = 1.0 is false when both sides come straight from literals.
                                case "=":
                                    evaluationStack.Push(evaluationStack.Pop().Trim(Convert.ToChar("'")) == evaluationStack.Pop().Trim(Convert.ToChar("'")));
                                    break;

                                case "<>":
                                    evaluationStack.Push(!evaluationStack.Pop().Trim(Convert.ToChar("'")).Equals(evaluationStack.Pop().Trim(Convert.ToChar("'"))));
                                    break;

                                // The right operand comes off first, so the swapped test computes
                                // left > right; the "<" case does the same for left < right.
                                case ">":
                                    evaluationStack.Push(evaluationStack.PopDouble() < evaluationStack.PopDouble());
                                    break;

                                case "<":
                                    evaluationStack.Push(evaluationStack.PopDouble() > evaluationStack.PopDouble());
                                    break;

                                case "+":
                                    evaluationStack.Push(evaluationStack.PopDouble() + evaluationStack.PopDouble());
                                    break;

                                // The right operand comes off first, so -right + left is left -
                                // right: "5 3 -" gives 2.
                                case "-":
                                    evaluationStack.Push(-evaluationStack.PopDouble() + evaluationStack.PopDouble());
                                    break;

                                case "*":
                                    evaluationStack.Push(evaluationStack.PopDouble() * evaluationStack.PopDouble());
                                    break;
                                case "abs":
                                    evaluationStack.Push(Math.Abs(evaluationStack.PopDouble()));
                                    break;

                                // The arc spellings are accepted alongside acos and asin.
                                case "arccos":
                                case "acos":
                                    evaluationStack.Push(Math.Acos(evaluationStack.PopDouble()));
                                    break;

                                case "arcsin":
                                case "asin":
                                    evaluationStack.Push(Math.Asin(evaluationStack.PopDouble()));
                                    break;

                                case "atan":
                                    evaluationStack.Push(Math.Atan(evaluationStack.PopDouble()));
                                    break;

                                case "cos":
                                    evaluationStack.Push(Math.Cos(evaluationStack.PopDouble()));
                                    break;

                                case "exp":
                                    evaluationStack.Push(Math.Exp(evaluationStack.PopDouble()));
                                    break;

                                // This case goes through PopInt, while "int" below floors: int of
                                // -2.5 is -3.
                                case "fix":
                                    evaluationStack.Push(evaluationStack.PopInt());
                                    break;

                                case "int":
                                    evaluationStack.Push(Math.Floor(evaluationStack.PopDouble()));
                                    break;

                                case "ln":
                                    evaluationStack.Push(Math.Log(evaluationStack.PopDouble()));
                                    break;

                                case "sgn":
                                    evaluationStack.Push(Math.Sign(evaluationStack.PopDouble()));
                                    break;

                                case "sin":
                                    evaluationStack.Push(Math.Sin(evaluationStack.PopDouble()));
                                    break;

                                case "sqrt":
                                    evaluationStack.Push(Math.Sqrt(evaluationStack.PopDouble()));
                                    break;

                                case "tan":
                                    evaluationStack.Push(Math.Tan(evaluationStack.PopDouble()));
                                    break;

                                // time is not in the infix function list, so it arrives as a plain
                                // operand and always stands for 0.
                                case "time":
                                    evaluationStack.Push("0");
                                    break;

                                // The argument is converted with Convert.ToInt16, and Next
                                // excludes its upper bound, so rnd(6) gives 0 to 5. An argument
                                // that is not a whole 16-bit number throws, and so does one below
                                // 0 inside Next; either way the result is an Error text.
                                case "rnd":
                                    var random = new Random();
                                    evaluationStack.Push(random.Next(0, Convert.ToInt16(evaluationStack.Pop())));
                                    break;

                                // Joins two text values after trimming single quotes from each:
                                // "ab" & "cd" gives abcd.
                                case "&":
                                    string right = evaluationStack.Pop();
                                    string left = evaluationStack.Pop();
                                    evaluationStack.Push(left.Trim(Convert.ToChar("'")) + right.Trim(Convert.ToChar("'")));
                                    break;

                                // The remainder on doubles keeps the sign of the dividend: -7 mod
                                // 3 gives -1, and 7.5 mod 2 gives 1.5.
                                case "mod":
                                    double divisor = evaluationStack.PopDouble();
                                    double dividend = evaluationStack.PopDouble();
                                    evaluationStack.Push(dividend % divisor);
                                    break;

                                case "\\":
                                    // The right operand comes off first. Computes left / right and
                                    // truncates toward zero: 7 \ 2 gives 3, and -7 \ 2 gives -3.
                                    double denominator = evaluationStack.PopDouble();
                                    evaluationStack.Push((int)(evaluationStack.PopDouble() / denominator));
                                    break;

                                case "/":
                                    // The right operand comes off first: "6 3 /" computes 6 / 3 = 2.
                                    denominator = evaluationStack.PopDouble();
                                    evaluationStack.Push(evaluationStack.PopDouble() / denominator);
                                    break;

                                case "^":
                                    double exponent = evaluationStack.PopDouble();
                                    double powerBase = evaluationStack.PopDouble();
                                    evaluationStack.Push(Math.Pow(powerBase, exponent));
                                    break;

                                case "iif":
                                    // The last argument is popped first. A condition equal to 0
                                    // (also "-0") picks it; any other condition picks the middle
                                    // argument, so iif(0, a, b) gives b.
                                    right = evaluationStack.Pop();
                                    left = evaluationStack.Pop();
                                    string condition = evaluationStack.Pop();
                                    evaluationStack.Push((Helper.IsNumeric(condition) && Helper.ToDouble(condition) == 0 ? right : left));
                                    break;
                                // The right argument comes off first, as a number. The left one is
                                // read as text and dropped when empty, so only one value is
                                // compared. max(2, 5) arrives as "2 5 max" and gives 5.
                                case "max":
                                    double[] arrMax = new double[2];
                                    arrMax[0] = evaluationStack.PopDouble();
                                    left = evaluationStack.Pop();
                                    if (!string.IsNullOrEmpty(left))
                                    {
                                        arrMax[1] = Helper.ToDouble(left);
                                    }
                                    else
                                    {
                                        Array.Resize(ref arrMax, 1);
                                    }
                                    evaluationStack.Push(arrMax.Max());
                                    break;

                                // Works the same way as max but with Min, so min(2, 5) gives 2.
                                case "min":
                                    double[] arrMin = new double[2];
                                    arrMin[0] = evaluationStack.PopDouble();
                                    left = evaluationStack.Pop();
                                    if (!string.IsNullOrEmpty(left))
                                    {
                                        arrMin[1] = Helper.ToDouble(left);
                                    }
                                    else
                                    {
                                        Array.Resize(ref arrMin, 1);
                                    }
                                    evaluationStack.Push(arrMin.Min());
                                    break;

                                // Discards one stack entry and pushes the current seconds of the
                                // clock as two digits.
                                case "now":
                                    evaluationStack.Pop();
                                    evaluationStack.Push(DateTime.Now.ToString("ss"));
                                    break;

                                default:
                                    // A token quoted at both ends is text and is pushed without
                                    // its double quotes, with its spaces back in place of tabs.
                                    if (splitEquation[i].Substring(0, 1) == "\"" & splitEquation[i].LastIndexOf("\"", StringComparison.Ordinal) == splitEquation[i].Length - 1)
                                    {
                                        evaluationStack.Push(splitEquation[i].Trim(Convert.ToChar("\"")).Replace("\t", " "));
                                    }
                                    else
                                    {
                                        //finally, this is a reference, so we need to retrieve its value using the global helper method
                                        splitEquation[i] = _calculateExpression(splitEquation[i], _fromReferences);
                                        // The Length > 4 check guards the five-character
                                        // comparison. A callback result starting with Error ends
                                        // Evaluate at once and is returned as is.
                                        if (splitEquation[i].Length > 4 && splitEquation[i].Substring(0, 5) == "Error")
                                        {
                                            return splitEquation[i];
                                        }
                                        evaluationStack.Push(splitEquation[i]);
                                        if (!Helper.IsNumeric(splitEquation[i]))
                                        {
                                            //if the called procedure return a text result then set type to text
                                            resultString = splitEquation[i].Contains("'") ? splitEquation[i].Substring(0, 2) : "Error";
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    // Only the top value is returned; anything left below it is dropped. Numbers
                    // go through Math.Round to 14 places and invariant formatting, so noise such
                    // as 0.30000000000000004 becomes 0.3.
                    string result = evaluationStack.Pop();
                    resultString = Helper.IsNumeric(result) ?
                        Math.Round(Helper.ToDouble(result), 14).ToString(CultureInfo.InvariantCulture) :
                        result;
                }
                else
                {
                    resultString = _equation.Substring(1);
                }
            }
            catch (Exception e)
            {
                // Messages that already start with Error pass through; any other message gets the
                // "Error: " prefix.
                if (e.Message.Substring(0, 5) == "Error")
                {
                    resultString = e.Message;
                }
                else
                {
                    resultString = "Error: " + e.Message;
                }
            }
            finally
            {
                // Text reading Infinity or -Infinity is reported as division by zero, whatever
                // operation produced it.
                if (resultString == "Infinity" || resultString == "-Infinity")
                {
                    resultString = "Error: Division by Zero";
                }

                // NaN, for example from the square root of a negative number, becomes the same
                // error either way: as text that IsNumeric accepts or as the literal NaN.
                if (Helper.IsNumeric(resultString) && double.IsNaN(Helper.ToDouble(resultString)))
                {
                    resultString = "Error: Not a Number";
                }
                if (resultString == "NaN")
                {
                    resultString = "Error: Not a Number";
                }
                // Quoted text carried tabs in place of spaces. They are turned back here, and any
                // tabs in literal and callback results are turned into spaces as well.
                resultString = resultString.Replace("\t", " ");
            }

            return resultString;
        }

        /// <summary>
        /// Only stores its arguments; all the work happens in Evaluate.
        /// </summary>
        public Equation(string equation, List<TreeCell> fromReferences, CalculateExpression calculateExpression, Dictionary<string, string> parserDictionary)
        {
            _calculateExpression = calculateExpression;
            _equation = equation;
            _fromReferences = fromReferences;
            _parserDictionary = parserDictionary;
        }
        /// <summary>
        /// Same as the constructor above but without a reference list, so the callback receives
        /// null as its references.
        /// </summary>
        public Equation(string equation, CalculateExpression calculateExpression, Dictionary<string, string> parserDictionary)
        {
            _calculateExpression = calculateExpression;
            _equation = equation;
            _fromReferences = null;
            _parserDictionary = parserDictionary;
        }

        /// <summary>
        /// Leaves the formula and the callback unset, and nothing in this class sets them later.
        /// </summary>
        public Equation()
        {
        }
    }
}
