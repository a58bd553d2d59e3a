using System;
using System.Data;

namespace BusinessLogicLayer
{
    // Conversions and number/date formats the pages use.
    public class Converter
    {
        // Indian digit grouping (12,34,567.89); formatmoneyinUs groups by thousands.
        static readonly System.Globalization.NumberFormatInfo India = new System.Globalization.NumberFormatInfo { NumberGroupSizes = new[] { 3, 2 } };

        // The ASPxDateEdit EditFormatString for "Date".
        public string GetDateFormat(string kind)
        {
            return kind == "Date" ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm";
        }

        // A date text (as DateTime.ToString writes it) as "dd Mon yyyy".
        public string ArrangeDate2(string date)
        {
            return Convert.ToDateTime(date).ToString("dd MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        public string getFormattedvaluewithoriginalsign(decimal value)
        {
            return value.ToString("#,##0.00", India);
        }

        public string getFormattedvalueWithounDecimalPlaceOriginalSign(decimal value)
        {
            return value.ToString("#,##0", India);
        }

        // Two decimals, or four when the value has more.
        public string getFormattedvaluecheckorginaldecimaltwoorfour(decimal value)
        {
            return value.ToString(decimal.Round(value, 2) == value ? "#,##0.00" : "#,##0.0000", India);
        }

        public string formatmoneyinUs(decimal value)
        {
            return value.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        // The rows as <NewDataSet><Table1><column>value</column>...</Table1>...</NewDataSet>
        // (a table without a name is written as Table1).
        public string ConvertDataTableToXML(DataTable dt)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(dt.Copy());
            System.IO.StringWriter writer = new System.IO.StringWriter();
            ds.WriteXml(writer);
            return writer.ToString();
        }
    }
}
