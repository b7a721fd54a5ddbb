// Stand-in for SQL Server (part of stubs/SqlServer): stored procedures (CREATE/DROP PROCEDURE, EXEC, RPC calls by
// name and sp_executesql with parameters and OUTPUT values) and functions (CREATE FUNCTION becomes a PostgreSQL
// SQL function).
using System.Text;
using Npgsql;

namespace SqlServer;

sealed class PDecl { public string Name, Type; public List<Tok> Default; public bool Output, ReadOnly; }
sealed class ProcDef { public string Name; public List<PDecl> Params = new(); public Block Body; }
sealed class Arg { public string Name; public object Value; public bool Output; public Var Target; public bool IsDefault; }

sealed partial class Session
{
    static int NameAt(List<Tok> t, ref int i)
    {
        while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
        return i++;
    }

    static List<PDecl> ParseParams(List<Tok> t, int s, int e)
    {
        var r = new List<PDecl>();
        if (s >= e) return r;
        foreach (var (a, b) in Sql.Split(t, s, e))
        {
            if (a >= b || t[a].Kind != K.Var) continue;
            int ty = t[a + 1].Is("AS") ? a + 2 : a + 1;
            while (ty + 2 < b && t[ty + 1].IsOp(".")) ty += 2;
            var d = new PDecl { Name = t[a].T, Type = t[ty].T.ToLowerInvariant() };
            for (int i = a + 1; i < b; i++)
            {
                if (t[i].IsOp("=")) { int j = i + 1; while (j < b && !t[j].Is("OUTPUT") && !t[j].Is("OUT") && !t[j].Is("READONLY")) j++; d.Default = t.GetRange(i + 1, j - i - 1); i = j - 1; }
                else if (t[i].Is("OUTPUT") || t[i].Is("OUT")) d.Output = true;
                else if (t[i].Is("READONLY")) d.ReadOnly = true;
            }
            r.Add(d);
        }
        return r;
    }

    static ProcDef ParseProc(string text)
    {
        var t = Sql.Tokenize(text);
        int i = 0;
        while (!(t[i].Is("PROC") || t[i].Is("PROCEDURE"))) i++;
        i++;
        var def = new ProcDef { Name = t[NameAt(t, ref i)].T.ToLowerInvariant() };
        int ps = i, pe = i;
        while (pe < t.Count && !t[pe].Is("AS") && !(t[pe].Is("WITH") && t[pe + 1].Kind == K.Word)) pe++;
        int body = pe;
        while (body < t.Count && !t[body].Is("AS")) body++;
        if (ps < pe && t[ps].IsOp("(")) { ps++; pe = Sql.Close(t, ps - 1); }
        def.Params = ParseParams(t, ps, pe);
        var bt = t.GetRange(body + 1, t.Count - body - 1);
        def.Body = new Parser(bt, text).All();
        return def;
    }

    static readonly Dictionary<string, ProcDef> ProcCache = new();

    ProcDef FindProc(string name)
    {
        name = name.ToLowerInvariant();
        int dot = name.LastIndexOf('.');
        if (dot >= 0) name = name[(dot + 1)..];
        name = name.Trim('[', ']');
        string text = null;
        using (var c = new NpgsqlCommand("SELECT definition FROM tds_procedure WHERE name = $1", pg))
        {
            c.Parameters.AddWithValue(name);
            text = c.ExecuteScalar() as string;
        }
        if (text == null) throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        lock (ProcCache)
        {
            if (ProcCache.TryGetValue(text, out var d)) return d;
            return ProcCache[text] = ParseProc(text);
        }
    }

    void CreateProc(List<Tok> t, int o, string source)
    {
        int i = o + 1;
        string name = t[NameAt(t, ref i)].T.ToLowerInvariant();
        ParseProc(source);
        string text = "CREATE PROCEDURE" + source.Substring(t[o].End - t[0].Start);
        bool create = t[0].Is("CREATE") && o == 1;
        using var c = new NpgsqlCommand(create
            ? "INSERT INTO tds_procedure (name, definition) VALUES ($1, $2)"
            : "INSERT INTO tds_procedure (name, definition) VALUES ($1, $2) ON CONFLICT (name) DO UPDATE SET definition = EXCLUDED.definition", pg);
        c.Parameters.AddWithValue(name);
        c.Parameters.AddWithValue(text);
        try { c.ExecuteNonQuery(); }
        catch (PostgresException e) when (e.SqlState == "23505") { throw new SqlError(2714, $"There is already an object named '{name}' in the database."); }
        w.Done(procDepth > 0 ? 0xFF : 0xFD, TdsWriter.DoneMore, 0, 0);
    }

