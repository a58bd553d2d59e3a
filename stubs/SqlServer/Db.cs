// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: the plug-in API - Db (the SQLite connection and its helpers), Args (RPC parameters),
// the partial classes Procedures / Functions / TableFunctions found by reflection, and the
// built-in T-SQL scalar functions (getdate, len, tsqlfmt, tsqldate) used by the rewriter.
using System.Data;
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

/// <summary>Stored procedures: IEnumerable&lt;DataTable&gt; Name(Db db, Args a); name = procedure name with '/' as '_'.</summary>
public static partial class Procedures { }
/// <summary>Scalar SQL functions: public static methods, registered on SQLite under their own name.</summary>
public static partial class Functions
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public static object getdate() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    public static object len(object s) => s == null ? null : Convert.ToString(s, Inv).TrimEnd().Length;
    /// convert(varchar, x, style): a date text in the given T-SQL style; anything else as text.
    public static object tsqlfmt(object x, object style)
    {
        var d = Db.ParseDate(x);
        if (d == null) return x == null ? null : Convert.ToString(x, Inv);
        string f = Convert.ToInt32(style) switch
        {
            101 => "MM/dd/yyyy", 102 => "yyyy.MM.dd", 103 => "dd/MM/yyyy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy",
            106 => "dd MMM yyyy", 107 => "MMM dd, yyyy", 108 => "HH:mm:ss", 110 => "MM-dd-yyyy", 111 => "yyyy/MM/dd",
            112 => "yyyyMMdd", 113 => "dd MMM yyyy HH:mm:ss:fff", 120 => "yyyy-MM-dd HH:mm:ss", 121 => "yyyy-MM-dd HH:mm:ss.fff",
            126 => "yyyy-MM-ddTHH:mm:ss.fff", _ => "MMM d yyyy  h:mmtt"
        };
        return d.Value.ToString(f, Inv);
    }
    /// convert(datetime, x [, style]): 'yyyy-MM-dd HH:mm:ss' text (style 103/104/105 read day first).
    public static object tsqldate(object x, object style)
    {
        if (x is string s && style != null && Convert.ToInt32(style) is 103 or 104 or 105 &&
            DateTime.TryParseExact(s.Trim(), new[] { "d/M/yyyy", "d.M.yyyy", "d-M-yyyy", "d/M/yyyy HH:mm:ss" }, Inv, DateTimeStyles.None, out var dd))
            return dd.ToString("yyyy-MM-dd HH:mm:ss");
        return Db.ParseDate(x)?.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
/// <summary>Table-valued functions in FROM: DataTable Name(Db db, string[] args) (literal args only).</summary>
public static partial class TableFunctions { }

/// <summary>Parameters of an RPC call, by name without '@', case-insensitive; missing → null / default.</summary>
public class Args
{
    public readonly Dictionary<string, object> Values = new(StringComparer.OrdinalIgnoreCase);
    public Args(IEnumerable<(string Name, object Value)> ps) { foreach (var p in ps) Values[p.Name.TrimStart('@')] = p.Value; }
    public bool Has(string n) => Obj(n) != null;
    public object Obj(string n) => Values.TryGetValue(n.TrimStart('@'), out var v) && v != DBNull.Value ? v : null;
    public string Str(string n) => Obj(n) is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(Obj(n), CultureInfo.InvariantCulture);
    public int Int(string n) => Obj(n) is { } v && $"{v}" != "" ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
    public decimal Dec(string n) => Obj(n) is { } v && $"{v}" != "" ? Convert.ToDecimal(v, CultureInfo.InvariantCulture) : 0m;
    public DateTime? Date(string n) => Db.ParseDate(Obj(n));
}

/// <summary>The one shared SQLite connection; all access is serialised with Lock.</summary>
public class Db
{
    public readonly SqliteConnection Conn;
    public readonly object Lock = new();
    /// <summary>The server's database, for scalar Functions (which get no Db argument).</summary>
    public static Db Current { get; private set; }
    readonly List<string> temps = new();
    int tempNo;
    HashSet<string> textCols;

    public Db(SqliteConnection c)
    {
        Conn = c;
        Current = this;
        c.Open();
        foreach (var m in typeof(Functions).GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            var ps = m.GetParameters();
            c.CreateFunction<object>(m.Name, args =>
            {
                if (args.Length != ps.Length) throw new ArgumentException($"{m.Name} takes {ps.Length} arguments");
                var a = new object[ps.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    var v = args[i] == DBNull.Value ? null : args[i];
                    var t = Nullable.GetUnderlyingType(ps[i].ParameterType) ?? ps[i].ParameterType;
                    a[i] = v == null || t == typeof(object) ? v : t == typeof(DateTime) ? ParseDate(v) : Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
                }
                try { return ToSqlite(m.Invoke(null, a)); } catch (TargetInvocationException e) { throw e.InnerException; }
            });
        }
    }

    /// <summary>A command on the SQLite text as given (no T-SQL rewriting); args by name with or without '@'.</summary>
    public SqliteCommand Command(string sql, IEnumerable<(string, object)> args)
    {
        var cmd = Conn.CreateCommand();
        cmd.CommandText = sql;
        foreach (var (n, v) in args ?? Array.Empty<(string, object)>())
            if (!cmd.Parameters.Contains(n.StartsWith('@') ? n : "@" + n))
                cmd.Parameters.AddWithValue(n.StartsWith('@') ? n : "@" + n, ToSqlite(v));
        return cmd;
    }
    public DataTable Query(string sql, params (string, object)[] args)
    {
        lock (Lock) { using var cmd = Command(sql, args); using var r = cmd.ExecuteReader(); return ResultSet.From(r).ToDataTable(); }
    }
    public int Exec(string sql, params (string, object)[] args)
    {
        lock (Lock)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(sql, @"^\s*(create|alter|drop)\s+table\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                textCols = null; // a table's columns changed: TextColumns reads them again
            using var cmd = Command(sql, args);
            return cmd.ExecuteNonQuery();
        }
    }
    public object Scalar(string sql, params (string, object)[] args)
    {
        lock (Lock) { using var cmd = Command(sql, args); var v = cmd.ExecuteScalar(); return v == DBNull.Value ? null : v; }
    }

    public static object ToSqlite(object v) => v switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss"),
        decimal m => (double)m,
        bool b => b ? 1L : 0L,
        Guid g => g.ToString(),
        int or short or byte => Convert.ToInt64(v),
        float f => (double)f,
        _ => v
    };

    public static DateTime? ParseDate(object v)
    {
        if (v is DateTime d) return d;
        if (v is not string s || s.Trim() == "") return null;
        return DateTime.TryParseExact(s.Trim(), new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm" },
                   CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ||
               DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : null;
    }

    /// <summary>Loads a table function's result into a temp table (dropped after the request); returns its name.</summary>
    public string TempTable(DataTable t)
    {
        var rs = ResultSet.From(t);
        string n = "tvf_" + ++tempNo;
        static string Decl(Col c) => c.Kind switch
        {
            K.Int4 => "int", K.Int8 => "bigint", K.Bit => "bit", K.Float => "float", K.Dec => $"decimal(38,{c.Scale})",
            K.Date => "datetime", K.Bin => "varbinary", _ => "nvarchar"
        };
        Exec($"create temp table {n} ({string.Join(",", rs.Cols.Select(c => $"[{c.Name}] {Decl(c)}"))})");
        temps.Add(n);
        string ins = $"insert into {n} values ({string.Join(",", rs.Cols.Select((c, i) => "@v" + i))})";
        foreach (var row in rs.Rows) Exec(ins, row.Select((v, i) => ("v" + i, v)).ToArray());
        return n;
    }
    public void DropTemps() { foreach (var n in temps) Exec("drop table if exists temp." + n); temps.Clear(); }

    /// <summary>Column names declared as text (char/text) in some table and as nothing else anywhere.</summary>
    public HashSet<string> TextColumns()
    {
        if (textCols != null) return textCols;
        var text = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var other = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (DataRow t in Query("select name from sqlite_master where type='table'").Rows)
            foreach (DataRow c in Query($"select name, type from pragma_table_info(@t)", ("t", t[0])).Rows)
            {
                string ty = c[1].ToString().ToLowerInvariant();
                (ty.Contains("char") || ty.Contains("text") ? text : other).Add(c[0].ToString());
            }
        text.ExceptWith(other);
        return textCols = text;
    }
}
