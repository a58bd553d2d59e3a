// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: the T-SQL → SQLite rewriter - a short list of steps for the forms this project
// sends (string literals are masked first so no step touches their text).
using System.Data;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

static class Rewriter
{
    const RegexOptions I = RegexOptions.IgnoreCase;
    static readonly StringComparer OIC = StringComparer.OrdinalIgnoreCase;

    /// Splits a batch into statements at ';' outside quotes and brackets.
    public static List<string> Split(string sql)
    {
        var list = new List<string>();
        var sb = new StringBuilder();
        char q = '\0';
        foreach (char ch in sql)
        {
            if (q != '\0') { if (ch == q) q = '\0'; }
            else if (ch is '\'' or '"') q = ch;
            else if (ch == '[') q = ']';
            else if (ch == ';') { list.Add(sb.ToString()); sb.Clear(); continue; }
            sb.Append(ch);
        }
        list.Add(sb.ToString());
        return list;
    }

    public static string Rewrite(string sql, Db db)
    {
        // 1. string literals → \u0001n\u0002 (N'..' loses its N)
        var lits = new List<string>();
        string m = Regex.Replace(sql, @"(?:(?<!\w)[Nn])?'(?:[^']|'')*'", x =>
        {
            lits.Add(x.Value.TrimStart('N', 'n'));
            return $"\u0001{lits.Count - 1}\u0002";
        });
        // 2. table hints, dbo. prefixes, @@identity / scope_identity(), isnull( → ifnull(
        m = Regex.Replace(m, @"\bwith\s*\(\s*nolock\s*\)|\(\s*nolock\s*\)", "", I);
        m = Regex.Replace(m, @"(\[dbo\]|\bdbo)\s*\.\s*", "", I);
        // Both map to SQLite's last inserted rowid, unlike SQL Server, where @@IDENTITY also sees
        // identity values from other scopes (such as triggers) and SCOPE_IDENTITY() only the
        // current one.
        m = Regex.Replace(m, @"@@identity|\bscope_identity\s*\(\s*\)", "last_insert_rowid()", I);
        m = Regex.Replace(m, @"\bisnull\s*\(", "ifnull(", I);
        // 3. table-valued functions (TableFunctions.Name(literal args...)) → a temp table holding their result
        foreach (var f in typeof(TableFunctions).GetMethods(BindingFlags.Public | BindingFlags.Static))
            for (Match x; (x = Regex.Match(m, $@"\b{f.Name}\s*\(", I)).Success;)
            {
                int open = x.Index + x.Length - 1, close = Close(m, open);
                string inner = m[(open + 1)..close];
                var args = inner.Trim() == "" ? Array.Empty<string>() : Args(inner).Select(a =>
                {
                    a = Regex.Replace(a.Trim(), "\u0001(\\d+)\u0002", y => lits[int.Parse(y.Groups[1].Value)]);
                    return a.StartsWith('\'') ? a[1..^1].Replace("''", "'") : a.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : a;
                }).ToArray();
                var t = (DataTable)f.Invoke(null, new object[] { db, args });
                m = m[..x.Index] + db.TempTable(t) + m[(close + 1)..];
            }
        // 4. convert(type, x [, style]): to text (style → tsqlfmt, date styles like 106 'dd Mon yyyy'),
        //    to integer / real, to datetime (tsqldate); innermost (last) first
        for (Match x; (x = Regex.Matches(m, @"\bconvert\s*\(", I).LastOrDefault()) != null;)
        {
            int open = x.Index + x.Length - 1, close = Close(m, open);
            var a = Args(m[(open + 1)..close]);
            string ty = a[0].Trim().ToLowerInvariant(), v = a.Count > 1 ? a[1] : "null", style = a.Count > 2 ? a[2].Trim() : null;
            var n = Regex.Match(ty, @"^\w*char\s*\(\s*(\d+)\s*\)");
            string r = ty.Contains("char") || ty.Contains("text") ? (style != null ? $"tsqlfmt({v},{style})" : $"cast({v} as text)")
                : ty.Contains("date") || ty.Contains("time") ? $"tsqldate({v},{style ?? "null"})"
                : Regex.IsMatch(ty, "dec|num|money|float|real") ? $"cast({v} as real)" : $"cast({v} as integer)";
            if (n.Success) r = $"substr({r},1,{n.Groups[1].Value})";
            m = m[..x.Index] + r + m[(close + 1)..];
        }
        // 5. select [distinct] top N ... → select [distinct] ... limit N (at the end of the enclosing (sub)query)
        for (Match x; (x = Regex.Match(m, @"\bselect\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?", I)).Success;)
        {
            int e = x.Index + x.Length, depth = 0;
            for (; e < m.Length; e++)
                if (m[e] == '(') depth++;
                else if (m[e] == ')' && depth-- == 0) break;
            m = m[..x.Index] + "select " + x.Groups[1].Value + m[(x.Index + x.Length)..e] + " limit " + x.Groups[2].Value + " " + m[e..];
        }
        // 6. '+' chains with a string operand → '||'
        m = Concat(m, db);
        return Regex.Replace(m, "\u0001(\\d+)\u0002", x => lits[int.Parse(x.Groups[1].Value)]);
    }

