// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: start-up - rebuilds the SQLite database from db/schema.sql, db/seed.sql and the
// .sql files named on the command line, then accepts TDS connections on 127.0.0.1 (one thread each).
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

static class Program
{
    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string path = Environment.GetEnvironmentVariable("SQLSTANDIN_DB") ?? "/tmp/sqlstandin.db";
        // Unlike SQL Server, which keeps its databases across restarts, each start deletes the
        // SQLite file and its journal, WAL and shared-memory files, so all data comes fresh from
        // the scripts.
        foreach (var f in new[] { path, path + "-journal", path + "-wal", path + "-shm" }) File.Delete(f);
        var db = new Db(new SqliteConnection("Data Source=" + path + ";Pooling=False"));
        string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
        var files = new List<string>();
        if (root == null) Console.Error.WriteLine("warning: no db/schema.sql found above the current directory");
        else files.AddRange(new[] { Path.Combine(root, "db", "schema.sql"), Path.Combine(root, "db", "seed.sql") });
        files.AddRange(args.Skip(1));
        foreach (var f in files)
        {
            string sql = Regex.Replace(File.ReadAllText(f), @"^\s*GO\s*$", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            try { db.Exec(Regex.Replace(sql, @"\(\s*max\s*\)", "", RegexOptions.IgnoreCase)); } // nvarchar(max) → nvarchar
            catch (Exception e) { Console.Error.WriteLine($"{f}: {e.Message}"); return 1; }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new TdsSession(client.GetStream(), db).Run()) { IsBackground = true }.Start();
        }
    }

    static string FindRoot(string dir)
    {
        for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "db", "schema.sql"))) return d.FullName;
        return null;
    }
}