    void DropProc(List<Tok> t)
    {
        int i = 2;
        bool ifExists = t[i].Is("IF");
        if (ifExists) i += 2;
        string name = t[NameAt(t, ref i)].T.ToLowerInvariant();
        using var c = new NpgsqlCommand("DELETE FROM tds_procedure WHERE name = $1", pg);
        c.Parameters.AddWithValue(name);
        if (c.ExecuteNonQuery() == 0 && !ifExists) throw new SqlError(3701, $"Cannot drop the procedure '{name}', because it does not exist or you do not have permission.", 11);
    }

    // Runs a procedure; returns its return status. Output values go back into args.
    int CallProc(ProcDef def, List<Arg> args, Scope caller)
    {
        var s = new Scope();
        var tvps = new List<(PDecl p, Tvp rows)>();
        for (int i = 0; i < def.Params.Count; i++)
        {
            var p = def.Params[i];
            var a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                    ?? (i < args.Count && args[i].Name == null ? args[i] : null);
            if (p.ReadOnly) { tvps.Add((p, a?.Value as Tvp)); continue; }
            var v = new Var { Type = p.Type };
            if (a != null && !a.IsDefault) v.Value = Coerce(p.Type, a.Value);
            else if (p.Default != null) v.Value = Coerce(p.Type, Eval(p.Default, s));
            else throw new SqlError(201, $"Procedure or function '{def.Name}' expects parameter '{p.Name}', which was not supplied.");
            s.Vars[p.Name] = v;
        }
        procDepth++;
        tempFrames.Push(new List<string>());
        // a table-valued parameter: a table of its table type's columns (CREATE TYPE ... AS TABLE) holding its rows,
        // none where it is not given
        foreach (var (p, tvp) in tvps)
        {
            string table = Sql.Quote(p.Name);
            Query("DROP TABLE IF EXISTS " + table, null, out _);
            Query($"CREATE TEMP TABLE {table} (LIKE {Sql.Quote("tds_type_" + p.Type)})", null, out _);
            foreach (var row in tvp?.Rows ?? new List<object[]>())
                Query($"INSERT INTO {table} VALUES ({string.Join(", ", row.Select(Sql.ValueSql))})", null, out _);
            s.Vars[p.Name] = new Var { Table = true };
            tempFrames.Peek().Add(p.Name);
        }
        try { Run(def.Body, s); }
        catch (ReturnSignal) { }
        finally { procDepth--; EndFrame(); }
        for (int i = 0; i < def.Params.Count; i++)
        {
            var p = def.Params[i];
            var a = args.FirstOrDefault(x => x.Name != null && x.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                    ?? (i < args.Count && args[i].Name == null ? args[i] : null);
            if (a != null && a.Output && p.Output)
            {
                a.Value = s.Vars[p.Name].Value;
                if (a.Target != null) a.Target.Value = Coerce(a.Target.Type, a.Value);
            }
        }
        return s.ReturnValue;
    }

    // EXEC proc args | EXEC @r = proc args | EXEC (@sql) | EXEC sp_executesql @sql, N'@p int', @p = 1
    void ExecStatement(List<Tok> t, Scope s)
    {
        int i = 1;
        if (t[i].IsOp("("))
        {
            string sql = Convert.ToString(Eval(t.GetRange(i + 1, Sql.Close(t, i) - i - 1), s));
            RunText(sql, new Scope());
            return;
        }
        Var ret = null;
        if (t[i].Kind == K.Var && t[i + 1].IsOp("=")) { ret = s.Vars[t[i].T]; i += 2; }
        while (t[i].IsOp(".")) i++;
        string name = t[NameAt(t, ref i)].T;
        var args = new List<Arg>();
        if (i < t.Count)
            foreach (var (a, b) in Sql.Split(t, i, t.Count))
            {
                if (a >= b) continue;
                var arg = new Arg();
                int v = a;
                if (t[a].Kind == K.Var && a + 1 < b && t[a + 1].IsOp("=")) { arg.Name = t[a].T; v = a + 2; }
                int e = b;
                if (t[e - 1].Is("OUTPUT") || t[e - 1].Is("OUT")) { arg.Output = true; e--; }
                if (t[v].Is("DEFAULT")) arg.IsDefault = true;
                else if (e - v == 1 && t[v].Kind == K.Var && !t[v].T.StartsWith("@@"))
                {
                    if (!s.Vars.TryGetValue(t[v].T, out var target)) throw new SqlError(137, $"Must declare the scalar variable \"{t[v].T}\".", 15);
                    arg.Value = target.Value;
                    if (arg.Output) arg.Target = target;
                }
                else arg.Value = Eval(t.GetRange(v, e - v), s);
                args.Add(arg);
            }
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            ExecuteSql(args);
            return;
        }
        if (name.StartsWith("sp_tablecollations", StringComparison.OrdinalIgnoreCase))
        {
            TableCollations(Convert.ToString(args[0].Value));
            return;
        }
        int rc = CallProc(FindProc(name), args, s);
        if (ret != null) ret.Value = rc;
    }

