// Stand-in for SQL Server (part of stubs/SqlServer): runs a T-SQL batch or procedure body - statements,
// variables, IF/WHILE/BEGIN..END/TRY..CATCH, EXEC of stored procedures (kept as their T-SQL text in the
// table tds_procedure) - and hands each data statement, rewritten, to PostgreSQL.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Npgsql;

namespace SqlServer;

sealed class Var
{
    public string Type = "";
    public object Value;
    public bool Table;
    public Column Meta;
    public bool Output;
}

sealed class Scope
{
    public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
    public int ReturnValue;
}

sealed class ReturnSignal : Exception { }
sealed class BreakSignal : Exception { public bool Continue; }

abstract class Node { }
sealed class Block : Node { public List<Node> Body = new(); }
sealed class IfNode : Node { public List<Tok> Cond; public Node Then, Else; public bool Loop; }
sealed class TryNode : Node { public Block Try, Catch; }
sealed class Stmt : Node { public List<Tok> T; public string Source; }

sealed partial class Session
{
    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "TRUNCATE", "CREATE", "DROP", "ALTER", "DECLARE", "SET", "IF", "ELSE",
        "WHILE", "BEGIN", "END", "EXEC", "EXECUTE", "RETURN", "PRINT", "RAISERROR", "THROW", "COMMIT", "ROLLBACK", "SAVE",
        "BREAK", "CONTINUE", "GOTO", "USE", "OPEN", "CLOSE", "FETCH", "DEALLOCATE", "GRANT", "REVOKE", "DENY"
    };

    static readonly ConcurrentDictionary<string, string> Names = new();

    static void Harvest(List<Tok> toks, bool prefer)
    {
        foreach (var t in toks)
            if ((t.Kind == K.Word && !t.T.StartsWith('#')) || t.Kind == K.Quoted)
            {
                if (prefer) Names[t.T.ToLowerInvariant()] = t.T; else Names.TryAdd(t.T.ToLowerInvariant(), t.T);
            }
        // each table's columns as CREATE TABLE / ALTER TABLE ADD spell them
        for (int i = 0; i + 2 < toks.Count; i++)
        {
            if (!(toks[i].Is("CREATE") || toks[i].Is("ALTER")) || !toks[i + 1].Is("TABLE")) continue;
            int j = i + 2; string table = null;
            while (j < toks.Count && !toks[j].IsOp("(") && !toks[j].Is("ADD")) { if (toks[j].Kind is K.Word or K.Quoted) table = toks[j].T.ToLowerInvariant(); j++; }
            if (table == null || j + 1 >= toks.Count) continue;
            var cols = TableCols.GetOrAdd(table, _ => new ConcurrentDictionary<string, string>());
            if (toks[j].Is("ADD")) { if (toks[j + 1].Kind is K.Word or K.Quoted) cols[toks[j + 1].T.ToLowerInvariant()] = toks[j + 1].T; continue; }
            for (int d = 0, k = j; k + 1 < toks.Count; k++)
            {
                if (toks[k].IsOp(")") && --d == 0) break;
                if (toks[k].IsOp("(")) d++;
                if (d == 1 && (toks[k].IsOp("(") || toks[k].IsOp(",")) && toks[k + 1].Kind is K.Word or K.Quoted)
                    cols[toks[k + 1].T.ToLowerInvariant()] = toks[k + 1].T;
            }
        }
    }

    // Columns of each table as it declares them: a result of one table spells its columns so, as SQL Server
    // does, where another table spells the same name otherwise (SqlBulkCopy matches column names by case).
    static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> TableCols = new();

    public static void HarvestFiles(string dir)
    {
        foreach (var f in Directory.GetFiles(dir, "*.sql")) Harvest(Sql.Tokenize(File.ReadAllText(f)), true);
    }

    // ---- parsing ----

    sealed class Parser
    {
        readonly List<Tok> t;
        readonly string src;
        int p;
        public Parser(List<Tok> t, string src) { this.t = t; this.src = src; }

        public Block All()
        {
            var b = new Block();
            while (true)
            {
                while (p < t.Count && t[p].IsOp(";")) p++;
                if (p >= t.Count) return b;
                b.Body.Add(Statement());
            }
        }

        bool At(string w, int o = 0) => p + o < t.Count && t[p + o].Is(w);

        Block Until(string end, string second = null)
        {
            var b = new Block();
            while (true)
            {
                while (p < t.Count && t[p].IsOp(";")) p++;
                if (p >= t.Count) throw new SqlError(102, "Incorrect syntax near the end of the batch: END expected.");
                if (At("END") && (second == null || At(second, 1))) { p += second == null ? 1 : 2; return b; }
                b.Body.Add(Statement());
            }
        }

        Node Statement()
        {
            while (p < t.Count && t[p].IsOp(";")) p++;
            if (p >= t.Count) return new Block();
            if (At("BEGIN") && At("TRY", 1))
            {
                p += 2;
                var n = new TryNode { Try = Until("END", "TRY") };
                if (!(At("BEGIN") && At("CATCH", 1))) throw new SqlError(102, "Incorrect syntax: BEGIN CATCH expected.");
                p += 2;
                n.Catch = Until("END", "CATCH");
                return n;
            }
            if (At("BEGIN") && !(At("TRAN", 1) || At("TRANSACTION", 1) || At("DISTRIBUTED", 1))) { p++; return Until("END"); }
            if (At("IF") || At("WHILE"))
            {
                var n = new IfNode { Loop = At("WHILE") };
                p++;
                int s = p;
                Scan(true);
                n.Cond = t.GetRange(s, p - s);
                n.Then = Statement();
                int q = p;
                while (q < t.Count && t[q].IsOp(";")) q++;
                if (!n.Loop && q < t.Count && t[q].Is("ELSE")) { p = q + 1; n.Else = Statement(); }
                return n;
            }
            if ((At("CREATE") || At("ALTER")) && p + 1 < t.Count)
            {
                int o = At("OR", 1) ? 3 : 1;
                if (At("PROC", o) || At("PROCEDURE", o) || At("FUNCTION", o) || At("VIEW", o) || At("TRIGGER", o))
                {
                    var st = new Stmt { T = t.GetRange(p, t.Count - p), Source = src.Substring(t[p].Start) };
                    p = t.Count;
                    return st;
                }
            }
            int start = p;
            Scan(false);
            return new Stmt { T = t.GetRange(start, p - start) };
        }

        // Moves p to the end of the statement (or condition) that starts at p.
        void Scan(bool cond)
        {
            string k = cond ? "" : t[p].T.ToUpperInvariant();
            if (!cond) p++;
            if (k is "BEGIN" or "COMMIT" or "ROLLBACK" or "SAVE")
            {
                while (p < t.Count && (t[p].Is("TRAN") || t[p].Is("TRANSACTION") || t[p].Is("WORK") || t[p].Is("DISTRIBUTED"))) p++;
                if (p < t.Count && (t[p].Kind == K.Word && !Starts.Contains(t[p].T) || t[p].Kind == K.Var)) p++;
                return;
            }
            if (k is "RETURN" && p < t.Count && t[p].Kind == K.Word && Starts.Contains(t[p].T) && !t[p].Is("SELECT")) return;
            int depth = 0, cases = 0;
            bool selectSeen = k == "SELECT", setSeen = false, mainSeen = false, valuesSeen = false;
            for (; p < t.Count; p++)
            {
                var x = t[p];
                if (x.IsOp("(")) { depth++; continue; }
                if (x.IsOp(")")) { if (--depth < 0) return; continue; }
                if (depth > 0) continue;
                if (x.IsOp(";")) { if (!cond) p++; return; }
                if (x.Kind != K.Word) continue;
                if (x.Is("CASE")) { cases++; continue; }
                if (x.Is("END") && cases > 0) { cases--; continue; }
                if (x.Is("ELSE") && cases > 0) continue;
                // INSERT ... VALUES (...) ends at its values: a SELECT after them starts the next statement
                if (x.Is("VALUES")) valuesSeen = true;
                if (!Starts.Contains(x.T)) continue;
                if (cond) return;
                var prev = t[p - 1];
                string u = x.T.ToUpperInvariant();
                if (k == "MERGE") continue;
                if (k == "ALTER" && u == "DROP" && p + 1 < t.Count && (t[p + 1].Is("COLUMN") || t[p + 1].Is("CONSTRAINT"))) continue;
                if (u == "SELECT" && prev.Is("FOR") && k == "DECLARE") continue;
                if (u == "SELECT" && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) continue;
                if (u == "SELECT" && k == "INSERT" && !selectSeen && !valuesSeen) { selectSeen = true; continue; }
                if (u is "SELECT" or "INSERT" or "UPDATE" or "DELETE" && k == "WITH" && !mainSeen) { mainSeen = true; if (u == "UPDATE") k = "UPDATE"; if (u == "INSERT") k = "INSERT"; continue; }
                if (u == "SET" && k == "UPDATE" && !setSeen) { setSeen = true; continue; }
                if (u is "EXEC" or "EXECUTE" && k == "INSERT" && !selectSeen) { selectSeen = true; continue; }
                return;
            }
        }
    }

    // ---- running ----

    void RunText(string text, Scope scope)
    {
        var toks = Sql.Tokenize(text);
        Harvest(toks, toks.Count > 1 && toks[0].Is("CREATE") && toks[1].Is("TABLE"));
        var b = new Parser(toks, text).All();
        Run(b, scope);
    }

    void Run(Node n, Scope s)
    {
        switch (n)
        {
            case Block b: foreach (var x in b.Body) Run(x, s); break;
            case IfNode f:
                if (!f.Loop) { if (Truth(f.Cond, s)) Run(f.Then, s); else if (f.Else != null) Run(f.Else, s); break; }
                while (Truth(f.Cond, s))
                {
                    try { Run(f.Then, s); }
                    catch (BreakSignal b) { if (!b.Continue) break; }
                }
                break;
            case TryNode tn:
                try { Run(tn.Try, s); }
                catch (SqlError e)
                {
                    s.Vars["@@ERROR_MESSAGE"] = new Var { Value = e.Message };
                    s.Vars["@@ERROR_NUMBER"] = new Var { Value = e.Number };
                    Run(tn.Catch, s);
                }
                break;
            case Stmt st: Statement(st, s); break;
        }
    }

    bool Truth(List<Tok> cond, Scope s)
    {
        var v = Scalar("CASE WHEN " + Sql.Rewrite(Subst(cond, s)) + " THEN 1 ELSE 0 END");
        return Convert.ToInt32(v) == 1;
    }

    object Eval(List<Tok> expr, Scope s) => Scalar(Sql.Rewrite(Subst(expr, s)));

    object Scalar(string pgExpr)
    {
        object r = null;
        Query("SELECT " + pgExpr, (cols, rows) => { if (rows.Count > 0) r = rows[0][0]; }, out _);
        return r;
    }

    // Replaces @variables with their values (and @@ functions).
    List<Tok> Subst(List<Tok> toks, Scope s)
    {
        var r = new List<Tok>(toks.Count);
        foreach (var t in toks)
        {
            if (t.Kind != K.Var) { r.Add(t); continue; }
            string n = t.T;
            if (n.StartsWith("@@"))
            {
                string u = n.ToUpperInvariant();
                string v = u switch
                {
                    "@@ROWCOUNT" => lastRowCount.ToString(),
                    "@@TRANCOUNT" => tranCount.ToString(),
                    "@@IDENTITY" => "scope_identity()",
                    "@@ERROR" => "0",
                    "@@FETCH_STATUS" => fetchStatus.ToString(),
                    "@@SPID" => "pg_backend_pid()",
                    "@@VERSION" => "'Microsoft SQL Server (stand-in over ' || version() || ')'",
                    "@@SERVERNAME" => "'127.0.0.1'",
                    "@@DATEFIRST" => "7",
                    _ => s.Vars.TryGetValue(n, out var sv) ? Sql.ValueSql(sv.Value) : "NULL"
                };
                r.Add(new Tok(K.Raw, v, t.Start, t.End));
                continue;
            }
            if (!s.Vars.TryGetValue(n, out var var)) throw new SqlError(137, $"Must declare the scalar variable \"{n}\".", 15);
            r.Add(new Tok(K.Raw, var.Table ? Sql.Quote(n) : Sql.ValueSql(var.Value), t.Start, t.End));
        }
        return r;
    }

    void Statement(Stmt st, Scope s)
    {
        var t = st.T;
        if (t.Count == 0) return;
        string k = t[0].T.ToUpperInvariant();
        if (t[0].Kind != K.Word) k = "";
        switch (k)
        {
            case "DECLARE": Declare(t, s); return;
            case "SET": Set(t, s); return;
            case "PRINT": return;
            case "OPEN": case "FETCH": case "CLOSE": case "DEALLOCATE": CursorStatement(t, s); return;
            case "BREAK": throw new BreakSignal();
            case "CONTINUE": throw new BreakSignal { Continue = true };
            case "RETURN":
                if (t.Count > 1) s.ReturnValue = Convert.ToInt32(Eval(t.GetRange(1, t.Count - 1), s));
                throw new ReturnSignal();
            case "BEGIN": Begin(); lastRowCount = 0; return;
            case "COMMIT": Commit(); return;
            case "ROLLBACK": Rollback(); return;
            case "SAVE": return;
            case "USE": Use(t[1].T); return;
            case "BACKUP": Backup(t); return;
            case "EXEC": case "EXECUTE": ExecStatement(t, s); return;
            case "RAISERROR": case "THROW": Raise(t, s); return;
            case "CREATE": case "ALTER":
            {
                int o = t.Count > 2 && t[1].Is("OR") ? 3 : 1;
                if (t[o].Is("PROC") || t[o].Is("PROCEDURE")) { CreateProc(t, o, st.Source); return; }
                if (t[o].Is("FUNCTION")) { CreateFunction(t, o); return; }
                if (t[o].Is("TYPE"))
                {
                    // CREATE TYPE x AS TABLE (columns): an empty table tds_type_x that a table-valued parameter copies
                    int at = o + 1;
                    while (!t[at].Is("AS")) at++;
                    var def = new List<Tok> { t[0], new(K.Word, "TABLE"), new(K.Quoted, "tds_type_" + t[at - 1].T.ToLowerInvariant()) };
                    def.AddRange(t.GetRange(at + 2, t.Count - at - 2));
                    Data(def, s, 0, Sql.Rewrite(def));
                    return;
                }
                if (t[o].Is("VIEW")) { Data(t, s, 0, "CREATE OR REPLACE " + Sql.Rewrite(t.GetRange(o, t.Count - o))); return; }
                if (t[o].Is("TRIGGER")) throw new SqlError(50000, "CREATE TRIGGER is not supported by this server.");
                break;
            }
            case "DROP":
                if (t.Count > 2 && (t[1].Is("PROC") || t[1].Is("PROCEDURE"))) { DropProc(t); return; }
                if (t.Count > 2 && t[1].Is("FUNCTION"))
                {
                    var names = t.Skip(2).Where(x => x.Kind is K.Word or K.Quoted && !x.Is("IF") && !x.Is("EXISTS") && !x.T.Equals("dbo", StringComparison.OrdinalIgnoreCase)).Select(x => DropFunctions(Sql.Quote(x.T)));
                    Data(t, s, 0, string.Join("; ", names));
                    return;
                }
                break;
            case "SELECT":
                if (AssignSelect(t, s)) return;
                if (fmtonly) { var f = Subst(t, s); Data(f, s, 0xC1, "SELECT * FROM (" + Sql.Rewrite(f) + ") tds_q LIMIT 0"); return; }
                break;
            case "INSERT":
                if (t.Count > 2 && t[1].Is("BULK")) { InsertBulk(t); return; }
                break;
        }
        int cmd = k switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, "WITH" => 0xC1, _ => 0 };
        var sub = Subst(t, s);
        Data(sub, s, cmd, Sql.Rewrite(sub));
    }

    // #temp tables made inside a procedure or sp_executesql go when it ends, as in SQL Server
    readonly Stack<List<string>> tempFrames = new();

    void EndFrame()
    {
        foreach (var name in tempFrames.Pop()) Query("DROP TABLE IF EXISTS " + Sql.Quote(name), null, out _);
    }

    void Data(List<Tok> t, Scope s, int cmd, string pgSql)
    {
        if (tempFrames.Count > 0)
            for (int i = 1; i < t.Count; i++)
                if (t[i].Kind == K.Word && t[i].T.StartsWith('#') && (t[i - 1].Is("TABLE") || t[i - 1].Is("INTO")) && (t[0].Is("CREATE") || t[0].Is("SELECT")))
                    tempFrames.Peek().Add(t[i].T);
        Query(pgSql, (cols, rows) => WriteResult(cols, rows, t), out long n);
        lastRowCount = n;
        if (cmd == 0xC1 && n < 0) n = 0;
        int status = TdsWriter.DoneMore | (nocount || cmd == 0 ? 0 : TdsWriter.DoneCount);
        w.Done(procDepth > 0 ? 0xFF : 0xFD, status, cmd, n < 0 ? 0 : n);
    }

    // Runs one PostgreSQL statement; rows are handed to onRows (when it returns columns). Inside a transaction a
    // failing statement is undone alone (SQL Server keeps the transaction open).
    void Query(string sql, Action<List<Column>, List<object[]>> onRows, out long affected)
    {
        affected = -1;
        // INSERT INTO t SELECT ... into a table with an IDENTITY column: T-SQL fills the other columns in their order
        var ism = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*INSERT\s+INTO\s+(""[^""]+""|\w+)\s+SELECT\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (ism.Success && NonIdentityColumns(ism.Groups[1].Value) is string icols)
            sql = sql.Insert(ism.Index + ism.Length - "SELECT".Length, "(" + icols + ") ");
        // A plain SELECT of one table with an IDENTITY column, no ORDER BY and no aggregate: SQL Server hands its rows back in
        // the order they were added (the code reads some by their place), PostgreSQL in the order of their last change
        if (PlainSelect.Match(sql) is { Success: true } om && IdentityColumn(om.Groups[1].Value) is { Length: > 0 } idc
            && !System.Text.RegularExpressions.Regex.Matches(sql, @"\b(\w+)\s*\(").Any(m => Aggregates().Contains(m.Groups[1].Value)))
            sql += " ORDER BY " + idc;
        bool sp = tranCount > 0;
        using var batch = new NpgsqlBatch(pg);
        if (sp) batch.BatchCommands.Add(new NpgsqlBatchCommand("SAVEPOINT tds_stmt"));
        var main = new NpgsqlBatchCommand(sql);
        batch.BatchCommands.Add(main);
        if (sp) batch.BatchCommands.Add(new NpgsqlBatchCommand("RELEASE SAVEPOINT tds_stmt"));
        try
        {
            using (var r = batch.ExecuteReader())
            {
                do
                {
                    if (r.FieldCount == 0) continue;
                    var cols = new List<Column>();
                    var rows = new List<object[]>();
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        string ty = r.GetDataTypeName(i);
                        var c = new Column { Name = r.GetName(i), Kind = KindOf(ty) };
                        var m = System.Text.RegularExpressions.Regex.Match(ty, @"^numeric\(\d+,(\d+)\)");
                        if (m.Success) { c.Scale = byte.Parse(m.Groups[1].Value); c.ScaleFixed = true; }
                        cols.Add(c);
                    }
                    while (r.Read())
                    {
                        var row = new object[r.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            object v;
                            try { v = r.GetValue(i); }
                            catch (Exception) { v = r.IsDBNull(i) ? null : r.GetFieldValue<string>(i); }
                            row[i] = v is DBNull ? null : v is TimeSpan ts ? ts.ToString() : v;
                        }
                        rows.Add(row);
                    }
                    onRows?.Invoke(cols, rows);
                    affected = rows.Count;
                } while (r.NextResult());
            }
            if (main.StatementType is StatementType.Insert or StatementType.Update or StatementType.Delete or StatementType.Merge or StatementType.Copy)
                affected = main.RecordsAffected;
        }
        catch (PostgresException e)
        {
            if (sp) Exec("ROLLBACK TO SAVEPOINT tds_stmt");
            // '' where a date or number goes: T-SQL reads it as 1900-01-01 or 0
            if (e.SqlState is "22P02" or "22007" && e.MessageText.EndsWith(": \"\"") && e.Position > 0
                && e.Position + 1 <= sql.Length && sql.Substring(e.Position - 1, 2) == "''")
            {
                string blank = e.MessageText.Contains("timestamp") || e.MessageText.Contains("date") ? "'1900-01-01'" : "'0'";
                Query(sql.Substring(0, e.Position - 1) + blank + sql.Substring(e.Position + 1), onRows, out affected);
                return;
            }
            // ISNULL(x, 0) with x a date, text or bit (ISNULL(TERMINATION_DATE, 0), ISNULL(LEN_OF_SVS_YRS, 0) on an nvarchar):
            // T-SQL converts the number to x's type, a date reading it as days after 1900-01-01
            var cm = System.Text.RegularExpressions.Regex.Match(e.MessageText, @"^COALESCE types (.+) and (integer|numeric) cannot be matched$");
            var nm = cm.Success && e.Position > 0 && e.Position <= sql.Length
                ? System.Text.RegularExpressions.Regex.Match(sql.Substring(e.Position - 1), @"^(-\s*)?[0-9]+(\.[0-9]+)?\b") : null;
            if (nm is { Success: true } && cm.Groups[1].Value is "citext" or "text" or "character varying" or "boolean" or "timestamp without time zone" or "date")
            {
                string n = nm.Value.Replace(" ", ""), v = cm.Groups[1].Value is "timestamp without time zone" or "date"
                    ? $"(timestamp '1900-01-01' + interval '1 day' * ({n}))" : Sql.Literal(n);
                Query(sql.Substring(0, e.Position - 1) + v + sql.Substring(e.Position - 1 + nm.Length), onRows, out affected);
                return;
            }
            var um = System.Text.RegularExpressions.Regex.Match(e.MessageText, @"^UNION types text and (.+) cannot be matched$");
            if (um.Success && e.Position > 0 && Sql.UnionNulls(sql, e.Position - 1, um.Groups[1].Value) is string typed)
            {
                Query(typed, onRows, out affected);
                return;
            }
            var ut = System.Text.RegularExpressions.Regex.Match(e.MessageText, @"^UNION types (.+) and text cannot be matched$");
            if (ut.Success && e.Position > 0 && Sql.UnionText(sql, e.Position - 1, ut.Groups[1].Value) is string cast)
            {
                Query(cast, onRows, out affected);
                return;
            }
            // INSERT INTO t VALUES (...) into a table with an IDENTITY column: T-SQL fills the other columns in their order
            var im = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*INSERT\s+INTO\s+(""[^""]+""|\w+)\s+VALUES\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (im.Success && e.SqlState is "22P02" or "42804" or "22007" or "22008")
            {
                string cols = NonIdentityColumns(im.Groups[1].Value);
                if (cols != null)
                {
                    int at = im.Index + im.Length - "VALUES".Length;
                    Query(sql.Substring(0, at) + "(" + cols + ") " + sql.Substring(at), onRows, out affected);
                    return;
                }
            }
            Log("error: " + e.MessageText + " | " + sql);
            throw Map(e, sql);
        }
    }

    // The columns of a table other than its IDENTITY column, in their order; null where it has none.
    string NonIdentityColumns(string name)
    {
        string table = Sql.Literal(name.StartsWith('"') ? name.Trim('"') : name.ToLowerInvariant()), cols = null;
        Query("SELECT string_agg(quote_ident(column_name), ', ' ORDER BY ordinal_position) FROM information_schema.columns WHERE table_name = "
            + table + " AND is_identity = 'NO' HAVING COUNT(*) < (SELECT COUNT(*) FROM information_schema.columns WHERE table_name = " + table + ")",
            (c, rows) => cols = rows.Count > 0 ? rows[0][0] as string : null, out _);
        return cols;
    }

    static readonly System.Text.RegularExpressions.Regex PlainSelect = new(@"^\s*SELECT\b(?:(?!\bSELECT\b|\bORDER\s+BY\b|\bGROUP\s+BY\b|\bJOIN\b|\bDISTINCT\b|\bINTO\b|\bLIMIT\b|\bUNION\b|\bEXCEPT\b|\bINTERSECT\b|\bHAVING\b|\bOVER\b|\bFOR\s+UPDATE\b|[;,]\s*$).)*?\bFROM\s+(""[^""]+""|\w+)(?:\s+(?:AS\s+)?(?!WHERE\b)\w+)?\s*(?:WHERE\b(?:(?!\bSELECT\b|\bORDER\s+BY\b|\bGROUP\s+BY\b|\bLIMIT\b|\bUNION\b|\bEXCEPT\b|\bINTERSECT\b|\bHAVING\b|\bFOR\s+UPDATE\b|;).)*)?$",
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);

    // The names of the database's aggregate functions (the built-in ones and the prelude's), looked up once
    static HashSet<string> aggregates;
    HashSet<string> Aggregates()
    {
        if (aggregates != null) return aggregates;
        var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        Query("SELECT DISTINCT proname::text FROM pg_proc WHERE prokind = 'a'", (c, rows) => { foreach (var r in rows) names.Add((string)r[0]); }, out _);
        return aggregates = names;
    }

    // The IDENTITY column of a table ("" where it has none), looked up once
    static readonly ConcurrentDictionary<string, string> Identities = new();
    string IdentityColumn(string name)
    {
        string table = name.StartsWith('"') ? name.Trim('"') : name.ToLowerInvariant();
        if (Identities.TryGetValue(table, out var col)) return col;
        col = "";
        Query("SELECT quote_ident(column_name) FROM information_schema.columns WHERE table_schema = 'public' AND is_identity = 'YES' AND table_name = " + Sql.Literal(table),
            (c, rows) => col = rows.Count > 0 ? rows[0][0] as string : "", out _);
        return Identities[table] = col;
    }

    static SqlError Map(PostgresException e, string sql)
    {
        string q = Between(e.MessageText);
        // SQL Server names the object as the failing statement spells it; else as another statement did
        var own = System.Text.RegularExpressions.Regex.Match(sql, @"(?<![\w""#@])" + System.Text.RegularExpressions.Regex.Escape(q) + @"(?![\w""])", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (own.Success) q = own.Value; else if (Names.TryGetValue(q, out var spelled)) q = spelled;
        return e.SqlState switch
        {
            "42P01" => new SqlError(208, $"Invalid object name '{q}'."),
            "42703" => new SqlError(207, $"Invalid column name '{q}'."),
            "23505" => new SqlError(2627, $"Violation of PRIMARY KEY constraint '{e.ConstraintName}'. Cannot insert duplicate key in object 'dbo.{e.TableName}'.", 14),
            "23502" => new SqlError(515, $"Cannot insert the value NULL into column '{e.ColumnName}', table '{e.TableName}'; column does not allow nulls. INSERT fails."),
            "23503" => new SqlError(547, $"The statement conflicted with the FOREIGN KEY constraint \"{e.ConstraintName}\"."),
            "22012" => new SqlError(8134, "Divide by zero error encountered."),
            "22P02" or "22007" or "22008" => new SqlError(245, "Conversion failed: " + e.MessageText),
            "42P07" => new SqlError(2714, $"There is already an object named '{q}' in the database."),
            "42883" => new SqlError(195, $"'{q}' is not a recognized built-in function name. ({e.MessageText})", 15),
            "42601" => new SqlError(102, "Incorrect syntax: " + e.MessageText, 15),
            "P0001" => new SqlError(50000, e.MessageText),
            _ => new SqlError(50000, e.MessageText)
        };
    }

    static string Between(string m)
    {
        int a = m.IndexOf('"'), b = a < 0 ? -1 : m.IndexOf('"', a + 1);
        return b > a ? m.Substring(a + 1, b - a - 1) : m;
    }

    static ColKind KindOf(string pgType)
    {
        pgType = System.Text.RegularExpressions.Regex.Replace(pgType, @"\(.*?\)", "");
        return pgType.Trim() switch
        {
            "integer" => ColKind.Int,
            "bigint" => ColKind.BigInt,
            "smallint" => ColKind.SmallInt,
            "numeric" => ColKind.Decimal,
            "double precision" => ColKind.Float,
            "real" => ColKind.Real,
            "boolean" => ColKind.Bit,
            "timestamp without time zone" or "timestamp with time zone" or "date" => ColKind.DateTime,
            "uuid" => ColKind.Guid,
            "bytea" => ColKind.VarBinary,
            _ => ColKind.NVarChar
        };
    }

    void WriteResult(List<Column> cols, List<object[]> rows, List<Tok> query)
    {
        var local = new Dictionary<string, string>();
        foreach (var t in query) if (t.Kind is K.Word or K.Quoted || (t.Kind == K.Str)) local.TryAdd(t.T.ToLowerInvariant(), t.T);
        ConcurrentDictionary<string, string> tcols = null;
        for (int j = 0; j + 1 < query.Count; j++)
            if (query[j].Is("FROM") && query[j + 1].Kind is K.Word or K.Quoted)
            {
                string tb = query[j + 1].T;
                for (int k = j + 2; k + 1 < query.Count && query[k].IsOp(".") && query[k + 1].Kind is K.Word or K.Quoted; k += 2) tb = query[k + 1].T;
                TableCols.TryGetValue(tb.ToLowerInvariant(), out tcols);
                break;
            }
        for (int i = 0; i < cols.Count; i++)
        {
            var c = cols[i];
            if (c.Name == "?column?") c.Name = "";
            else if (local.TryGetValue(c.Name, out var n) || (tcols != null && tcols.TryGetValue(c.Name, out n)) || Names.TryGetValue(c.Name, out n)) c.Name = n;
            if (c.Kind == ColKind.Decimal && !c.ScaleFixed)
            {
                int sc = 0;
                foreach (var r in rows) if (r[i] is decimal d) sc = Math.Max(sc, (decimal.GetBits(d)[3] >> 16) & 0xFF);
                c.Scale = (byte)Math.Min(sc, 20);
            }
            if (c.Kind == ColKind.NVarChar) c.Max = rows.Any(r => r[i] is string s && s.Length > 4000);
            if (c.Kind == ColKind.VarBinary) c.Max = rows.Any(r => r[i] is byte[] b && b.Length > 8000);
        }
        // a catalog's names (sys.X, INFORMATION_SCHEMA.X) spelled as the schema files declare them, as SQL Server keeps them
        if (query.Any(t => t.Is("SYS") || t.Is("INFORMATION_SCHEMA")))
            for (int i = 0; i < cols.Count; i++)
                if (cols[i].Name.ToLowerInvariant() is "name" or "table_name" or "column_name" or "routine_name")
                    foreach (var r in rows) if (r[i] is string v && Names.TryGetValue(v.ToLowerInvariant(), out var spelled)) r[i] = spelled;
        w.ColMetadata(cols);
        foreach (var r in rows) w.Row(cols, r);
    }

    // ---- statements the server itself carries out ----

    sealed class Cursor { public List<Tok> Query; public List<object[]> Rows; public int Next; }
    readonly Dictionary<string, Cursor> cursors = new();
    int fetchStatus = -1;

    // DECLARE c CURSOR FOR SELECT ..; OPEN c; FETCH NEXT FROM c INTO @a, @b; CLOSE c; DEALLOCATE c
    void CursorStatement(List<Tok> t, Scope s)
    {
        string k = t[0].T.ToUpperInvariant();
        int i = 1;
        if (k == "FETCH") while (t[i].Is("NEXT") || t[i].Is("FROM")) i++;
        if (t[i].Is("GLOBAL")) i++;
        string name = t[i].T.ToLowerInvariant();
        if (!cursors.TryGetValue(name, out var c)) throw new SqlError(16916, $"A cursor with the name '{t[i].T}' does not exist.");
        switch (k)
        {
            case "OPEN":
                c.Rows = new List<object[]>(); c.Next = 0;
                Query(Sql.Rewrite(Subst(c.Query, s)), (cols, rows) => c.Rows = rows, out _);
                break;
            case "FETCH":
                if (c.Rows == null) throw new SqlError(16917, "Cursor is not open.");
                if (c.Next >= c.Rows.Count) { fetchStatus = -1; break; }
                var row = c.Rows[c.Next++];
                fetchStatus = 0;
                var targets = Sql.Split(t, i + 2, t.Count);
                for (int n = 0; n < targets.Count && n < row.Length; n++)
                {
                    var v = s.Vars[t[targets[n].s].T];
                    v.Value = Coerce(v.Type, row[n]);
                }
                break;
            case "CLOSE": c.Rows = null; break;
            case "DEALLOCATE": cursors.Remove(name); break;
        }
    }

    void Declare(List<Tok> t, Scope s)
    {
        foreach (var (a, b) in Sql.Split(t, 1, t.Count))
        {
            int i = a;
            string name = t[i++].T;
            if (i < b && t[i].Is("AS")) i++;
            if (i < b && t[i].Is("TABLE"))
            {
                s.Vars[name] = new Var { Table = true };
                var def = new List<Tok> { new(K.Word, "CREATE"), new(K.Word, "TABLE"), new(K.Word, "#" + name) };
                def.AddRange(t.GetRange(i + 1, b - i - 1));
                Query("DROP TABLE IF EXISTS " + Sql.Quote(name), null, out _);
                Query(Sql.Rewrite(def).Replace("\"#" + name.ToLowerInvariant() + "\"", Sql.Quote(name)), null, out _);
                continue;
            }
            if (i < b && t[i].Is("CURSOR"))
            {
                int q = i;
                while (!t[q].Is("FOR")) q++;
                cursors[name.ToLowerInvariant()] = new Cursor { Query = t.GetRange(q + 1, t.Count - q - 1) };
                return;
            }
            var v = new Var { Type = t[i].T.ToLowerInvariant() };
            int eq = -1;
            for (int q = i; q < b; q++) if (t[q].IsOp("=")) { eq = q; break; }
            s.Vars[name] = v;
            if (eq > 0) v.Value = Coerce(v.Type, Eval(t.GetRange(eq + 1, b - eq - 1), s));
        }
    }

    static object Coerce(string type, object v)
    {
        if (v == null || v is DBNull) return null;
        try
        {
            switch (type)
            {
                case "int": case "integer": case "smallint": case "tinyint": return Convert.ToInt32(v, CultureInfo.InvariantCulture);
                case "bigint": return Convert.ToInt64(v, CultureInfo.InvariantCulture);
                case "bit": return v is string bs ? bs == "1" || bs.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v);
                case "decimal": case "numeric": case "money": return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                case "float": case "real": return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                case "datetime": case "date": case "smalldatetime": case "datetime2": return v is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                case "nvarchar": case "varchar": case "nchar": case "char": case "ntext": case "text": case "sysname":
                    return v is DateTime dt ? dt.ToString("MMM d yyyy h:mmtt", CultureInfo.InvariantCulture) : v is bool b ? (b ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }
        catch (FormatException) { throw new SqlError(245, $"Conversion failed when converting the value '{v}' to data type {type}."); }
        return v;
    }

    void Set(List<Tok> t, Scope s)
    {
        if (t.Count > 1 && t[1].Kind == K.Var)
        {
            if (!s.Vars.TryGetValue(t[1].T, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{t[1].T}\".", 15);
            string op = t[2].T;
            var expr = t.GetRange(3, t.Count - 3);
            if (op != "=")
            {
                var e = new List<Tok> { t[1], new(K.Op, op.Substring(0, 1)), new(K.Op, "(") };
                e.AddRange(expr); e.Add(new Tok(K.Op, ")"));
                expr = e;
            }
            v.Value = Coerce(v.Type, Eval(expr, s));
            return;
        }
        if (t.Count > 2 && t[1].Is("NOCOUNT")) nocount = t[2].Is("ON");
        if (t.Count > 2 && t[1].Is("FMTONLY")) fmtonly = t[2].Is("ON");
    }

    // SELECT @a = x, @b = y FROM ... : the last row's values go to the variables.
    bool AssignSelect(List<Tok> t, Scope s)
    {
        int i = 1;
        if (t.Count > i && t[i].Is("TOP")) i += t[i + 1].IsOp("(") ? Sql.Close(t, i + 1) - i + 1 : 2;
        if (!(t.Count > i + 1 && t[i].Kind == K.Var && !t[i].T.StartsWith("@@") && (t[i + 1].IsOp("=") || t[i + 1].T is "+=" or "-="))) return false;
        int end = i, depth = 0;
        for (; end < t.Count; end++)
        {
            if (t[end].IsOp("(")) depth++;
            else if (t[end].IsOp(")")) depth--;
            else if (depth == 0 && (t[end].Is("FROM") || t[end].Is("WHERE") || t[end].Is("ORDER") || t[end].Is("GROUP") || t[end].Is("UNION") || t[end].Is("HAVING"))) break;
        }
        var targets = new List<(Var v, string op)>();
        var q = t.GetRange(0, i);
        foreach (var (a, b) in Sql.Split(t, i, end))
        {
            if (!s.Vars.TryGetValue(t[a].T, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{t[a].T}\".", 15);
            if (targets.Count > 0) q.Add(new Tok(K.Op, ","));
            targets.Add((v, t[a + 1].T));
            q.AddRange(t.GetRange(a + 2, b - a - 2));
        }
        q.AddRange(t.GetRange(end, t.Count - end));
        var sub = Subst(q, s);
        object[] last = null;
        Query(Sql.Rewrite(sub), (cols, rows) =>
        {
            foreach (var r in rows)
            {
                for (int c = 0; c < targets.Count; c++)
                {
                    var (v, op) = targets[c];
                    object val = r[c];
                    if (op == "+=") val = v.Value is string vs ? vs + val : Convert.ToDecimal(v.Value ?? 0) + Convert.ToDecimal(val ?? 0);
                    v.Value = Coerce(v.Type, val);
                }
                last = r;
            }
        }, out long n);
        lastRowCount = n < 0 ? 0 : n;
        return true;
    }

    void Raise(List<Tok> t, Scope s)
    {
        // THROW with no arguments, in a CATCH block, raises the caught error again
        if (t[0].Is("THROW") && (t.Count == 1 || t[1].IsOp(";")) && s.Vars.TryGetValue("@@ERROR_NUMBER", out var number))
            throw new SqlError(Convert.ToInt32(number.Value), Convert.ToString(s.Vars["@@ERROR_MESSAGE"].Value));
        var sub = Subst(t, s);
        int open = sub[1].IsOp("(") ? 2 : 1;
        int close = sub[1].IsOp("(") ? Sql.Close(sub, 1) : sub.Count;
        var parts = Sql.Split(sub, open, close);
        List<object> vals = parts.Select(p => Scalar(Sql.Rewrite(sub.GetRange(p.s, p.e - p.s)))).ToList();
        if (t[0].Is("THROW")) throw new SqlError(Convert.ToInt32(vals[0]), Convert.ToString(vals[1]));
        string msg = Convert.ToString(vals[0]);
        int sev = vals.Count > 1 ? Convert.ToInt32(vals[1]) : 16;
        int arg = 3;
        msg = System.Text.RegularExpressions.Regex.Replace(msg, "%[-0-9.]*[sdiu]", m => arg < vals.Count ? Convert.ToString(vals[arg++], CultureInfo.InvariantCulture) : m.Value);
        if (sev <= 10) { w.Info(50000, msg); return; }
        throw new SqlError(50000, msg, Math.Min(sev, 18));
    }
}
