// Stand-in for SQL Server (part of stubs/SqlServer): one client connection - PRELOGIN, LOGIN7 (the login is
// checked by PostgreSQL itself, one PostgreSQL database per SQL Server database), SQL batches, RPC requests
// and transaction manager requests.
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServer;

sealed class SqlError : Exception
{
    public int Number, Class;
    public SqlError(int number, string msg, int cls = 16) : base(msg) { Number = number; Class = cls; }
}

sealed partial class Session
{
    readonly TdsStream io;
    NpgsqlConnection pg;
    string user, password, database;
    TdsWriter w;
    bool nocount, fmtonly;
    int tranCount;
    long tranId;
    int procDepth;
    long lastRowCount;
    int packetSize = 4096;

    public Session(TcpClient c) { io = new TdsStream(c.GetStream()); }

    public void Run()
    {
        try
        {
            while (true)
            {
                int type = io.ReadMessage(out var data, out int sid);
                if (type < 0) break;
                w = new TdsWriter();
                try
                {
                    if (io.Reset && pg != null) ResetSession();
                    switch (type)
                    {
                    case 0x12: PreLogin(data); break;
                    case 0x10:
                        bool ok = Login(data);
                        io.Send(4, w.ToArray(), sid);
                        if (!ok) return;
                        io.PacketSize = packetSize;
                        continue;
                    case 0x01: Batch(data); break;
                    case 0x03: Rpc(data); break;
                    case 0x0E: TransactionRequest(data); break;
                    case 0x07: BulkLoad(data); break;
                    case 0x06: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); break;
                    default: w.Error(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect."); w.Done(0xFD, TdsWriter.DoneError, 0, 0); break;
                    }
                }
                catch (Exception e) when (e is NpgsqlException or InvalidOperationException)
                {
                    // the PostgreSQL connection broke: a severe error, as SQL Server reports one
                    Log("request: " + e.Message);
                    w = new TdsWriter();
                    w.Error(50000, "A severe error occurred on the current command: " + e.Message, 20);
                    w.Done(0xFD, TdsWriter.DoneError, 0, 0);
                }
                io.Send(4, w.ToArray(), sid);
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception e) { Log("session: " + e); }
        finally { pg?.Dispose(); }
    }

    public static void Log(string s) { lock (typeof(Session)) Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + s); }