    void ExecuteSql(List<Arg> args)
    {
        string sql = Convert.ToString(args[0].Value);
        var decls = args.Count > 1 ? ParseDecls(Convert.ToString(args[1].Value)) : new List<PDecl>();
        var inner = new Scope();
        for (int i = 0; i < decls.Count; i++)
        {
            var d = decls[i];
            var a = args.Skip(2).FirstOrDefault(x => x.Name != null && x.Name.Equals(d.Name, StringComparison.OrdinalIgnoreCase))
                    ?? (i + 2 < args.Count && args[i + 2].Name == null ? args[i + 2] : null);
            inner.Vars[d.Name] = new Var { Type = d.Type, Value = a == null ? null : Coerce(d.Type, a.Value) };
        }
        procDepth++;
        tempFrames.Push(new List<string>());
        try { RunText(sql, inner); }
        catch (ReturnSignal) { }
        finally { procDepth--; EndFrame(); }
        foreach (var a in args.Skip(2).Where(x => x.Output && x.Name != null))
            if (inner.Vars.TryGetValue(a.Name, out var v))
            {
                a.Value = v.Value;
                if (a.Target != null) a.Target.Value = Coerce(a.Target.Type, v.Value);
            }
    }

    // The statements of a scalar function as PL/pgSQL: variables become v_name (parameters $n).
    static string PlBlock(Node n, Dictionary<string, string> names, StringBuilder decl)
    {
        string Expr(List<Tok> e) => Sql.Rewrite(e.Select(x => x.Kind == K.Var && names.TryGetValue(x.T, out var r) ? new Tok(K.Raw, r) : x).ToList());
        var o = new StringBuilder();
        switch (n)
        {
            case Block b: foreach (var x in b.Body) o.Append(PlBlock(x, names, decl)); break;
            case IfNode f when f.Loop: o.Append("WHILE ").Append(Expr(f.Cond)).Append(" LOOP ").Append(PlBlock(f.Then, names, decl)).Append(" END LOOP; "); break;
            case IfNode f:
                o.Append("IF ").Append(Expr(f.Cond)).Append(" THEN ").Append(PlBlock(f.Then, names, decl));
                if (f.Else != null) o.Append(" ELSE ").Append(PlBlock(f.Else, names, decl));
                o.Append(" END IF; ");
                break;
            case Stmt st:
            {
                var t = st.T.Count > 0 && st.T[^1].IsOp(";") ? st.T.GetRange(0, st.T.Count - 1) : st.T;
                if (t.Count == 0) break;
                string k = t[0].T.ToUpperInvariant();
                if (k == "DECLARE")
                    foreach (var (a, b) in Sql.Split(t, 1, t.Count))
                    {
                        int i = a + 1;
                        if (t[i].Is("AS")) i++;
                        var ty = new StringBuilder();
                        int after = Sql.MapType(t, i, ty, false);
                        string v = "v_" + t[a].T.TrimStart('@').ToLowerInvariant();
                        names[t[a].T] = v;
                        decl.Append(v).Append(' ').Append(ty.ToString().StartsWith("varchar") ? "text" : ty.ToString()).Append("; ");
                        if (after < b && t[after].IsOp("=")) o.Append(v).Append(" := (").Append(Expr(t.GetRange(after + 1, b - after - 1))).Append("); ");
                    }
                else if (k == "SET" && t[1].Kind == K.Var)
                {
                    string v = names[t[1].T];
                    var e = Expr(t.GetRange(3, t.Count - 3));
                    o.Append(v).Append(" := ").Append(t[2].T == "=" ? "(" + e + ")" : v + " " + t[2].T[0] + " (" + e + ")").Append("; ");
                }
                else if (k == "SELECT" && t.Count > 2 && t[1].Kind == K.Var && t[2].IsOp("="))
                {
                    int end = 1, d = 0;
                    for (; end < t.Count; end++)
                    {
                        if (t[end].IsOp("(")) d++; else if (t[end].IsOp(")")) d--;
                        else if (d == 0 && (t[end].Is("FROM") || t[end].Is("WHERE"))) break;
                    }
                    var vars = new List<string>();
                    var q = new List<Tok> { t[0] };
                    foreach (var (a, b) in Sql.Split(t, 1, end))
                    {
                        if (vars.Count > 0) q.Add(new Tok(K.Op, ","));
                        vars.Add(names[t[a].T]);
                        q.AddRange(t.GetRange(a + 2, b - a - 2));
                    }
                    q.Add(new Tok(K.Raw, "INTO " + string.Join(", ", vars)));
                    q.AddRange(t.GetRange(end, t.Count - end));
                    o.Append(Expr(q)).Append("; ");
                }
                else if (k == "RETURN") o.Append("RETURN (").Append(Expr(t.GetRange(1, t.Count - 1))).Append("); ");
                else if (k == "BREAK") o.Append("EXIT; ");
                else if (k == "CONTINUE") o.Append("CONTINUE; ");
                else throw new SqlError(50000, "This statement is not supported in a function by this server: " + string.Join(" ", t.Take(6)));
                break;
            }
        }
        return o.ToString();
    }

