// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: a result set with SQL Server column types, built from a SQLite reader (declared
// types, else inferred from the values) or from a DataTable (its column DataTypes).
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

public enum K { Int4, Int8, Bit, Float, Dec, Str, Date, Bin }
public class Col { public string Name; public K Kind; public byte Prec = 38, Scale; public bool Max; }

public class ResultSet
{
    public readonly List<Col> Cols = new();
    public readonly List<object[]> Rows = new();

    public static ResultSet From(SqliteDataReader r)
    {
        var rs = new ResultSet();
        var decl = new string[r.FieldCount];
        DataTable sch = null;
        try { sch = r.GetSchemaTable(); } catch { }
        for (int i = 0; i < decl.Length; i++)
        {
            rs.Cols.Add(new Col { Name = r.GetName(i) });
            try { decl[i] = r.GetDataTypeName(i).ToLowerInvariant(); } catch { decl[i] = ""; }
            // GetDataTypeName drops "(p,s)": read the full declared type of a plain table column
            if (sch?.Rows[i]["BaseTableName"] is string tbl && sch.Rows[i]["BaseColumnName"] is string col &&
                SQLitePCL.raw.sqlite3_table_column_metadata(Db.Current.Conn.Handle, sch.Rows[i]["BaseSchemaName"] as string, tbl, col,
                    out string full, out _, out _, out _, out _) == 0 && full != null)
                decl[i] = full.ToLowerInvariant();
        }
        while (r.Read()) { var v = new object[decl.Length]; r.GetValues(v); rs.Rows.Add(v); }
        for (int i = 0; i < decl.Length; i++)
        {
            string d = decl[i];
            K? k = d is "" or "integer" or "real" or "text" or "blob" ? null  // no declared type: infer
                : d.Contains("bigint") ? K.Int8 : d == "bit" ? K.Bit : d.Contains("date") || d.Contains("time") ? K.Date
                : d.Contains("int") ? K.Int4 : d.Contains("dec") || d.Contains("num") || d.Contains("money") ? K.Dec
                : d.Contains("float") || d.Contains("real") || d.Contains("double") ? K.Float
                : d.Contains("bin") || d.Contains("image") || d.Contains("blob") ? K.Bin : K.Str;
            var m = Regex.Match(d, @"\((\d+)\s*(?:,\s*(\d+))?\)");
            byte p = 18, s = 0;
            // A declared decimal or numeric without (p,s) gets 18,0, which is SQL Server's default
            // for decimal, and money gets 19,4 as in SQL Server.
            if (d.Contains("money")) (p, s) = (19, 4);
            else if (m.Success) (p, s) = (byte.Parse(m.Groups[1].Value), m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)0);
            rs.Settle(i, k, p, s);
        }
        return rs;
    }

    public static ResultSet From(DataTable t)
    {
        var rs = new ResultSet();
        foreach (DataColumn c in t.Columns) rs.Cols.Add(new Col { Name = c.ColumnName });
        foreach (DataRow row in t.Rows) rs.Rows.Add(row.ItemArray.Select(v => v == DBNull.Value ? null : v).ToArray());
        for (int i = 0; i < t.Columns.Count; i++)
        {
            var ty = t.Columns[i].DataType;
            K? k = ty == typeof(string) ? K.Str : ty == typeof(int) || ty == typeof(short) || ty == typeof(byte) ? K.Int4
                : ty == typeof(long) ? K.Int8 : ty == typeof(decimal) ? K.Dec : ty == typeof(double) || ty == typeof(float) ? K.Float
                : ty == typeof(DateTime) ? K.Date : ty == typeof(bool) ? K.Bit : ty == typeof(byte[]) ? K.Bin : null;
            // decimal: precision 38, scale = the largest scale among the values
            byte s = (byte)Math.Min(18, rs.Rows.Select(r => r[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max());
            rs.Settle(i, k, 38, s);
        }
        return rs;
    }

    /// Fixes column i's type (inferring it if k is null) and converts its values to .NET values of that type.
    void Settle(int i, K? k, byte p, byte s)
    {
        var c = Cols[i];
        var vals = Rows.Select(r => r[i]).Where(v => v != null && v != DBNull.Value).ToList();
        // A column with no declared type, such as a computed expression, is typed from its values
        // rather than from its operands as SQL Server does: text that all matches the date-time
        // pattern becomes a date, any fractional value float, integers int.
        c.Kind = k ?? (vals.Any(v => v is byte[]) ? K.Bin
            : vals.Any(v => v is string) ? (vals.All(v => v is string t && Regex.IsMatch(t, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?$")) ? K.Date : K.Str)
            : vals.Any(v => v is double or float or decimal) ? K.Float : vals.Any(v => v is long or int or short or byte) ? K.Int4 : K.Str);
        if (c.Kind == K.Int4 && vals.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue))) c.Kind = K.Int8;
        (c.Prec, c.Scale) = (Math.Max(p, (byte)1), Math.Min(s, p));
        try { foreach (var r in Rows) r[i] = Conv(c, r[i]); }
        catch { c.Kind = K.Str; foreach (var r in Rows) r[i] = Conv(c, r[i]); }
        c.Max = Rows.Any(r => r[i] is string t && t.Length > 4000 || r[i] is byte[] b && b.Length > 8000);
    }

    static object Conv(Col c, object v)
    {
        var inv = CultureInfo.InvariantCulture;
        if (v == null || v == DBNull.Value || (v is string e && e == "" && c.Kind is not K.Str)) return null;
        return c.Kind switch
        {
            K.Int4 => Convert.ToInt32(v, inv), K.Int8 => Convert.ToInt64(v, inv), K.Float => Convert.ToDouble(v, inv),
            K.Bit => v is string b ? b == "1" || b.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v, inv),
            K.Dec => Math.Round(Convert.ToDecimal(v, inv), Math.Min((int)c.Scale, 28), MidpointRounding.AwayFromZero),
            K.Date => Db.ParseDate(v) ?? throw new FormatException(),
            K.Bin => (byte[])v,
            _ => v is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : v is byte[] x ? Convert.ToHexString(x) : Convert.ToString(v, inv)
        };
    }

    public DataTable ToDataTable()
    {
        var t = new DataTable();
        foreach (var c in Cols)
            t.Columns.Add(Enumerable.Range(1, 99).Select(j => j == 1 ? c.Name : c.Name + j).First(n => !t.Columns.Contains(n)), c.Kind switch
            {
                K.Int4 => typeof(int), K.Int8 => typeof(long), K.Bit => typeof(bool), K.Float => typeof(double),
                K.Dec => typeof(decimal), K.Date => typeof(DateTime), K.Bin => typeof(byte[]), _ => typeof(string)
            });
        foreach (var r in Rows) t.Rows.Add(r.Select(v => v ?? DBNull.Value).ToArray());
        return t;
    }
}