    static int Close(string s, int open)
    {
        for (int i = open, d = 0; i < s.Length; i++)
            if (s[i] == '(') d++;
            else if (s[i] == ')' && --d == 0) return i;
        throw new Exception("unbalanced parentheses in: " + s);
    }

    /// Splits at top-level commas.
    static List<string> Args(string s)
    {
        var list = new List<string>();
        int d = 0, start = 0;
        for (int i = 0; i < s.Length; i++)
            if (s[i] == '(') d++;
            else if (s[i] == ')') d--;
            else if (s[i] == ',' && d == 0) { list.Add(s[start..i]); start = i + 1; }
        list.Add(s[start..]);
        return list;
    }

    static readonly Regex Tok = new(@"\u0001\d+\u0002|(?:\[[^\]]*\]|[A-Za-z_@#][\w@#$]*)(?:\s*\.\s*(?:\[[^\]]*\]|[A-Za-z_@#][\w@#$]*|\*))*|\d+(?:\.\d+)?|\|\||\S");
    static readonly HashSet<string> StrFuncs = new(OIC) { "ltrim", "rtrim", "trim", "upper", "lower", "substring", "substr", "replace", "tsqlfmt", "char", "space", "replicate", "group_concat", "printf" };
    static readonly HashSet<string> PassFuncs = new(OIC) { "ifnull", "coalesce", "nullif", "max", "min" };
    static readonly HashSet<string> Keywords = new(OIC) { "select", "from", "where", "and", "or", "not", "in", "exists", "as", "on", "join", "when", "then", "else", "case", "end", "values", "by", "is", "like", "between", "union", "all", "distinct", "having", "into", "set", "null", "limit" };

    /// In each chain a + b + c (same nesting level), if any operand is a string - a literal, a column
    /// declared char/text, a string function, or a group containing one - every '+' becomes '||'.
    static string Concat(string m, Db db)
    {
        if (!m.Contains('+')) return m;
        var t = Tok.Matches(m).ToList();
        var s = t.Select(x => x.Value).ToArray();
        int n = s.Length;
        var match = new int[n]; var depth = new int[n]; var st = new Stack<int>();
        for (int i = 0, d = 0; i < n; i++)
            if (s[i] == "(") { depth[i] = d++; st.Push(i); }
            else if (s[i] == ")") { depth[i] = --d; if (st.Count > 0) { int o = st.Pop(); match[o] = i; match[i] = o; } }
            else depth[i] = d;
        HashSet<string> text = null;
        bool IsId(string x) => char.IsLetter(x[0]) || x[0] is '[' or '_';
        bool IsFunc(int i) => i + 1 < n && s[i + 1] == "(" && IsId(s[i]) && !Keywords.Contains(s[i]);
        int RightEnd(int i) => IsFunc(i) ? match[i + 1] : s[i] == "(" ? match[i] : i;
        int LeftStart(int j) => s[j] == ")" ? (match[j] > 0 && IsFunc(match[j] - 1) ? match[j] - 1 : match[j]) : j;
        bool Group(int a, int b)
        {
            for (int i = a + 1; i < b; i++)
                if (depth[i] == depth[a] + 1 && (s[i][0] == '\u0001' || s[i] == "||")) return true;
            int f = a + 1 < b && s[a + 1].Equals("select", StringComparison.OrdinalIgnoreCase) ? a + 2 : a + 1;
            return f < b && StrOp(f, RightEnd(f));
        }
        bool StrOp(int a, int b)
        {
            if (a == b) return s[a][0] == '\u0001' || IsId(s[a]) && (text ??= db.TextColumns()).Contains(s[a].Split('.')[^1].Trim(' ', '[', ']'));
            if (IsFunc(a))
                return StrFuncs.Contains(s[a]) || s[a].Equals("cast", StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(string.Join(" ", s[a..b]), @"\bas\s+(n?(var)?char|text)", I)
                    || PassFuncs.Contains(s[a]) && Group(a + 1, b);
            return s[a] == "(" && Group(a, b);
        }
        var done = new bool[n];
        foreach (int k in Enumerable.Range(0, n).Where(i => s[i] == "+").OrderByDescending(i => depth[i]).ToList())
        {
            if (done[k]) continue;
            var plus = new List<int> { k };
            bool str = false;
            for (int j = k; j > 0;)
            {
                int a = LeftStart(j - 1);
                str |= StrOp(a, j - 1);
                if (a > 0 && s[a - 1] == "+") plus.Add(j = a - 1); else break;
            }
            for (int j = k; j + 1 < n;)
            {
                int b = RightEnd(j + 1);
                str |= StrOp(j + 1, b);
                if (b + 1 < n && s[b + 1] == "+") plus.Add(j = b + 1); else break;
            }
            foreach (var x in plus) { done[x] = true; if (str) s[x] = "||"; }
        }
        var sb = new StringBuilder(m);
        for (int i = n - 1; i >= 0; i--)
            if (s[i] == "||" && t[i].Value == "+") sb.Remove(t[i].Index, 1).Insert(t[i].Index, "||");
        return sb.ToString();
    }
}