    static List<PDecl> ParseDecls(string text)
    {
        var t = Sql.Tokenize(text);
        return ParseParams(t, 0, t.Count);
    }

    // CREATE FUNCTION: inline table-valued (RETURNS TABLE AS RETURN (SELECT ...)), multi-statement of the form
    // RETURNS @t TABLE (...) AS BEGIN INSERT INTO @t SELECT ... RETURN END, or scalar (BEGIN RETURN expr END).
    void CreateFunction(List<Tok> t, int o)
    {
        int i = o + 1;
        string name = Sql.Quote(t[NameAt(t, ref i)].T);
        int close = Sql.Close(t, i);
        var ps = ParseParams(t, i + 1, close);
        i = close + 1;
        if (!t[i].Is("RETURNS")) throw new SqlError(102, "Incorrect syntax near CREATE FUNCTION: RETURNS expected.");
        i++;
        var args = new StringBuilder();
        var types = new List<string>();
        var nulls = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var pos = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (int n = 0; n < ps.Count; n++)
        {
            var pt = Sql.Tokenize(ps[n].Type);
            var sb = new StringBuilder();
            Sql.MapType(pt, 0, sb, false);
            // text parameters (not citext): PostgreSQL finds no function whose citext parameter takes a text argument
            string ty = sb.ToString().StartsWith("varchar") || sb.ToString() == "citext" ? "text" : sb.ToString();
            if (n > 0) args.Append(", ");
            args.Append(ty);
            types.Add(ty);
            if (ps[n].Default != null) args.Append(" DEFAULT ").Append(Sql.Rewrite(ps[n].Default));
            nulls[ps[n].Name] = "CAST(NULL AS " + ty + ")";
            pos[ps[n].Name] = "$" + (n + 1);
        }
        List<Tok> Params(List<Tok> body, Dictionary<string, string> map) =>
            body.Select(x => x.Kind == K.Var && map.TryGetValue(x.T, out var r) ? new Tok(K.Raw, r) : x).ToList();
        string returns, body;
        if (t[i].Is("TABLE") || t[i].Kind == K.Var)
        {
            List<Tok> select;
            string cols = null;
            if (t[i].Is("TABLE"))
            {
                while (!t[i].Is("RETURN")) i++;
                i++;
                select = t[i].IsOp("(") ? t.GetRange(i + 1, Sql.Close(t, i) - i - 1) : t.GetRange(i, t.Count - i);
            }
            else
            {
                int c0 = i + 2, c1 = Sql.Close(t, c0);
                var colDef = new List<Tok> { new(K.Word, "CREATE"), new(K.Word, "TABLE"), new(K.Word, "x") };
                colDef.AddRange(t.GetRange(c0, c1 - c0 + 1));
                string ct = Sql.Rewrite(colDef);
                cols = ct.Substring(ct.IndexOf('('));
                int ins = c1;
                while (!t[ins].Is("INSERT")) ins++;
                int sel = ins;
                while (!t[sel].Is("SELECT")) sel++;
                int end = sel;
                while (end < t.Count && !t[end].Is("RETURN")) end++;
                select = t.GetRange(sel, end - sel);
            }
            body = Sql.Rewrite(Params(select, pos));
            if (cols == null)
            {
                var parts = new List<string>();
                using (var c = new NpgsqlCommand("SELECT * FROM (" + Sql.Rewrite(Params(select, nulls)) + ") q LIMIT 0", pg))
                using (var r = c.ExecuteReader())
                    for (int n = 0; n < r.FieldCount; n++)
                    {
                        string ty = r.GetDataTypeName(n);
                        if (ty is "text" || ty.StartsWith("character varying")) ty = "citext";
                        parts.Add(Sql.Quote(r.GetName(n)) + " " + ty);
                    }
                cols = "(" + string.Join(", ", parts) + ")";
            }
            returns = "TABLE" + cols;
        }
        else
        {
            var sb = new StringBuilder();
            int after = Sql.MapType(t, i, sb, false);
            returns = sb.ToString().StartsWith("varchar") ? "text" : sb.ToString();
            int r = after;
            if (r < t.Count && t[r].Is("AS")) r++;
            if (r < t.Count && t[r].Is("BEGIN") && !t[r + 1].Is("RETURN"))
            {
                // a body of statements: PL/pgSQL
                int end = t.Count - 1;
                while (end > r && !t[end].Is("END")) end--;
                var names = new Dictionary<string, string>(pos.Keys.ToDictionary(k => k, k => pos[k]), StringComparer.OrdinalIgnoreCase);
                var decl = new StringBuilder();
                string code = PlBlock(new Parser(t.GetRange(r + 1, end - r - 1), "").All(), names, decl);
                Query(DropFunctions(name), null, out _);
                Query($"CREATE FUNCTION {name}({args}) RETURNS {returns} LANGUAGE plpgsql STABLE AS $tds_f$ DECLARE {decl} BEGIN {code} RETURN NULL; END $tds_f$", null, out _);
                NumberOverloads(name, types, returns);
                w.Done(procDepth > 0 ? 0xFF : 0xFD, TdsWriter.DoneMore, 0, 0);
                return;
            }
            while (!t[r].Is("RETURN")) r++;
            int last = t.Count - 1;
            while (last > r && !t[last].Is("END")) last--;
            body = "SELECT " + Sql.Rewrite(Params(t.GetRange(r + 1, last - r - 1), pos));
        }
        Query(DropFunctions(name), null, out _);
        Query($"CREATE FUNCTION {name}({args}) RETURNS {returns} LANGUAGE sql STABLE AS $tds_f$ {body} $tds_f$", null, out _);
        NumberOverloads(name, types, returns);
        w.Done(procDepth > 0 ? 0xFF : 0xFD, TdsWriter.DoneMore, 0, 0);
    }

