// Stand-in for the DevExpress ASP.NET controls (not served by any registry): the grid exporter
// (DevExpress.Web.ASPxGridView.Export). It writes the grid's visible columns (captions) and its
// bound rows after the grid's filter as a download named <grid ID>.<ext> and ends the response.
// PDF via iTextSharp.LGPLv2.Core (standard Helvetica), XLS via NPOI (HSSF); RTF and CSV by hand.
//
// <%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxGridView.Export" TagPrefix="dxwgv" %>
// <dxwgv:ASPxGridViewExporter ID="exporter" runat="server" GridViewID="gridUnAllocated" />
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;

namespace DevExpress.Web.ASPxGridView.Export
{
    /// <summary>
    /// The download is always named after the grid's ID plus a fixed extension; the DevExpress
    /// exporter has a FileName property for choosing that name, which this stub does not have.
    /// </summary>
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID { get; set; }

        ASPxGridView Grid()
        {
            var grid = (NamingContainer.FindControl(GridViewID) ?? Page.FindControl(GridViewID)) as ASPxGridView;
            if (grid == null) throw new InvalidOperationException("ASPxGridViewExporter: no ASPxGridView with ID '" + GridViewID + "'.");
            return grid;
        }

        // Captions first, then one array of values per visible row.
        List<object[]> Table(out string[] captions, out string name)
        {
            var grid = Grid();
            name = grid.ID;
            var cols = grid.VisibleColumns().OfType<GridViewDataColumn>().ToList();
            captions = cols.Select(ASPxGridView.Caption).ToArray();
            return grid.VisibleRows().Select(r => cols.Select(c =>
                c.FieldName != null && r.Table.Columns.Contains(c.FieldName) ? r[c.FieldName] : null).ToArray()).ToList();
        }

        public void WritePdfToResponse()
        {
            string[] captions; string name;
            var rows = Table(out captions, out name);
            var ms = new MemoryStream();
            // The page turns to landscape here only when there are more than five columns, with
            // fixed 20-point margins and 8-point Helvetica. The DevExpress exporter takes
            // orientation from its Landscape property instead.
            var doc = new Document(captions.Length > 5 ? PageSize.A4.Rotate() : PageSize.A4, 20, 20, 20, 20);
            PdfWriter.GetInstance(doc, ms);
            doc.Open();
            var table = new PdfPTable(Math.Max(captions.Length, 1)) { WidthPercentage = 100, HeaderRows = 1 };
            var bold = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 8);
            var plain = FontFactory.GetFont(FontFactory.HELVETICA, 8);
            foreach (var c in captions) table.AddCell(new PdfPCell(new Phrase(c, bold)) { GrayFill = 0.85f });
            foreach (var r in rows) foreach (var v in r) table.AddCell(new Phrase(ASPxGridView.Text(v), plain));
            if (captions.Length == 0) table.AddCell("");
            doc.Add(table);
            doc.Close();
            Send(ms.ToArray(), name + ".pdf", "application/pdf");
        }

        public void WriteXlsToResponse()
        {
            string[] captions; string name;
            var rows = Table(out captions, out name);
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet(name);
            var head = sheet.CreateRow(0);
            for (int i = 0; i < captions.Length; i++) head.CreateCell(i).SetCellValue(captions[i]);
            for (int r = 0; r < rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int i = 0; i < rows[r].Length; i++)
                {
                    object v = rows[r][i];
                    if (v is int || v is long || v is short || v is decimal || v is double || v is float)
                        row.CreateCell(i).SetCellValue(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    else
                        row.CreateCell(i).SetCellValue(ASPxGridView.Text(v));
                }
            }
            var ms = new MemoryStream();
            book.Write(ms);
            Send(ms.ToArray(), name + ".xls", "application/vnd.ms-excel");
        }

        public void WriteRtfToResponse()
        {
            string[] captions; string name;
            var rows = Table(out captions, out name);
            var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\fs18" + "\n");
            Action<IEnumerable<string>, bool> row = (cells, bold) =>
            {
                sb.Append(@"\trowd\trgaph60");
                int n = cells.Count();
                for (int i = 1; i <= n; i++) sb.Append(@"\clbrdrt\brdrs\clbrdrl\brdrs\clbrdrb\brdrs\clbrdrr\brdrs\cellx").Append(i * 10000 / Math.Max(n, 1));
                foreach (var c in cells) sb.Append(@"\pard\intbl").Append(bold ? @"\b " : " ").Append(Rtf(c)).Append(bold ? @"\b0\cell" : @"\cell");
                sb.Append("\\row\n");
            };
            row(captions, true);
            foreach (var r in rows) row(r.Select(ASPxGridView.Text), false);
            sb.Append(@"\pard}");
            Send(Encoding.ASCII.GetBytes(sb.ToString()), name + ".rtf", "application/rtf");
        }

        public void WriteCsvToResponse()
        {
            string[] captions; string name;
            var rows = Table(out captions, out name);
            var sb = new StringBuilder();
            foreach (var line in new[] { captions }.Concat(rows.Select(r => r.Select(ASPxGridView.Text).ToArray())))
                sb.Append(string.Join(",", line.Select(Csv))).Append("\r\n");
            Send(new UTF8Encoding(false).GetBytes(sb.ToString()), name + ".csv", "text/csv");
        }

        static string Csv(string s)
        {
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        static string Rtf(string s)
        {
            var sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c > 127) sb.Append(@"\u").Append((int)(short)c).Append('?');
                else if (c == '\n') sb.Append(@"\line ");
                else if (c != '\r') sb.Append(c);
            }
            return sb.ToString();
        }

        void Send(byte[] bytes, string file, string type)
        {
            var response = Page.Response;
            response.Clear();
            response.ContentType = type;
            response.AddHeader("Content-Disposition", "attachment; filename=" + file);
            response.BinaryWrite(bytes);
            response.End();
        }
    }
}