    void PreLogin(byte[] d)
    {
        // MARS as the client asks for it (then its packets come wrapped in SMP headers)
        int mars = 0;
        for (int i = 0; i + 4 < d.Length && d[i] != 0xFF; i += 5)
            if (d[i] == 4) mars = d[(d[i + 1] << 8) | d[i + 2]];
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS
        var opts = new (int type, byte[] data)[]
        {
            (0, new byte[] { 12, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { (byte)mars })
        };
        int off = opts.Length * 5 + 1;
        foreach (var (type, v) in opts) { w.U8(type); w.U8(off >> 8); w.U8(off & 0xFF); w.U8(0); w.U8(v.Length); off += v.Length; }
        w.U8(0xFF);
        foreach (var (_, v) in opts) w.Raw(v);
    }

    bool Login(byte[] d)
    {
        var r = new TdsReader(d);
        uint clientVersion = BitConverter.ToUInt32(d, 4);
        int packetSize = BitConverter.ToInt32(d, 8);
        string Field(int at) { int o = BitConverter.ToUInt16(d, at), n = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, o, n * 2); }
        user = Field(40);
        int po = BitConverter.ToUInt16(d, 44), pn = BitConverter.ToUInt16(d, 46);
        var pw = new byte[pn * 2];
        for (int i = 0; i < pw.Length; i++) { int b = d[po + i] ^ 0xA5; pw[i] = (byte)(((b & 0x0F) << 4) | (b >> 4)); }
        password = Encoding.Unicode.GetString(pw);
        database = Field(68);
        if (database == "") database = "master";
        try { pg = Connect(database); }
        catch (PostgresException e) when (e.SqlState == "3D000")
        {
            w.Error(4060, $"Cannot open database \"{database}\" requested by the login. The login failed.", 11);
            w.Done(0xFD, TdsWriter.DoneError, 0, 0);
            return false;
        }
        catch (Exception e)
        {
            Log("login " + user + ": " + e.Message);
            w.Error(18456, $"Login failed for user '{user}'.", 14);
            w.Done(0xFD, TdsWriter.DoneError, 0, 0);
            return false;
        }
        uint v = clientVersion >= 0x74000004 ? 0x74000004u : clientVersion >= 0x730B0003 ? 0x730B0003u : 0x72090002u;
        w.EnvString(1, database, "master");
        w.Info(5701, $"Changed database context to '{database}'.");
        w.EnvBytes(7, TdsWriter.Collation, Array.Empty<byte>());
        w.EnvString(2, "us_english", "");
        w.LoginAck(v);
        if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
        w.EnvString(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        this.packetSize = packetSize;
        return true;
    }

    public static string PgHost = "127.0.0.1";
    public static int PgPort = 5433;

    NpgsqlConnection Connect(string db)
    {
        var cs = new NpgsqlConnectionStringBuilder
        {
            Host = PgHost, Port = PgPort, Username = user, Password = password, Database = db.ToLowerInvariant(),
            CommandTimeout = 0, Timeout = 15, SearchPath = "public, pg_catalog"
        };
        var c = new NpgsqlConnection(cs.ConnectionString);
        c.Open();
        return c;
    }

    void Use(string db)
    {
        var c = Connect(db);
        if (tranCount > 0) throw new SqlError(3902, "USE is not allowed inside a transaction.");
        pg.Dispose();
        pg = c;
        w.EnvString(1, db, database);
        database = db;
    }

    // the folder of the databases' files (sys.master_files) beside the server's own
    public static string FilesDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "files"));

    // BACKUP DATABASE [x] TO DISK = N'file' WITH ...: the database's dump (pg_dump's custom format) in that file
    void Backup(List<Tok> t)
    {
        int d = t.FindIndex(x => x.Is("DISK"));
        if (t.Count < 3 || !t[1].Is("DATABASE") || d < 0 || d + 2 >= t.Count) throw new SqlError(102, "Incorrect syntax near 'BACKUP'.", 15);
        string file = t[d + 2].T;
        string bin = Directory.GetDirectories("/usr/lib/postgresql").OrderBy(x => int.TryParse(Path.GetFileName(x), out var v) ? v : 0).Last();
        var p = new System.Diagnostics.ProcessStartInfo(Path.Combine(bin, "bin", "pg_dump")) { RedirectStandardError = true };
        foreach (var a in new[] { "-Fc", "-h", PgHost, "-p", PgPort.ToString(), "-U", user, "-d", t[2].T.ToLowerInvariant(), "-f", file }) p.ArgumentList.Add(a);
        p.Environment["PGPASSWORD"] = password;
        using var pr = System.Diagnostics.Process.Start(p);
        string err = pr.StandardError.ReadToEnd();
        pr.WaitForExit();
        if (pr.ExitCode != 0) throw new SqlError(3201, $"Cannot open backup device '{file}'. {err.Trim()}", 16);
    }

    // ---- requests ----

    void Batch(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        string text = Encoding.Unicode.GetString(d, r.Pos, d.Length - r.Pos);
        var scope = new Scope();
        try
        {
            RunText(text, scope);
        }
        catch (SqlError e) { Error(e); }
        catch (ReturnSignal) { }
        w.Done(0xFD, 0, 0, 0);
    }

    void Error(SqlError e)
    {
        w.Error(e.Number, e.Message, e.Class);
        w.Done(procDepth > 0 ? 0xFF : 0xFD, TdsWriter.DoneError | TdsWriter.DoneMore, 0, 0);
    }

    void TransactionRequest(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        int req = r.U16();
        try
        {
            switch (req)
            {
                case 5: Begin(); break;
                case 7: Commit(); break;
                case 8: Rollback(); break;
                case 9: break;
                default: throw new SqlError(4002, "Unsupported transaction manager request " + req);
            }
        }
        catch (SqlError e) { Error(e); }
        w.Done(0xFD, 0, 0, 0);
    }

    byte[] TranBytes() => BitConverter.GetBytes(tranId);

    void Begin()
    {
        if (tranCount++ > 0) return;
        Exec("BEGIN");
        tranId++;
        w.EnvBytes(8, TranBytes(), Array.Empty<byte>());
    }

    void Commit()
    {
        if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--tranCount > 0) return;
        Exec("COMMIT");
        w.EnvBytes(9, Array.Empty<byte>(), TranBytes());
    }

    void Rollback()
    {
        if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        tranCount = 0;
        Exec("ROLLBACK");
        w.EnvBytes(10, Array.Empty<byte>(), TranBytes());
    }

    // sp_reset_connection: what the previous user of a pooled connection left (transaction, #temp tables,
    // SET NOCOUNT) is gone
    void ResetSession()
    {
        if (tranCount > 0) { tranCount = 0; Exec("ROLLBACK"); }
        Exec("DISCARD TEMP");
        nocount = fmtonly = false;
        w.EnvBytes(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    void Exec(string sql)
    {
        using var c = new NpgsqlCommand(sql, pg);
        c.ExecuteNonQuery();
    }
}
