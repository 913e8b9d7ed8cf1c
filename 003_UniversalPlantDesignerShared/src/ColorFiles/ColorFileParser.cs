/*
 * Turns a color-rule file, either an Excel sheet or plain text, into ColorDefinition records that
 * each pair a color with optional aspects and a condition query. Callers build the parser for the
 * format and call Parse. It returns the definitions, the number of rows or lines dropped, and the
 * group names seen. The base class supplies the color and aspect parsing both formats share. The
 * Excel format also reads group, line width, legend and markup columns, while text lines keep the
 * defaults and the empty group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniversalPlantDesignerShared.Utils;
using UniversalPlantDesignerShared.Utils.Excel;

namespace UniversalPlantDesignerShared.ColorFiles
{
	/// <summary>
	/// A mutable struct holding one parsed rule. The constructor's optional arguments give the
	/// defaults used when the text format or a missing Excel column supplies no value.
	/// </summary>
	public struct ColorDefinition
	{
		public Color32 Color;
		public IList<string> Aspects;
		public string ConditionQuery;
		public string GroupName;
		public float LineWidthFactor;
		public string LegendText;
		public bool LegendDisplay;
		public bool IsMarkup;

		public ColorDefinition(Color32 color, IList<string> aspects, string conditionQuery, string groupName, float lineWidthFactor = 0f, string legendText = "", bool legendDisplay = true, bool isMarkup = false)
		{
			Color = color;
			Aspects = aspects;
			ConditionQuery = conditionQuery;
			GroupName = groupName;
			LineWidthFactor = lineWidthFactor;
			LegendText = legendText;
			LegendDisplay = legendDisplay;
			IsMarkup = isMarkup;
		}
	}

	public abstract class ColorFileParser
	{
		public abstract ColorParserResult Parse();

		protected bool TryParseColor(string colorString, out Color color)
		{
			return ColorParser.TryParseColor(colorString, out color);
		}

		/// <summary>
		/// Splits on the given separators, trims each part and drops blanks, so " a, ,b " with ','
		/// gives ["a", "b"]. A null string gives an empty list rather than null.
		/// </summary>
		protected void ParseAspects(string aspectString, char[] aspectSeperator, out IList<string> aspects)
		{
			aspects = new List<string>();
			if (aspectString != null)
			{
				aspectString = aspectString.Trim();
				string[] aspectParts = aspectString.Split(aspectSeperator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string aspectPart in aspectParts)
				{
					string aspect = aspectPart.Trim();
					if (!string.IsNullOrEmpty(aspect)) aspects.Add(aspect);
				}
			}
		}
	}

	public class ColorParserResult
	{
		public IList<ColorDefinition> ColorDefinitions;
		public int SkippedCount;
		public ICollection<string> Groups;

		public ColorParserResult(IList<ColorDefinition> colorDefinitions, int skippedCount, ICollection<string> groups)
		{
			ColorDefinitions = colorDefinitions;
			SkippedCount = skippedCount;
			Groups = groups;
		}
	}

	public class ExcelColorFileParser : ColorFileParser
	{
		private readonly IExcelElement _content;

		private const string _colorColumnName = "Color";
		private const string _aspectColumnName = "Aspect";
		private const string _conditionColumnName = "Condition";
		private const string _groupNameColumn = "GroupName";
		private const string _lineWidthFactorColumn = "Line_Width_Factor";
		private const string _legendTextColumn = "Legend_Text";
		private const string _legendDisplayColumn = "Legend_Display";
		private const string _isMarkupColumn = "MarkUp";
		private readonly ExcelHelper _excelHelper;

		public ExcelColorFileParser(IExcelElement content)
		{
			_content = content;
			_excelHelper = new ExcelHelper(_content);
		}

		public override ColorParserResult Parse()
		{
			// Rules are read from the sheet named UPV, so it is made active before any row count
			// or column lookup.
			_content.SetActive("UPV");
			int rows = _content.CellRangeRows;
			if (!_excelHelper.HasColumns(new[] {_colorColumnName, _conditionColumnName}))
			{
				// Without both the Color and Condition columns nothing can be parsed. Every row
				// except the header counts as skipped, and the group set holds only the empty
				// name.
				return new ColorParserResult(new List<ColorDefinition>(), rows - 1, new HashSet<string>(StringComparer.OrdinalIgnoreCase) {""});
			}

			return ParseLines(_content);
		}

		private ColorParserResult ParseLines(IExcelElement content)
		{
			var colorDefinitions = new List<ColorDefinition>();
			int skippedCount = 0;
			// The set ignores letter case, so group names that differ only in case are reported
			// once.
			var groups = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			int rows = content.CellRangeRows;
			int aspectColumn = _excelHelper.GetColumnIndex(_aspectColumnName);
			int conditionColumn = _excelHelper.GetColumnIndex(_conditionColumnName);
			var colorParser = new ColorParser(_content, _colorColumnName);
			int groupNameColumn = _excelHelper.GetColumnIndex(_groupNameColumn);
			int lineWidthFactorColumn = _excelHelper.GetColumnIndex(_lineWidthFactorColumn);
			int legendTextColumn = _excelHelper.GetColumnIndex(_legendTextColumn);
			int legendDisplayColumn = _excelHelper.GetColumnIndex(_legendDisplayColumn);
			int isMarkupColumn = _excelHelper.GetColumnIndex(_isMarkupColumn);
			bool hasAspectColumn = _excelHelper.HasColumn(_aspectColumnName);
			bool hasGroupNameColumn = _excelHelper.HasColumn(_groupNameColumn);
			bool hasLineWidthFactorColumn = _excelHelper.HasColumn(_lineWidthFactorColumn);
			bool hasLegendTextColumn = _excelHelper.HasColumn(_legendTextColumn);
			bool hasLegendDisplayColumn = _excelHelper.HasColumn(_legendDisplayColumn);
			bool hasIsMarkupColumn = _excelHelper.HasColumn(_isMarkupColumn);

			// start with index 1 to skip header line
			for (int currentRow = 1; currentRow < rows; currentRow++)
			{
				string condition = content.GetValue(currentRow, conditionColumn);
				string aspectString = null;

				if (hasAspectColumn)
				{
					aspectString = content.GetValue(currentRow, aspectColumn);
				}

				ParseAspects(aspectString, new[] { ',' }, out IList<string> aspects);
				// A row whose color cannot be read is counted in skippedCount and produces no
				// definition; this is the only reason a row is skipped.
				if (!colorParser.TryParseColorFromExcel(currentRow, out Color color))
				{
					skippedCount++;
					continue;
				}

				string group = "";
				if (hasGroupNameColumn)
				{
					group = content.GetValue(currentRow, groupNameColumn) ?? "";
				}

				float lineWidthFactor = 0;
				if (hasLineWidthFactorColumn)
				{
					// When float.TryParse rejects the cell, lineWidthFactor becomes 0, the same as
					// when the column is missing. Parsing follows the current culture.
					float.TryParse(content.GetValue(currentRow, lineWidthFactorColumn) ?? "", out lineWidthFactor);
				}

				string legendText = "";
				if(hasLegendTextColumn)
				{
					legendText = content.GetValue(currentRow, legendTextColumn) ?? "";
				}

				string legendDisplay = "";
				if(hasLegendDisplayColumn)
				{
					legendDisplay = content.GetValue(currentRow, legendDisplayColumn) ?? "";
				}

				bool isMarkup = false;
				if (hasIsMarkupColumn)
				{
					// Only the text "True", in any letter case, marks a row as markup; anything
					// else, including a blank cell, gives false.
					isMarkup = "True".Equals(content.GetValue(currentRow, isMarkupColumn), StringComparison.InvariantCultureIgnoreCase);
				}

				// A legend stays displayed unless the cell reads "no" (in any case) or "0". Blank
				// cells and a missing column both show it.
				bool isDisplayed = string.Compare(legendDisplay, "no", StringComparison.OrdinalIgnoreCase) != 0
									&& string.Compare(legendDisplay, "0", StringComparison.OrdinalIgnoreCase) != 0;

				colorDefinitions.Add(new ColorDefinition(color, aspects, condition, group, lineWidthFactor, legendText,isDisplayed, isMarkup));
				groups.Add(group);
			}

			return new ColorParserResult(colorDefinitions, skippedCount, groups);
		}

	}

	public class TextColorFileParser : ColorFileParser
	{
		private readonly string _content;

		public TextColorFileParser(string content)
		{
			_content = content;
		}

		public override ColorParserResult Parse()
		{
			var allLines = _content.SplitLines().ToList();
			var validLines = GetValidLines(allLines, out int skippedCount);
			// Text files have no group column, so the result always lists just the empty group
			// name.
			ICollection<string> groups = new List<string> {""};
			return new ColorParserResult(validLines, skippedCount, groups);
		}

		private IList<ColorDefinition> GetValidLines(IEnumerable<string> allLines, out int skippedCount)
		{
			skippedCount = 0;
			var colorDefinitions = new List<ColorDefinition>();
			// Blank or whitespace-only lines are dropped here and, unlike malformed lines, are not
			// counted as skipped.
			var validLines = allLines.Where(l => l != null && l.Trim().Length > 0);
			foreach (var validLine in validLines)
			{
				var sepChar = '?';
				// '|' is the separator whenever it is present, so with '|' the condition may
				// itself contain '?'; lines without '|' split on '?'.
				if (validLine.Contains('|'))
				{
					sepChar = '|';
				}

				var parts = validLine.Split(sepChar);
				// Exactly one separator is required: "A|B|C" yields three parts and is skipped,
				// and so is a line with no separator.
				if (parts.Length != 2)
				{
					skippedCount++;
					continue;
				}

				string colorString = null;
				string aspectString = null;

				// The left part holds the color string and, after the first ';', the aspects. For
				// example, "X;a;b|Q" gives color string "X", aspects "a" and "b", and condition
				// "Q".
				var colorParts = parts[0].Split(new[] { ';' }, 2);
				colorString = colorParts[0];
				if (colorParts.Length > 1)
				{
					aspectString = colorParts[1];
				}

				if (!TryParseColor(colorString, out Color color))
				{
					skippedCount++;
					continue;
				}

				ParseAspects(aspectString, new[] { ';' }, out IList<string> aspects);
				string condition = parts[1];

				colorDefinitions.Add(new ColorDefinition(color, aspects, condition, ""));
			}

			return colorDefinitions;
		}
	}

}
