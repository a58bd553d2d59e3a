// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: one TDS 7.4 session - packets, PRELOGIN (no encryption), LOGIN7, SQL batch, RPC
// (stored procedures by name, sp_executesql), ATTENTION, transaction requests; result sets,
// row counts and errors written as TDS tokens.
using System.Data;
using System.Numerics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

class TdsSession
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    readonly Stream net;
    readonly Db db;
    int packetSize = 4096;
    MemoryStream buf;
    BinaryWriter w;
    byte[] msg;
    int p; // read position in msg

    public TdsSession(Stream s, Db d) { net = s; db = d; }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type = ReadMessage();
                w = new BinaryWriter(buf = new MemoryStream());
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(); break;
                    // Statements in a batch run one after another under db.Lock, and a response is
                    // written only once the whole message has run.
                    case 0x01: SkipHeaders(); Exec(Encoding.Unicode.GetString(msg, p, msg.Length - p), null, false); break;
                    case 0x03: SkipHeaders(); Rpc(); break;
                    // The acknowledgement cancels nothing, because each request is answered in
                    // full before the next message is read.
                    case 0x06: Done(DONE, 0x20, 0, 0); break; // attention: acknowledge
                    case 0x0E: SkipHeaders(); Transaction(); break;
                    default: Error($"TDS message type 0x{type:X2} not supported"); Done(DONE, 2, 0, 0); break;
                }
                Send();
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or ObjectDisposedException) { }
        finally { net.Dispose(); }
    }

    // ---- packets ----
    byte ReadMessage()
    {
        var body = new MemoryStream();
        var h = new byte[8];
        while (true)
        {
            net.ReadExactly(h);
            var part = new byte[(h[2] << 8 | h[3]) - 8];
            net.ReadExactly(part);
            body.Write(part);
            if ((h[1] & 1) != 0) { msg = body.ToArray(); p = 0; return h[0]; } // status 0x08 (reset connection) needs nothing
        }
    }

    void Send()
    {
        var data = buf.ToArray();
        int off = 0; byte id = 1;
        do
        {
            int n = Math.Min(packetSize - 8, data.Length - off);
            bool last = off + n == data.Length;
            net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x34, id++, 0 });
            net.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        net.Flush();
    }

    // ---- reading ----
    int U8() => msg[p++];
    int U16() { int v = msg[p] | msg[p + 1] << 8; p += 2; return v; }
    byte[] Bytes(int n) { var b = msg.AsSpan(p, n).ToArray(); p += n; return b; }
    long LE(int n) { long v = 0; for (int i = 0; i < n; i++) v |= (long)msg[p + i] << (8 * i); p += n; return v; }
    string Str(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    void SkipHeaders() { int n = BitConverter.ToInt32(msg, 0); p = n >= 4 && n <= msg.Length ? n : 0; }

    /// One RPC parameter value (TYPE_INFO + value) as a .NET value; null for NULL.
    object Value()
    {
        int t = U8();
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN BITN FLTN MONEYN DATETIMEN GUID
                {
                    U8(); int l = U8();
                    if (l == 0) return null;
                    if (t == 0x24) return new Guid(Bytes(16));
                    long v = LE(l);
                    if (t == 0x26) return l switch { 1 => (byte)v, 2 => (short)v, 4 => (int)v, _ => v };
                    if (t == 0x68) return v != 0;
                    if (t == 0x6D) return l == 4 ? BitConverter.Int32BitsToSingle((int)v) : BitConverter.Int64BitsToDouble(v);
                    if (t == 0x6E) return l == 4 ? (int)v / 10000m : ((v << 32) | (long)((ulong)v >> 32)) / 10000m;
                    return l == 4 ? new DateTime(1900, 1, 1).AddDays((ushort)v).AddMinutes((ushort)(v >> 16))
                                  : new DateTime(1900, 1, 1).AddDays((int)v).AddMilliseconds(Math.Round((uint)(v >> 32) * 10 / 3.0));
                }
            case 0x6A: case 0x6C: // DECIMALN NUMERICN
                {
                    U8(); U8(); byte scale = (byte)U8(); int l = U8();
                    if (l == 0) return null;
                    bool neg = U8() == 0;
                    var m = new BigInteger(Bytes(l - 1), isUnsigned: true);
                    return (decimal)m / (decimal)BigInteger.Pow(10, scale) * (neg ? -1 : 1);
                }
            case 0x2A: case 0x2B: case 0x28: // DATETIME2N DATETIMEOFFSETN DATEN
                {
                    int scale = t == 0x28 ? 0 : U8(), l = U8();
                    if (l == 0) return null;
                    long time = t == 0x28 ? 0 : LE(l - 3 - (t == 0x2B ? 2 : 0));
                    var d = new DateTime(1, 1, 1).AddDays(LE(3)).AddTicks(time * (long)Math.Pow(10, 7 - scale));
                    if (t == 0x2B) d = d.AddMinutes((short)LE(2)).ToLocalTime();
                    return d;
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // N/VARCHAR, N/CHAR, VARBINARY, BINARY
                {
                    int max = U16();
                    bool text = t != 0xA5 && t != 0xAD;
                    if (text) p += 5; // collation
                    byte[] v;
                    if (max == 0xFFFF) // PLP
                    {
                        if ((ulong)LE(8) == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        for (int n; (n = (int)LE(4)) != 0;) ms.Write(Bytes(n));
                        v = ms.ToArray();
                    }
                    else { int n = U16(); if (n == 0xFFFF) return null; v = Bytes(n); }
                    return !text ? v : t is 0xE7 or 0xEF ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
                }
            default: throw new NotSupportedException($"TDS parameter type 0x{t:X2} not supported");
        }
    }

    // ---- writing ----
    void BVar(string s) { s ??= ""; if (s.Length > 128) s = s[..128]; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void Token(byte type, Action body)
    {
        w.Write(type); long at = buf.Position; w.Write((ushort)0);
        body();
        long end = buf.Position; buf.Position = at; w.Write((ushort)(end - at - 2)); buf.Position = end;
    }
    void Done(byte token, int status, int cmd, long rows) { w.Write(token); w.Write((ushort)status); w.Write((ushort)cmd); w.Write(rows); }
    void Error(string text)
    {
        Console.Error.WriteLine("error: " + text);
        if (text.Length > 4000) text = text[..4000];
        Token(0xAA, () =>
        {
            // Every error is sent as number 50000, state 1, class 16, from server "STANDIN",
            // unlike SQL Server, which reports each error's own number, state and severity.
            w.Write(50000); w.Write((byte)1); w.Write((byte)16);
            w.Write((ushort)text.Length); w.Write(Encoding.Unicode.GetBytes(text));
            BVar("STANDIN"); BVar(""); w.Write(1);
        });
    }
    void EnvChange(byte type, string nw, string old) => Token(0xE3, () => { w.Write(type); BVar(nw); BVar(old); });

    void PreLogin()
    {
        // options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS; data starts at 26
        w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
                             14, 0, 0, 0, 0, 0, 2, 0, 0 });
    }

    void Login()
    {
        // The login name and password in LOGIN7 are never read, so any credentials are accepted,
        // unlike SQL Server, which rejects a failed login. Only the database name (offset 68,
        // length at 70) and the packet size are used.
        int size = BitConverter.ToInt32(msg, 8);
        p = BitConverter.ToUInt16(msg, 68);
        string dbName = Str(BitConverter.ToUInt16(msg, 70));
        if (dbName == "") dbName = "master";
        EnvChange(1, dbName, "master");
        Token(0xE3, () => { w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); });
        Token(0xAD, () => { w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); BVar("Microsoft SQL Server"); w.Write(new byte[] { 14, 0, 0, 0 }); });
        if (size >= 512 && size <= 32767) EnvChange(4, size.ToString(), packetSize.ToString());
        Done(DONE, 0, 0, 0);
        if (size >= 512 && size <= 32767) packetSize = size;
    }

    /// Transaction manager request: acknowledged only (statements run in autocommit).
    void Transaction()
    {
        int req = U16();
        var id = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 };
        if (req is 5 or 7 or 8) // begin, commit, rollback
            Token(0xE3, () =>
            {
                w.Write((byte)(req == 5 ? 8 : req == 7 ? 9 : 10));
                if (req == 5) { w.Write((byte)8); w.Write(id); w.Write((byte)0); } else { w.Write((byte)0); w.Write((byte)8); w.Write(id); }
            });
        Done(DONE, 0, 0, 0);
    }

    void Rpc()
    {
        while (p < msg.Length)
        {
            int nl = U16();
            // Only ProcID 10 (sp_executesql) is recognised. Every other well-known ProcID, such as
            // sp_prepare or sp_execute, is given the name "sp_unknown", unlike SQL Server, which
            // runs them.
            string name = nl == 0xFFFF ? (U16() == 10 ? "sp_executesql" : "sp_unknown") : Str(nl);
            U16(); // option flags
            var ps = new List<(string, object)>();
            while (p < msg.Length && msg[p] is not (0xFF or 0xFE or 0x80))
            {
                string pn = Str(U8());
                U8(); // status flags (output parameters are not returned)
                ps.Add((pn.TrimStart('@'), Value()));
            }
            if (p < msg.Length) p++; // batch separator: another RPC follows
            Call(name, ps, p >= msg.Length);
        }
    }

    void Call(string name, List<(string Name, object Value)> ps, bool last)
    {
        string n = Regex.Replace(name.Replace("[", "").Replace("]", ""), @"^dbo\.", "", RegexOptions.IgnoreCase);
        int final = last ? 0 : 1;
        if (n.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            bool ok = Exec(ps.Count > 0 ? ps[0].Value as string ?? "" : "", ps.Skip(2), true);
            Done(DONEPROC, (ok ? 0 : 2) | final, 0, 0);
            return;
        }
        var m = typeof(Procedures).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(x => x.Name.Equals(n.Replace('/', '_'), StringComparison.OrdinalIgnoreCase));
        lock (db.Lock)
            try
            {
                if (m == null) throw new Exception($"Could not find stored procedure '{n}'.");
                var tables = (IEnumerable<DataTable>)m.Invoke(null, new object[] { db, new Args(ps) });
                foreach (var t in tables ?? Array.Empty<DataTable>())
                {
                    var rs = ResultSet.From(t);
                    Write(rs);
                    Done(DONEINPROC, 0x11, 0xC1, rs.Rows.Count);
                }
                Done(DONEPROC, final, 0, 0);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Error(e.Message); Done(DONEPROC, 2 | final, 0, 0);
            }
    }

    /// Runs T-SQL text (one or more statements split at ';'), writing one result set or count per statement.
    bool Exec(string sql, IEnumerable<(string, object)> args, bool rpc)
    {
        byte done = rpc ? DONEINPROC : DONE;
        // SET and USE statements are dropped without effect, unlike SQL Server, which applies
        // session options and switches database.
        var stmts = Rewriter.Split(sql).Where(s => s.Trim() != "" && !Regex.IsMatch(s, @"^\s*(set|use)\s", RegexOptions.IgnoreCase)).ToList();
        string sqlite = null;
        lock (db.Lock)
            try
            {
                for (int i = 0; i < stmts.Count; i++)
                {
                    int more = i < stmts.Count - 1 || rpc ? 1 : 0;
                    using var cmd = db.Command(sqlite = Rewriter.Rewrite(stmts[i], db), args);
                    using var r = cmd.ExecuteReader();
                    if (r.FieldCount > 0)
                    {
                        var rs = ResultSet.From(r);
                        foreach (var c in rs.Cols) // SQLite names a bare column as declared; SQL Server as written
                            if (Regex.Match(stmts[i], $@"(?<![\w@$#])\[?{Regex.Escape(c.Name)}\b", RegexOptions.IgnoreCase) is { Success: true } x)
                                c.Name = x.Value.TrimStart('[');
                        Write(rs);
                        Done(done, 0x10 | more, 0xC1, rs.Rows.Count);
                    }
                    else if (Regex.IsMatch(stmts[i], @"^\s*(insert|update|delete)\b", RegexOptions.IgnoreCase))
                        Done(done, 0x10 | more, 0xC3, Math.Max(0, r.RecordsAffected));
                    else Done(done, more, 0, 0);
                }
                if (stmts.Count == 0 && !rpc) Done(DONE, 0, 0, 0);
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"sql: {sql}\nsqlite: {sqlite}");
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Error(e.Message);
                if (!rpc) Done(DONE, 2, 0, 0);
                return false;
            }
            finally { db.DropTemps(); }
    }

    void Write(ResultSet rs)
    {
        w.Write((byte)0x81); w.Write((ushort)rs.Cols.Count);
        foreach (var c in rs.Cols)
        {
            w.Write(0); w.Write((ushort)0x09); // user type, flags: nullable, updatable unknown
            switch (c.Kind)
            {
                case K.Int4: case K.Int8: w.Write((byte)0x26); w.Write((byte)(c.Kind == K.Int4 ? 4 : 8)); break;
                case K.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case K.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case K.Dec: w.Write((byte)0x6A); w.Write((byte)17); w.Write(c.Prec); w.Write(c.Scale); break;
                case K.Date: w.Write((byte)0x6F); w.Write((byte)8); break;
                case K.Str: w.Write((byte)0xE7); w.Write((ushort)(c.Max ? 0xFFFF : 8000)); w.Write(Collation); break;
                case K.Bin: w.Write((byte)0xA5); w.Write((ushort)(c.Max ? 0xFFFF : 8000)); break;
            }
            BVar(c.Name);
        }
        foreach (var row in rs.Rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(rs.Cols[i], row[i]);
        }
    }

    void WriteValue(Col c, object v)
    {
        if (v == null)
        {
            if (c.Kind is K.Str or K.Bin) { if (c.Max) w.Write(ulong.MaxValue); else w.Write((ushort)0xFFFF); }
            else w.Write((byte)0);
            return;
        }
        switch (c.Kind)
        {
            case K.Int4: w.Write((byte)4); w.Write((int)v); break;
            case K.Int8: w.Write((byte)8); w.Write((long)v); break;
            case K.Bit: w.Write((byte)1); w.Write((byte)((bool)v ? 1 : 0)); break;
            case K.Float: w.Write((byte)8); w.Write((double)v); break;
            case K.Dec:
                {
                    var d = (decimal)v;
                    var bits = decimal.GetBits(Math.Abs(d));
                    var m = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                    int s = (bits[3] >> 16) & 0xFF;
                    m = s <= c.Scale ? m * BigInteger.Pow(10, c.Scale - s) : m / BigInteger.Pow(10, s - c.Scale);
                    var mag = new byte[16];
                    m.TryWriteBytes(mag, out _, isUnsigned: true);
                    w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(mag);
                    break;
                }
            case K.Date:
                {
                    var d = (DateTime)v;
                    long t = (long)Math.Round(d.TimeOfDay.Ticks / 10000.0 * 0.3);
                    w.Write((byte)8); w.Write((d.Date - new DateTime(1900, 1, 1)).Days); w.Write((uint)Math.Min(t, 25919999));
                    break;
                }
            default:
                {
                    byte[] b = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                    if (!c.Max) { w.Write((ushort)b.Length); w.Write(b); break; }
                    w.Write((ulong)b.Length);
                    if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                    w.Write(0);
                    break;
                }
        }
    }
}
