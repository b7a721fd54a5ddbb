// Stand-in for SQL Server: listens on 127.0.0.1:1433 (TDS 7.x as SqlClient speaks it) and hands every statement,
// rewritten from T-SQL, to PostgreSQL (one PostgreSQL database per SQL Server database).
// Usage: SqlServer [--port 1433] [--pg-port 5433] [--names <folder of the schema's .sql files, for the spelling of names>]
using System.Net;
using System.Net.Sockets;

namespace SqlServer;

static class Program
{
    static void Main(string[] args)
    {
        int port = 1433;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--pg-port") Session.PgPort = int.Parse(args[i + 1]);
            if (args[i] == "--names") Session.HarvestFiles(args[i + 1]);
        }
        Directory.CreateDirectory(Session.FilesDir);
        var l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        Session.Log($"listening on 127.0.0.1:{port}, PostgreSQL on {Session.PgHost}:{Session.PgPort}");
        while (true)
        {
            var c = l.AcceptTcpClient();
            c.NoDelay = true;
            new Thread(() => { using (c) new Session(c).Run(); }) { IsBackground = true }.Start();
        }
    }
}
