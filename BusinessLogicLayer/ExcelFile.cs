/*
 * Writes one report as an Excel 97 (.xls) workbook or as a PDF, and sends it as a download. Both
 * exporters walk the same sequence from Lines: header rows, a caption row, data rows and footer
 * rows, each with a bold flag. They differ only in how a line becomes cells. Send replaces
 * whatever the response held and ends it, so an export must be the last thing a request does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;

namespace BusinessLogicLayer
{
    // Report downloads named "<title>.xls" / "<title>.pdf": the header rows, the data's column
    // captions, its rows and the footer rows. A data row whose first cell is the total marker is
    // bold; a row with a cell "Test" is a group heading: its first cell alone, bold.
    public class ExcelFile
    {
        public void ExportToExcelforExcel(DataTable data, string title, string totalMarker, DataTable header, DataTable footer)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(title);
            NPOI.SS.UserModel.IFont font = book.CreateFont();
            font.IsBold = true;
            NPOI.SS.UserModel.ICellStyle bold = book.CreateCellStyle();
            bold.SetFont(font);
            int n = 0;
            // Each line becomes the next sheet row, counting from 0; every cell is set as text, so
            // numbers in the data arrive in Excel as strings.
            foreach (Tuple<string[], bool> line in Lines(data, totalMarker, header, footer))
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(n++);
                for (int i = 0; i < line.Item1.Length; i++)
                {
                    NPOI.SS.UserModel.ICell cell = row.CreateCell(i);
                    cell.SetCellValue(line.Item1[i]);
                    // One shared bold style serves every bold cell.
                    if (line.Item2) cell.CellStyle = bold;
                }
            }
            MemoryStream ms = new MemoryStream();
            book.Write(ms);
            Send(ms.ToArray(), title + ".xls", "application/vnd.ms-excel");
        }

        public void ExportToPDF(DataTable data, string title, string totalMarker, DataTable header, DataTable footer)
        {
            MemoryStream ms = new MemoryStream();
            // More than five data columns turn the A4 page to landscape; the margins are 20 points
            // on each side.
            Document doc = new Document(data.Columns.Count > 5 ? PageSize.A4.Rotate() : PageSize.A4, 20, 20, 20, 20);
            PdfWriter.GetInstance(doc, ms);
            doc.Open();
            // The table gets at least one column even when the data has none, and it spans the
            // full page width.
            PdfPTable table = new PdfPTable(Math.Max(data.Columns.Count, 1)) { WidthPercentage = 100 };
            foreach (Tuple<string[], bool> line in Lines(data, totalMarker, header, footer))
            {
                Font font = FontFactory.GetFont(line.Item2 ? FontFactory.HELVETICA_BOLD : FontFactory.HELVETICA, 8);
                foreach (string text in line.Item1)
                    table.AddCell(new PdfPCell(new Phrase(text, font)) { Colspan = line.Item1.Length == 1 ? table.NumberOfColumns : 1, Border = 0 });
            }
            doc.Add(table);
            doc.Close();
            Send(ms.ToArray(), title + ".pdf", "application/pdf");
        }

        // Each line's cells and whether it is bold.
        static IEnumerable<Tuple<string[], bool>> Lines(DataTable data, string totalMarker, DataTable header, DataTable footer)
        {
            foreach (DataRow r in header.Rows)
                yield return Tuple.Create(new[] { Convert.ToString(r[0]) }, true);
            yield return Tuple.Create(data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(), true);
            foreach (DataRow r in data.Rows)
            {
                string[] cells = r.ItemArray.Select(v => Convert.ToString(v)).ToArray();
                // e.g. the cells Equity, Test, 0 yield a line holding only Equity, in bold.
                if (cells.Contains("Test"))
                    yield return Tuple.Create(new[] { cells[0] }, true);
                else
                    yield return Tuple.Create(cells, cells[0] == totalMarker);
            }
            foreach (DataRow r in footer.Rows)
                yield return Tuple.Create(new[] { Convert.ToString(r[0]) }, false);
        }

        static void Send(byte[] bytes, string file, string type)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = type;
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + file + "\"");
            response.BinaryWrite(bytes);
            // End throws ThreadAbortException, so no page code after the export call runs.
            response.End();
        }
    }
}
