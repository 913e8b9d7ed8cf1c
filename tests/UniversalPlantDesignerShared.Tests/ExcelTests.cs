/*
 * Tests the Excel facade that NewMath.Excel builds over ClosedXML, together with the colour-file
 * and link-file parsers. Facade tests write cells, styles, comments, hyperlinks and names, save to
 * a temp file and reopen by path, bytes and stream. They also check 1-based sheet lookup, Find
 * order and direction, and OLE colour conversion. The Workbook helper builds a sheet through
 * ClosedXmlExcelElement and reloads it from saved bytes. ExcelColorFileParser, DocumentLinkParser
 * and ColorParser then read it, covering header matching, skipped rows, cell-fill colours and
 * missing columns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using NewMath.Excel;
using Spreadsheet;
using UniversalPlantDesignerShared.ColorFiles;
using UniversalPlantDesignerShared.Utils;
using Xunit;
using Color32 = UnityEngine.Color32;
using ExcelApp = NewMath.Excel.Excel;

namespace UniversalPlantDesignerShared.Tests
{
    public class ExcelTests
    {
        [Fact]
        public void FacadeWritesSavesAndReadsBack()
        {
            var excel = new ExcelApp(new ClosedXmlExcelProvider());
            var workbook = excel.Workbooks.Add();
            // Worksheets are indexed from 1, and a new workbook has one sheet.
            var sheet = workbook.Worksheets[1];
            sheet.Name = "Data";
            sheet[1, 1].Value = "Name";
            sheet[1, 1].Font.Bold = true;
            sheet[1, 1].Interior.Color = Color.Red;
            sheet[1, 1].Borders.Color = Color.Blue;
            sheet[1, 1].AddComment("header");
            sheet[2, 1].Value2 = 2.5;
            // The value read back later is the computed 5.0, twice the 2.5 in A2.
            sheet[2, 2].Formula = "=A2*2";
            sheet[2, 2].NumberFormat = "0.00";
            // The display text "link" becomes the cell value; the address is checked through the
            // ClosedXML sheet.
            sheet[3, 1].Hyperlinks.Add(sheet[3, 1], "http://127.0.0.1/doc", null, "tip", "link");
            sheet.Names.Add("first", sheet[1, 1]);
            sheet.UsedRange.AutoFit(sheet);
            // A unique temp file that the finally block deletes whatever the assertions do.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            workbook.SaveAs(file);
            workbook.Close();

            try
            {
                var data = excel.Workbooks.Open(file).Worksheets["Data"];

                Assert.Equal("Name", data[1, 1].Value);
                Assert.Equal(2.5, data[2, 1].Value);
                Assert.Equal(5.0, data[2, 2].Value2);
                Assert.Equal(Color.Red.ToArgb(), data[1, 1].Interior.Color.Value.ToArgb());
                // A cell with no fill reads back as a null colour, not as white.
                Assert.Null(data[2, 1].Interior.Color);
                Assert.Equal("link", data[3, 1].Value);
                // ReferencedObject exposes the underlying ClosedXML worksheet.
                Assert.Equal(new Uri("http://127.0.0.1/doc"), ((IXLWorksheet)data.ReferencedObject).Cell(3, 1).GetHyperlink().ExternalAddress);
                // The same file also opens from a byte array and from a stream.
                Assert.Equal("Name", excel.Workbooks.Open(File.ReadAllBytes(file)).Worksheets[1][1, 1].Value);
                using (var stream = File.OpenRead(file))
                {
                    Assert.Equal(1, excel.Workbooks.Open(stream).Worksheets.Count);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WorksheetsAreFoundByOneBasedIndexOrName()
        {
            var worksheets = new ExcelApp(new ClosedXmlExcelProvider()).Workbooks.Add().Worksheets;
            worksheets.Add().Name = "Second";

            Assert.Equal(2, worksheets.Count);
            Assert.Equal("Second", worksheets[2].Name);
            // Lookup by name is case-sensitive and returns null on a miss, while an index outside
            // 1..Count throws.
            Assert.Null(worksheets["second"]);
            Assert.Throws<ArgumentOutOfRangeException>(() => worksheets[0]);
            Assert.Throws<ArgumentOutOfRangeException>(() => worksheets[3]);
        }

        [Fact]
        public void FindSearchesInTheGivenOrderAndDirection()
        {
            var sheet = new ExcelApp(new ClosedXmlExcelProvider()).Workbooks.Add().Worksheets[1];
            sheet[1, 2].Value = "pump 1";
            sheet[2, 1].Value = "Pump 2";
            sheet[3, 3].Value = 7;
            var used = sheet.UsedRange;

            // Find matches text without regard to case. By rows, row 1 comes first, giving (1,2).
            // By columns, column 1 comes first, giving (2,1). Searching backwards by columns gives
            // the last match in column order, (1,2).
            var byRows = used.Find("pump", XlSearchOrder.xlByRows, XlSearchDirection.xlNext);
            var byColumns = used.Find("PUMP", XlSearchOrder.xlByColumns, XlSearchDirection.xlNext);
            var lastByColumns = used.Find("pump", XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious);

            Assert.Equal((1, 2), (byRows.Row, byRows.Column));
            Assert.Equal((2, 1), (byColumns.Row, byColumns.Column));
            Assert.Equal((1, 2), (lastByColumns.Row, lastByColumns.Column));
            Assert.Null(used.Find("valve", XlSearchOrder.xlByRows, XlSearchDirection.xlNext));
            // C3 stretches the used range to A1:C3, which is 3 by 3, so 9 cells.
            Assert.Equal((9, 3, 3), (used.Count, used.Rows.Count, used.Columns.Count));
            Assert.Equal("Pump 2", used[2, 1].Value);
            // The integer 7 reads back as the double 7.0.
            Assert.Equal(7.0, sheet.Range[3, 3].Value);
        }

        [Fact]
        public void ExcelColoursConvertFromAndToOle()
        {
            // OLE colours store red in the low byte, so red is 255 and 0xFF0000 is blue. Null maps
            // to -4142 and back.
            Assert.Equal(255, ExcelColorHelper.ConvertToExcel(Color.Red));
            Assert.Equal(-4142, ExcelColorHelper.ConvertToExcel(null));
            Assert.Null(ExcelColorHelper.ConvertFromExcel(-4142));
            Assert.Equal(Color.Blue.ToArgb(), ExcelColorHelper.ConvertFromExcel((object)0xFF0000L).Value.ToArgb());
            // A value that is not a number converts to null instead of throwing.
            Assert.Null(ExcelColorHelper.ConvertFromExcel((object)"red"));
        }

        /// <summary>
        /// Builds the workbook, saves it and reads it again; the first sheet, not "UPV", is active.
        /// </summary>
        private static ClosedXmlExcelElement Workbook(string sheetName, params string[][] rows)
        {
            var element = new ClosedXmlExcelElement();
            // A first sheet with its own content means a parser that ignored the active sheet
            // would read the wrong data.
            element.AddWorksheet("Other");
            element.SetValue(0, 0, "unrelated");
            element.AddWorksheet(sheetName);
            element.SetActive(sheetName);
            for (var line = 0; line < rows.Length; line++)
            {
                for (var column = 0; column < rows[line].Length; column++)
                {
                    if (rows[line][column] != null)
                    {
                        element.SetValue(line, column, rows[line][column]);
                    }
                }
            }
            // The first cell of the last row, the colour column, is filled blue so a row without
            // colour text can take its colour from the fill.
            element.SetCellColor(rows.Length - 1, 0, UnityEngine.Color.blue);

            // Reloading from a copy of the saved bytes makes the parsers see only what a saved
            // file would hold.
            var stream = new MemoryStream();
            element.Save(stream);
            return new ClosedXmlExcelElement(new MemoryStream(stream.ToArray()));
        }

        [Fact]
        public void ExcelColorFileIsReadFromTheUpvSheet()
        {
            // The header " color " still matches despite spaces and case. "notacolour" makes its
            // row skipped, and the last row has no colour text but takes the blue fill.
            var workbook = Workbook("UPV",
                new[] { " color ", "CONDITION", "Aspect", "GroupName", "Line_Width_Factor", "Legend_Text", "Legend_Display", "MarkUp" },
                new[] { "red", "A = 1", "Pipe, Valve", "Lines", "2.5", "legend", "no", "true" },
                new[] { "notacolour", "B = 2", null, "Skipped" },
                new[] { null, "C = 3", null, "lines" });

            var result = new ExcelColorFileParser(workbook).Parse();

            // After parsing, the UPV sheet is active even though the reloaded workbook opened with
            // "Other".
            Assert.Equal("UPV", workbook.ActiveSheet);
            Assert.Equal(1, result.SkippedCount);
            // "Lines" and "lines" give one group, and the group of the skipped row is not listed.
            Assert.Equal(new[] { "Lines" }, result.Groups);
            var red = result.ColorDefinitions[0];
            Assert.Equal(new Color32(255, 0, 0, 255), red.Color);
            // The Aspect text is split at the comma and the parts trimmed.
            Assert.Equal(new[] { "Pipe", "Valve" }, red.Aspects);
            // Legend_Display "no" reads as false and MarkUp "true" as true.
            Assert.Equal(("A = 1", "Lines", 2.5f, "legend", false, true), (red.ConditionQuery, red.GroupName, red.LineWidthFactor, red.LegendText, red.LegendDisplay, red.IsMarkup));
            var filled = result.ColorDefinitions[1];
            Assert.Equal(new Color32(0, 0, 255, 255), filled.Color);
            // Missing cells give width 0, empty legend text, legend shown and not markup.
            Assert.Equal(("C = 3", 0f, "", true, false), (filled.ConditionQuery, filled.LineWidthFactor, filled.LegendText, filled.LegendDisplay, filled.IsMarkup));
        }

        [Fact]
        public void ExcelColorFileWithoutColourColumnSkipsEveryRow()
        {
            var result = new ExcelColorFileParser(Workbook("UPV", new[] { "Condition" }, new[] { "A = 1" }, new[] { "B = 2" })).Parse();

            Assert.Empty(result.ColorDefinitions);
            // With no colour column both data rows are skipped, and Groups still holds one empty
            // name.
            Assert.Equal(2, result.SkippedCount);
            Assert.Equal(new[] { "" }, result.Groups);
        }

        [Fact]
        public void ExcelLinkFileGivesLinksWithColours()
        {
            var workbook = Workbook("Links",
                new[] { "Color", "Name", "Link", "Condition" },
                new[] { "#00FF00", "doc", "http://127.0.0.1/a", "x = 1" },
                new[] { "bad", "doc2", "file:///b", "y = 2" },
                new[] { null, "doc3", "file:///c", "z = 3" });
            workbook.SetActive("Links");

            var result = DocumentLinkParser.ParseLinks(workbook);
            var links = result.Links.ToList();

            Assert.Empty(result.Errors);
            // The count includes the header row: one header and three data rows.
            Assert.Equal(4, result.AllLinesCount);
            Assert.Equal(("doc", "http://127.0.0.1/a", "x = 1"), (links[0].Name, links[0].Url, links[0].Query));
            ParserTests.AssertColor(new Color32(0, 255, 0, 255), links[0].Color.Value);
            // Colour text that is not a colour leaves Color null without an error; blank text
            // falls back to the blue fill.
            Assert.Null(links[1].Color);
            ParserTests.AssertColor(new Color32(0, 0, 255, 255), links[2].Color.Value);
            // A column name that is not in the header makes TryParseColorFromExcel return false.
            Assert.False(new ColorParser(workbook, "Colour").TryParseColorFromExcel(1, out _));
        }

        [Fact]
        public void ExcelLinkFileWithoutLinkColumnRecordsAnError()
        {
            var workbook = Workbook("Links", new[] { "Name", "Condition" }, new[] { "doc", "x = 1" });
            workbook.SetActive("Links");

            var result = DocumentLinkParser.ParseLinks(workbook);

            // A missing Link column yields one error naming the required columns, yet the row is
            // still read with a null Url.
            Assert.Equal(new[] { "File doesn't contain all required columns: Link, Condition, Name" }, result.Errors);
            Assert.Equal(("doc", null, "x = 1"), (result.Links.Single().Name, result.Links.Single().Url, result.Links.Single().Query));
        }
    }
}