    // SQL Server converts a number passed to a character parameter; PostgreSQL finds no function for it. Each mix of
    // numeric in place of the text parameters (up to three) gets an overload that hands the call on as text.
    void NumberOverloads(string name, List<string> types, string returns)
    {
        var txt = Enumerable.Range(0, types.Count).Where(n => types[n] == "text").ToList();
        if (txt.Count == 0 || txt.Count > 3) return;
        for (int m = 1; m < 1 << txt.Count; m++)
        {
            var ty = types.ToList();
            for (int b = 0; b < txt.Count; b++) if ((m >> b & 1) != 0) ty[txt[b]] = "numeric";
            string call = string.Join(", ", ty.Select((x, n) => "$" + (n + 1) + (x == "numeric" ? "::text" : "")));
            string sel = returns.StartsWith("TABLE") ? $"SELECT * FROM {name}({call})" : $"SELECT {name}({call})";
            Query($"CREATE FUNCTION {name}({string.Join(", ", ty)}) RETURNS {returns} LANGUAGE sql STABLE AS $tds_f$ {sel} $tds_f$", null, out _);
        }
    }

    // Drops a function with all its overloads.
    public static string DropFunctions(string name) =>
        "DO $tds_d$ DECLARE f regprocedure; BEGIN FOR f IN SELECT oid FROM pg_proc WHERE proname = " + Sql.Literal(name[1..^1].Replace("\"\"", "\""))
        + " AND pronamespace = 'public'::regnamespace LOOP EXECUTE 'DROP FUNCTION ' || f; END LOOP; END $tds_d$";
}
