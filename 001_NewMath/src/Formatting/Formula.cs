/*
 * Reformats a formula string for display and caches the result. Text containing a single quote is
 * returned as it is. Otherwise, operators outside double-quoted text are spaced, runs of spaces
 * are collapsed, and a table of case-insensitive replacements tightens parentheses and normalises
 * function names. Replace and IndexOf do that matching directly on the StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NewMath.Formatting
{
	public class Formula{

		string _formula;
		/// <summary>
		/// Filled on the first call to PrettyPrint; later calls return it without recomputing.
		/// </summary>
		string _prettyPrintedValue;

		public string PrettyPrint()
		{
			if (_prettyPrintedValue == null)
			{
				// True outside double quotes. Each quote flips it before being appended, and both
				// quote characters are appended unchanged.
				bool isTextPart = true;
				// A single quote anywhere makes the unchanged formula the result.
				if (_formula.IndexOf('\'') > -1)
				{
					_prettyPrintedValue = _formula;
				}
				else
				{
					StringBuilder sb = new StringBuilder(); 

					char c;
					bool spaceBefore;
					bool spaceAfter;
                    for (int i = 1; i <= _formula.Length; i++)
					{
                        c = _formula[i - 1];
						if (c == '\"')
						{
							isTextPart = !isTextPart;
						}

						if (isTextPart)
						{
							spaceBefore = false;
							spaceAfter = false;
							switch (c)
							{
								case '+':
								case '-':
									// A sign gets a space on each side unless it is an exponent
									// sign, meaning it follows an e or E that itself follows a
									// digit: "1e-5" stays as is, while "a-b" becomes "a - b". The
									// i <= 2 test keeps the look-back inside the string, and a
									// sign at the very start is padded as well.
									if (i <= 2 || Char.ToLowerInvariant(_formula[i - 1 - 1]) != 'e' || !Helper.IsNumeric(_formula.Substring(i - 2 - 1, 1)))
									{
										spaceBefore = true;
										spaceAfter = true;
									}
									break;
								case '*':
								case '/':
								case '=':
								case '\\':
								case '^':
									spaceBefore = true;
									spaceAfter = true;
									break;
								// A comma or degree sign only gets a space after it.
								case ',':
								case '°':
									spaceAfter = true;
									break;
							}
							if (spaceBefore)
							{
								sb.Append(' ');
							}
							sb.Append(c);
							if (spaceAfter)
							{
								sb.Append(' ');
							}
						}
						else
						{
							sb.Append(c);
						}
					}


					// The spaced text replaces _formula, which the collapse step below reads.
					_formula = sb.ToString();

					// Keeps the first character, then drops each space that directly follows a
					// space in _formula, so every run of spaces shrinks to one in a single pass.
					// With only one character, sb already holds the result of the first pass.
					if (_formula.Length > 1)
					{
						sb.Length = 0;
						sb.Append(_formula[0]);
						for (int i = 2; i <= _formula.Length; i++)
						{
                            c = _formula[i - 1];
                            if (c != ' ' || _formula[i - 1 - 1] != ' ')
							{
								sb.Append(c);
							}
						}
					}

					// Each entry is applied to the whole text, ignoring case, and the replacement
					// supplies the casing: "cos (x)" becomes "Cos(x)", and "arcsin(x)" becomes
					// "Asin(x)". Some entries feed later ones, so they rely on being applied in
					// sequence; for example " sqr " becomes " Sqrt ", which the "Sqrt (" entry
					// then tightens.
					Dictionary<string, string> prettyDictionary = new Dictionary<string, string>
                    {
                        {Environment.NewLine,""},
                        {" sqr " ," Sqrt "},
                        {" deg ","° "},
                        {"° )","°)"},
                        {"+(","+ ("},
                        {"-(","- ("},
                        {"*(","* ("},
                        {"/(","/ ("},
                        {"^(","^ ("},
                        {")+",") +"},
                        {")-",") -"},
                        {")*",") *"},
                        {")/",") /"},
                        {")^",") ^"},
                        {"( " , "("},
                        {" °" , "°"},
                        {"Abs (","Abs("},
                        {"ArcCos (","Acos("},
                        {"ArcSin (","Asin("},
                        {"ArcCos(","Acos("},
                        {"ArcSin(","Asin("},
                        {"Acos (","Acos("},
                        {"Asin (","Asin("},
                        {"ArcTan (","Atan("},
                        {"ArcTan(","Atan("},
                        {"Atan (","Atan("},
                        {"Cos (","Cos("},
                        {"Exp (","Exp("},
                        {"Fix (","Fix("},
                        {"IIf (","IIf("},
                        {"Int (","Int("},
                        {"Ln (","Ln("},
                        {"Max (","Max("},
                        {"Min (","Min("},
                        {"Rnd (","Rnd("},
                        {"Now (","Now("},
                        {"Sgn (","Sgn("},
                        {"Sin (","Sin("},
                        {"Sqrt (","Sqrt("},
                        {"Tan (","Tan("},
                        {"Time (","Time("},
                    };

					foreach (var item in prettyDictionary)
					{
						Replace(item.Key, item.Value, sb);
					}

					// Trim drops the padding left by a leading sign or a trailing comma.
					_prettyPrintedValue = sb.ToString().Trim();
				}
			}
			return _prettyPrintedValue;
		}

		/// <summary>
		/// Replaces every occurrence, ignoring case, scanning from left to right. After each
		/// replacement the scan resumes just past the inserted text, so that text is never searched
		/// again. The loop bound is re-read on each pass because the builder's length changes.
		/// </summary>
		void Replace(string searchValue, string replaceValue, StringBuilder source)
		{
			int searchValueLength = searchValue.Length;
			int replaceValueLength = replaceValue.Length;
			for (int i = 0; i <= source.Length - searchValueLength; i++)
			{
				
				int index = IndexOf(searchValue, i, source);

				if (index != -1)
				{
					
					source.Remove(index, searchValueLength);
					source.Insert(index, replaceValue);
					i = index + replaceValueLength - 1;
				}
			}
		}
		/// <summary>
		/// Returns the first position at or after startIndex where searchValue matches, comparing
		/// characters with ToLowerInvariant, or -1 when there is none. An empty searchValue never
		/// matches, because the inner loop has no last character to confirm.
		/// </summary>
		int IndexOf(string searchValue, int startIndex, StringBuilder source)
		{
			int searchValueLength = searchValue.Length;
			int sourceLength = source.Length;
			if (searchValueLength > sourceLength)
			{
				return  -1;
			}
			for (int i = startIndex; i <= sourceLength - searchValueLength; i++)
			{
				for (int j = 0; j < searchValueLength; j++)
				{
					if (Char.ToLowerInvariant(searchValue[j]) != Char.ToLowerInvariant(source[i + j]))
					{
						break;
					}
					if (j == searchValueLength - 1)
					{
						return i;
					}
				} 
			}
			return -1;
		}

		public Formula(string formula)
		{
			_formula = formula;
		}
	}
}
