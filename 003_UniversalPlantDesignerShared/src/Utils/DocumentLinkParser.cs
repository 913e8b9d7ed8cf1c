/*
 * Turns a link list into LinkParserResult entries of name, url, query and optional color, from
 * either a spreadsheet or plain text. The spreadsheet path finds columns by header name and reads
 * one link per data row. The text path reads one link per line, with '|' or '?' between fields.
 * Malformed input is recorded as an error in the result rather than thrown, and valid rows are
 * still added.
 */
using System.Collections.Generic;
using System.Linq;
using UniversalPlantDesignerShared.Utils.Excel;
using UnityEngine;

namespace UniversalPlantDesignerShared.Utils
{
    public static class DocumentLinkParser
    {
        private const string _linkColumnName = "Link";
        private const string _conditionColumnName = "Condition";
        private const string _nameColumnName = "Name";
        private const string _colorColumnName = "Color";

        /// <summary>
        /// AllLinesCount is the sheet's full row count, including the header.
        /// </summary>
        public static LinkParserResult ParseLinks(IExcelElement file)
        {
            var lines = file.CellRangeRows;
            var result = new LinkParserResult(lines);

            var helper = new ExcelHelper(file);
            var required = new[] { _linkColumnName, _conditionColumnName, _nameColumnName };
            // A missing column only adds an error. Parsing continues with whatever index
            // GetColumnIndex returns for that column.
            if (!helper.HasColumns(required))
            {
                result.AddError("File doesn't contain all required columns: " + string.Join(", ", required));
            }

            int linkColumn = helper.GetColumnIndex(_linkColumnName);
            int conditionColumn = helper.GetColumnIndex(_conditionColumnName);
            int nameColumn = helper.GetColumnIndex(_nameColumnName);
            // Color is optional: when the column is absent, every link gets a null color.
            var colorParser = new ColorParser(file, _colorColumnName);

            // Starts at 1 to skip the header row.
            for (var i = 1; i < lines; ++i)
            {
                var url = file.GetValue(i, linkColumn);
                var condition = file.GetValue(i, conditionColumn);
                var name = file.GetValue(i, nameColumn);

                var foundColor = colorParser.TryParseColorFromExcel(i, out var color);

                result.AddLine(new LinkParserLink(name, url, condition, foundColor ? color : (Color?)null));
            }

            return result;
        }

        /// <summary>
        /// Accepted layouts are url?query, url?query?name, and the same with a fourth color field.
        /// '|' replaces '?' as the separator whenever the line contains a '|'.
        /// </summary>
        public static LinkParserResult ParseLinks(string fileContent)
        {
            // SplitLines drops empty lines, so AllLinesCount counts only non-empty lines.
            var lines = fileContent.SplitLines().ToList();

            var result = new LinkParserResult(lines.Count);

            foreach (var line in lines)
            {
                var separator = '?';
                if (line.Contains("|"))
                {
                    separator = '|';
                }

                // Empty fields are removed, so "a||b" counts as two parts.
                var parts = line.Split(new char[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2 && parts.Length != 3 && parts.Length != 4)
                {
                    result.AddError($"Line '{line}' is not in a valid format.");
                    continue;
                }

                var color = new Color();
                var foundColor = false;

                string name = null;
                switch (parts.Length)
                {
                    case 4:
                        name = parts[2];
                        // An unparsable color leaves the link without a color rather than
                        // rejecting the line.
                        foundColor = ColorParser.TryParseColor(parts[3], out color);

                        break;
                    case 3:
                        name = parts[2];

                        break;
                    case 2:

                        name = parts[0];

                        break;
                    default:
                        break;
                }

                // The argument order is (name, url, query). Here parts[0] is passed as the url and
                // parts[1] as the query, so "a|b|c" gives name "c", url "a", query "b".
                result.AddLine(new LinkParserLink(name, parts[0], parts[1], foundColor ? color : (Color?)null));
            }

            return result;
        }
    }

    /// <summary>
    /// Collects the links and error messages of one parse. Errors and Links expose the live lists
    /// in insertion order.
    /// </summary>
    public class LinkParserResult
    {
        public readonly int AllLinesCount;

        public LinkParserResult(int allLinesCount)
        {
            this.AllLinesCount = allLinesCount;
        }

        public IEnumerable<string> Errors => this._errors;
        public IEnumerable<LinkParserLink> Links => this._links;
        private readonly List<string> _errors = new List<string>();

        private readonly List<LinkParserLink> _links = new List<LinkParserLink>();

        public void AddError(string error)
        {
            this._errors.Add(error);
        }

        public void AddLine(LinkParserLink link)
        {
            this._links.Add(link);
        }
    }

    public struct LinkParserLink
    {
        public readonly string Name;
        public readonly string Query;
        public readonly string Url;
        /// <summary>
        /// Null when no color was given or the color could not be parsed.
        /// </summary>
        public readonly Color? Color;

        public LinkParserLink(string name, string url, string query, Color? color)
        {
            this.Name = name;
            this.Query = query;
            this.Url = url;
            this.Color = color;
        }
    }
}
