// Stand-in for SQL Server (part of stubs/SqlServer): reads T-SQL into tokens and rewrites one statement
// into the PostgreSQL text that does the same (names, TOP, CONVERT/CAST types, date parts, LIKE, #temp tables).
// A NUL character in a string (a literal or a parameter's value), which SQL Server keeps and PostgreSQL text can't
// hold, is left out of it.
using System.Globalization;
using System.Text;

namespace SqlServer;

enum K { Word, Quoted, Str, Num, Var, Op, Raw }

sealed class Tok
{
    public K Kind;
    public string T;
    public int Start, End;
    public Tok(K k, string t, int s = 0, int e = 0) { Kind = k; T = t; Start = s; End = e; }
    public bool Is(string w) => Kind == K.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => Kind == K.Op && T == o;
    public override string ToString() => T;
}

static class Sql
{
    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                do
                {
                    if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { depth++; i += 2; }
                    else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { depth--; i += 2; }
                    else i++;
                } while (depth > 0 && i < n);
                continue;
            }
            int st = i;
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(K.Str, sb.ToString(), st, i));
                continue;
            }
            if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                // SQL Server compares names without their trailing blanks ([AGE ] is the column AGE)
                r.Add(new Tok(K.Quoted, c == '[' ? sb.ToString().TrimEnd(' ') : sb.ToString(), st, i));
                continue;
            }
            if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2;
                while (i < n && Uri.IsHexDigit(s[i])) i++;
                r.Add(new Tok(K.Raw, "'\\x" + s.Substring(st + 2, i - st - 2) + "'::bytea", st, i));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                {
                    i += 2;
                    while (i < n && char.IsDigit(s[i])) i++;
                }
                r.Add(new Tok(K.Num, s.Substring(st, i - st), st, i));
                continue;
            }
            if (c == '@' || c == '#' || c == '_' || char.IsLetter(c))
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                string w = s.Substring(st, i - st);
                r.Add(new Tok(c == '@' ? K.Var : K.Word, w, st, i));
                continue;
            }
            string op = c.ToString();
            if (i + 1 < n)
            {
                string two = s.Substring(i, 2);
                if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "+=" or "-=" or "*=" or "/=" or "::" or "||") op = two;
            }
            i += op.Length;
            // > = with white space between (TERMINATION_DATE > = CONVERT(...)): T-SQL reads one comparison
            if (op is ">" or "<" or "!")
            {
                int j = i;
                while (j < n && char.IsWhiteSpace(s[j])) j++;
                if (j > i && j < n && (s[j] == '=' || op == "<" && s[j] == '>')) { op += s[j]; i = j + 1; }
            }
            r.Add(new Tok(K.Op, op, st, i));
        }
        return r;
    }

    // SELECT NULL a UNION SELECT NULL UNION SELECT 1.5: PostgreSQL types the first members' bare NULLs as text, then can't
    // match the typed member whose item stands at pos; SQL Server takes the typed member's type, so those NULLs are cast to it
    public static string UnionNulls(string sql, int pos, string type)
    {
        var t = Tokenize(sql);
        var depth = new int[t.Count];
        for (int i = 0, d = 0; i < t.Count; i++) { if (t[i].IsOp(")")) d--; depth[i] = d; if (t[i].IsOp("(")) d++; }
        int at = t.FindIndex(x => x.Start >= pos), sel = at;
        if (at < 0) return null;
        int col = 0;
        while (sel >= 0 && !(depth[sel] <= depth[at] && t[sel].Is("SELECT"))) sel--;
        if (sel < 0) return null;
        int dd = depth[sel];
        for (int i = sel + 1; i < at; i++) if (depth[i] == dd && t[i].IsOp(",")) col++;
        var o = new StringBuilder(sql);
        bool edited = false;
        for (int s = sel; ;)
        {
            int u = s - 1;
            if (u >= 0 && t[u].Is("ALL")) u--;
            if (u < 1 || depth[u] != dd || !t[u].Is("UNION")) break;
            for (s = u - 1; s >= 0 && !(depth[s] == dd && t[s].Is("SELECT")); s--) { }
            if (s < 0) break;
            int i = t[s + 1].Is("DISTINCT") || t[s + 1].Is("ALL") ? s + 2 : s + 1;
            for (int c = 0; c < col && i < u && !(depth[i] == dd && t[i].Is("FROM")); i++) if (depth[i] == dd && t[i].IsOp(",")) c++;
            if (i < u && t[i].Is("NULL") && (i + 1 == u || t[i + 1].IsOp(",") || t[i + 1].Kind is K.Word or K.Quoted))
            {
                o.Remove(t[i].Start, t[i].End - t[i].Start).Insert(t[i].Start, "CAST(NULL AS " + type + ")");
                edited = true;
            }
        }
        return edited ? o.ToString() : null;
    }

    // SELECT 1.5 a UNION SELECT RTRIM(x) (or '0'): SQL Server converts the later member's text item to the type of the earlier
    // ones (data type precedence), where PostgreSQL refuses; the call or string at pos is cast to that type
    public static string UnionText(string sql, int pos, string type)
    {
        var t = Tokenize(sql);
        int at = t.FindIndex(x => x.Start >= pos), end = at;
        if (at < 0) return null;
        if (t[at].Kind == K.Word && at + 1 < t.Count && t[at + 1].IsOp("("))
            for (int d = 0, i = at + 1; i < t.Count; i++) { if (t[i].IsOp("(")) d++; else if (t[i].IsOp(")") && --d == 0) { end = i; break; } }
        if (end == at && t[at].Kind != K.Str) return null;
        return sql.Substring(0, t[at].Start) + "CAST(" + sql.Substring(t[at].Start, t[end].End - t[at].Start) + " AS " + type + ")" + sql.Substring(t[end].End);
    }

    public static string Quote(string name) => "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
    public static string Literal(string s) => "'" + s.Replace("\0", "").Replace("'", "''") + "'";

    // The text of a string literal (a string of the batch or a variable's text put in its place), else null.
    static string StrLit(Tok k) =>
        k.Kind == K.Str ? k.T
        : k.Kind == K.Raw && System.Text.RegularExpressions.Regex.IsMatch(k.T, "^'(?:[^']|'')*'$") ? k.T[1..^1].Replace("''", "'") : null;

    // PostgreSQL text of a T-SQL value.
    public static string ValueSql(object v)
    {
        switch (v)
        {
            case null: case DBNull: return "NULL";
            case string s:
                // yyyy/M/d H:m:s:mmm, SQL Server's date text with a colon before the milliseconds (which PostgreSQL refuses)
                var ms = System.Text.RegularExpressions.Regex.Match(s, @"^(\d{4}[/-]\d{1,2}[/-]\d{1,2} \d{1,2}:\d{1,2}:\d{1,2}):(\d{1,3})$");
                return Literal(ms.Success ? ms.Groups[1].Value + "." + ms.Groups[2].Value.PadLeft(3, '0') : s);
            case bool b: return b ? "1" : "0";
            case int or long or short or byte: return "(" + Convert.ToString(v, CultureInfo.InvariantCulture) + ")";
            case decimal d: return "(" + d.ToString(CultureInfo.InvariantCulture) + "::numeric)";
            case double or float: return "(" + Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture) + "::float8)";
            case DateTime dt: return "('" + dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'::timestamp)";
            case Guid g: return "('" + g + "'::uuid)";
            case byte[] b: return "('\\x" + Convert.ToHexString(b) + "'::bytea)";
            default: return Literal(Convert.ToString(v, CultureInfo.InvariantCulture));
        }
    }

    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
        { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "NOWAIT", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD" };

    static readonly HashSet<string> DateParts = new(StringComparer.OrdinalIgnoreCase)
        { "DATEADD", "DATEDIFF", "DATEPART", "DATENAME", "DATETRUNC" };

    public static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) d++;
            else if (t[i].IsOp(")") && --d == 0) return i;
        }
        return t.Count - 1;
    }

    // Maps a T-SQL type (tokens from i, with its (n) part) to a PostgreSQL type; returns the index after it.
    public static int MapType(List<Tok> t, int i, StringBuilder o, bool column)
    {
        string w = t[i].T.ToLowerInvariant();
        int next = i + 1;
        string args = "";
        if (next < t.Count && t[next].IsOp("("))
        {
            int c = Close(t, next);
            args = string.Concat(t.Skip(next).Take(c - next + 1).Select(x => x.T));
            next = c + 1;
        }
        bool max = args.Contains("max", StringComparison.OrdinalIgnoreCase);
        string pg = w switch
        {
            "nvarchar" or "varchar" or "nchar" or "char" or "character" or "sysname" =>
                column || max || args == "" ? "citext" : "varchar" + args,
            "ntext" or "text" or "sql_variant" or "xml" => column ? "citext" : "text",
            "datetime" or "smalldatetime" or "datetime2" => "timestamp(3)",
            "datetimeoffset" => "timestamptz",
            "date" => "date",
            "time" => "time",
            "bit" => "boolean",
            "tinyint" or "smallint" => "smallint",
            "int" or "integer" => "integer",
            "bigint" => "bigint",
            "money" or "smallmoney" => "numeric(19,4)",
            "decimal" or "numeric" or "dec" => "numeric" + args,
            "float" => "double precision",
            "real" => "real",
            "uniqueidentifier" => "uuid",
            "varbinary" or "binary" or "image" or "rowversion" or "timestamp" => "bytea",
            _ => null
        };
        if (pg == null) { o.Append(t[i].T); return i + 1; }
        o.Append(pg);
        return next;
    }

    public static bool IsTypeName(Tok t) => t.Kind == K.Word && t.T.ToLowerInvariant() is "nvarchar" or "varchar" or "nchar" or "char"
        or "ntext" or "text" or "datetime" or "smalldatetime" or "datetime2" or "date" or "time" or "bit" or "tinyint" or "smallint"
        or "int" or "integer" or "bigint" or "money" or "smallmoney" or "decimal" or "numeric" or "float" or "real" or "uniqueidentifier"
        or "varbinary" or "binary" or "image" or "sysname" or "xml" or "sql_variant" or "datetimeoffset";

    // the first token of the THEN branch that ends at the ELSE at index e (same parenthesis depth), or null
    static int? ThenBranch(List<Tok> t, int e)
    {
        int depth = 0;
        for (int j = e - 1; j >= 0; j--)
        {
            if (t[j].IsOp(")")) depth++;
            else if (t[j].IsOp("(")) { if (--depth < 0) return null; }
            else if (depth == 0 && (t[j].Is("ELSE") || t[j].Is("CASE") || t[j].Is("END"))) return null;
            else if (depth == 0 && t[j].Is("THEN")) return j + 1 < e ? j + 1 : null;
        }
        return null;
    }

    // Rewrites one T-SQL statement (variables already replaced) into PostgreSQL.
    public static string Rewrite(List<Tok> src)
    {
        var t = new List<Tok>(src);
        // dbo. / [dbo]. / db.dbo. / db.. prefixes, table hints
        for (int i = 0; i < t.Count; i++)
        {
            if ((t[i].Kind == K.Word || t[i].Kind == K.Quoted) && i + 1 < t.Count && t[i + 1].IsOp("."))
            {
                if (t[i].T.Equals("dbo", StringComparison.OrdinalIgnoreCase)) { t.RemoveRange(i, 2); i--; continue; }
                if (i + 2 < t.Count && t[i + 2].IsOp(".")) { t.RemoveRange(i, 3); i--; continue; }
                if (i + 3 < t.Count && t[i + 2].T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 3].IsOp(".")) { t.RemoveRange(i, 4); i--; continue; }
            }
            if (t[i].IsOp("(") && i + 1 < t.Count && t[i + 1].Kind == K.Word && Hints.Contains(t[i + 1].T))
            {
                int c = Close(t, i);
                int from = i > 0 && t[i - 1].Is("WITH") ? i - 1 : i;
                t.RemoveRange(from, c - from + 1);
                i = from - 1;
            }
        }
        // 'a' + 'b' (a parameter's text + '-01-01'): T-SQL joins the two strings; joined into one literal, PostgreSQL reads
        // it as the type beside it, as SQL Server converts it (HIRED_DATE < @Year + '-01-01', CASE ... THEN @Year + '-01-01')
        for (int i = 0; i + 2 < t.Count; i++)
            if (StrLit(t[i]) is string a && t[i + 1].IsOp("+") && StrLit(t[i + 2]) is string b
                && !(i > 0 && t[i - 1].Kind == K.Op && t[i - 1].T is "+" or "-" or "*" or "/" or "%")
                && !(i + 3 < t.Count && t[i + 3].Kind == K.Op && t[i + 3].T is "*" or "/" or "%"))
            {
                t[i] = new Tok(K.Str, a + b, t[i].Start, t[i + 2].End);
                t.RemoveRange(i + 1, 2);
                i--;
            }
        // CREATE INDEX x ON x (...): SQL Server names an index within its table, PostgreSQL within the schema, so an
        // index named as its own table is left to PostgreSQL to name.
        int ix = t.FindIndex(x => x.Is("INDEX"));
        if (t.Count > 0 && t[0].Is("CREATE") && ix > 0 && ix + 3 < t.Count && t[ix + 2].Is("ON") && t[ix + 1].T.Equals(t[ix + 3].T, StringComparison.OrdinalIgnoreCase)) t.RemoveAt(ix + 1);
        // STRING_AGG(x, sep) WITHIN GROUP (ORDER BY o): PostgreSQL takes the order inside the call, string_agg(x, sep ORDER BY o)
        for (int i = 0; i + 1 < t.Count; i++)
            if (t[i].Is("STRING_AGG") && t[i + 1].IsOp("("))
            {
                int c = Close(t, i + 1);
                if (c + 3 < t.Count && t[c + 1].Is("WITHIN") && t[c + 2].Is("GROUP") && t[c + 3].IsOp("("))
                {
                    int e = Close(t, c + 3);
                    List<Tok> order = t.GetRange(c + 4, e - c - 4);
                    t.RemoveRange(c + 1, e - c);
                    t.InsertRange(c, order);
                }
            }
        // (SELECT ...) d UNPIVOT (v FOR c IN (a, b)) p: PostgreSQL has no UNPIVOT, so each row of d is joined to one
        // (c, v) row per listed column, those whose value is NULL left out, as SQL Server leaves them out
        for (int i = 0; i < t.Count; i++)
            if (t[i].Is("UNPIVOT") && i + 1 < t.Count && t[i + 1].IsOp("(")) Unpivot(t, i);
        // (SELECT ...) AS d PIVOT (AGG(v) FOR c IN (a, b)) p: PostgreSQL has no PIVOT, so the derived table is grouped by
        // its other columns with one AGG(CASE WHEN c = 'a' THEN v END) AS a per listed value
        for (int i = 0; i < t.Count; i++)
            if (t[i].Is("PIVOT") && i + 1 < t.Count && t[i + 1].IsOp("(")) Pivot(t, i);
        // SELECT name = expr, ...: T-SQL's alias form of a select item, PostgreSQL's expr AS name
        for (int i = 0; i < t.Count; i++)
            if (t[i].Is("SELECT")) EqAliases(t, i);
        // SELECT b.x y FROM t b ... UNION SELECT ... ORDER BY b.x: SQL Server finds the ordering's column among the first
        // select's items; PostgreSQL orders a union by its output names only, so b.x becomes that item's name (y)
        for (int i = 0; i < t.Count; i++)
            if (t[i].Is("SELECT") && !(i > 0 && (t[i - 1].Is("UNION") || t[i - 1].Is("ALL")))) UnionOrder(t, i);
        // UPDATE x SET ... FROM t x JOIN ... : the target row is the FROM clause's x (PostgreSQL's UPDATE .. FROM
        // would join a second copy of t)
        if (t.Count > 3 && t[0].Is("UPDATE") && t[1].Kind is K.Word or K.Quoted && t[2].Is("SET")) UpdateFrom(t);
        // WITH c(cols) AS (SELECT ... FROM t ...) DELETE FROM c WHERE ...: PostgreSQL deletes from no CTE, so the rows
        // of t that the CTE selects are deleted by their ctid
        if (t.Count > 8 && t[0].Is("WITH") && t[1].Kind is K.Word or K.Quoted) CteDelete(t);
        // UPDATE t SET t.col = ... : PostgreSQL takes the bare column name as the target
        if (t.Count > 0 && t[0].Is("UPDATE"))
        {
            int d = 0;
            bool inSet = false, start = false;
            for (int i = 1; i < t.Count; i++)
            {
                if (t[i].IsOp("(")) d++;
                else if (t[i].IsOp(")")) d--;
                if (d != 0) continue;
                if (t[i].Is("SET")) { inSet = start = true; continue; }
                if (inSet && (t[i].Is("FROM") || t[i].Is("WHERE") || t[i].Is("OUTPUT"))) break;
                if (inSet && t[i].IsOp(",")) { start = true; continue; }
                if (start && i + 2 < t.Count && t[i].Kind is K.Word or K.Quoted && t[i + 1].IsOp(".") && t[i + 2].Kind is K.Word or K.Quoted)
                    t.RemoveRange(i, 2);
                start = false;
            }
        }
        // OUTPUT inserted.x / deleted.x: PostgreSQL's RETURNING
        string returning = null;
        if (t.Count > 0 && (t[0].Is("INSERT") || t[0].Is("UPDATE") || t[0].Is("DELETE")))
        {
            int d = 0;
            for (int i = 1; i < t.Count; i++)
            {
                if (t[i].IsOp("(")) d++;
                else if (t[i].IsOp(")")) d--;
                if (d != 0 || !t[i].Is("OUTPUT")) continue;
                int e = i + 1;
                for (; e < t.Count; e++)
                    if (t[e].Kind == K.Word && t[e].T.ToUpperInvariant() is "SELECT" or "VALUES" or "FROM" or "WHERE" or "INTO" or "DEFAULT") break;
                var list = t.GetRange(i + 1, e - i - 1).Where((x, n) => !(x.Kind == K.Word && x.T.ToUpperInvariant() is "INSERTED" or "DELETED")).ToList();
                while (list.Count > 0 && list[0].IsOp(".")) list.RemoveAt(0);
                list = list.Where((x, n) => !(x.IsOp(".") && (n == 0 || list[n - 1].IsOp(",")))).ToList();
                returning = Rewrite(list);
                t.RemoveRange(i, e - i);
                break;
            }
        }
        var o = new StringBuilder();
        bool create = t.Count > 1 && (t[0].Is("CREATE") || t[0].Is("ALTER")) && (t[1].Is("TABLE") || (t[1].Is("INDEX") || t[1].Is("UNIQUE") || t[1].Is("CLUSTERED") || t[1].Is("NONCLUSTERED")));
        bool createTable = create && t[1].Is("TABLE");
        var limits = new Dictionary<int, string>();
        int depth = 0;
        var depthAt = new List<int>();
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.IsOp("(")) depth++;
            if (k.IsOp(")")) depth--;
            depthAt.Add(depth);
        }
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (limits.TryGetValue(i, out var lim)) o.Append(lim);
            string sep = o.Length == 0 || k.IsOp(".") || k.IsOp(",") || k.IsOp(")") || (o[^1] == '.') || (o[^1] == '(') ? "" : " ";
            if (k.IsOp("(") && i > 0 && t[i - 1].Kind == K.Word) sep = "";
            o.Append(sep);
            switch (k.Kind)
            {
                case K.Quoted: o.Append(Quote(k.T)); continue;
                case K.Str:
                    if (i > 0 && t[i - 1].Is("AS")) o.Append(Quote(k.T));
                    else if (StrAlias(t, i))
                        // SELECT expr 'alias', ...: T-SQL reads the string after a column as its alias
                        o.Append("AS ").Append(Quote(k.T));
                    else if (k.T == "" && i > 1 && t[i - 1].Is("ELSE") && ThenBranch(t, i - 1) is int th)
                        // CASE ... THEN x ELSE '' : '' read as x's type reads it (0 for a number), as SQL Server converts it
                        o.Append("tsql_blank(").Append(Rewrite(t.GetRange(th, i - 1 - th))).Append(')');
                    else if (k.T == "" && i > 1 && t[i - 1].Kind == K.Op && t[i - 1].T is "=" or "<>" or "!=" && (t[i - 2].Kind is K.Word or K.Quoted && !IsKeyword(t[i - 2]) || t[i - 2].IsOp(")")))
                    {
                        // col = '' : '' read as the column's type reads it
                        int c0 = i - 2;
                        if (t[c0].IsOp(")"))
                        {
                            for (int dd = 0; c0 >= 0; c0--) { if (t[c0].IsOp(")")) dd++; else if (t[c0].IsOp("(") && --dd == 0) break; }
                            if (c0 > 0 && t[c0 - 1].Kind == K.Word && !IsKeyword(t[c0 - 1])) c0--;
                        }
                        while (c0 >= 2 && t[c0 - 1].IsOp(".") && t[c0 - 2].Kind is K.Word or K.Quoted) c0 -= 2;
                        o.Append("tsql_blank(").Append(Rewrite(t.GetRange(c0, i - 1 - c0))).Append(')');
                    }
                    else if (Compared(t, i) && k.T.TrimEnd(' ') is { Length: > 0 } trimmed && trimmed.Length < k.T.Length)
                        // col = 'A1 ' : SQL Server ignores trailing spaces when it compares text with = or <>
                        o.Append(Literal(trimmed));
                    else if (System.Text.RegularExpressions.Regex.IsMatch(k.T, @"^\d{4}[-/]\d{1,2}[-/]\d{1,2} \d{1,2}:\d{1,2}:\d{1,2}:\d{1,3}$"))
                        // '2026/12/14 06:27:38:221' or '2026/12/14 07:5:3:45': SQL Server reads thousandths of a second after a colon,
                        // PostgreSQL a fraction after a point
                        o.Append(Literal(k.T.Substring(0, k.T.LastIndexOf(':')) + "." + k.T.Substring(k.T.LastIndexOf(':') + 1).PadLeft(3, '0')));
                    else o.Append(Literal(k.T));
                    continue;
                case K.Num: case K.Raw: case K.Var: case K.Op:
                    o.Append(k.T); continue;
            }
            string w = k.T, u = w.ToUpperInvariant();
            bool call = i + 1 < t.Count && t[i + 1].IsOp("(");
            // A temporary table, or a name with # inside (T-SQL's Row#), which PostgreSQL takes only quoted.
            if (w.Contains('#')) { o.Append(Quote(w)); continue; }
            if (u == "SYS" && i + 2 < t.Count && t[i + 1].IsOp(".") && t[i + 2].T.Equals("MASTER_FILES", StringComparison.OrdinalIgnoreCase))
            {
                // sys.master_files: each database's data file (NAME.mdf) and log (NAME_log.ldf) in the server's files folder
                string dbs = "FROM pg_database WHERE NOT datistemplate AND datname <> 'postgres'", dir = Literal(Session.FilesDir + "/");
                o.Append($"(SELECT upper(datname)::citext AS name, ({dir} || upper(datname) || '.mdf')::citext AS physical_name, 0 AS type {dbs}"
                    + $" UNION ALL SELECT (upper(datname) || '_log')::citext, ({dir} || upper(datname) || '_log.ldf')::citext, 1 {dbs})");
                i += 2;
                if (!(i + 1 < t.Count && IsTableAlias(t[i + 1])))
                    o.Append(" tds_master_files");
                continue;
            }
            if (i + 1 < t.Count && t[i + 1].IsOp(".") && u is "SYS" or "INFORMATION_SCHEMA") { o.Append("tds_" + u.ToLowerInvariant()); continue; }
            if (u is "SYSOBJECTS" or "SYSCOLUMNS") { o.Append("tds_sys." + u.ToLowerInvariant()); continue; }
            if (createTable && i == 1) { o.Append(t[2].T.StartsWith('#') && t[0].Is("CREATE") ? "TEMP TABLE" : "TABLE"); continue; }
            if (create && (u is "CLUSTERED" or "NONCLUSTERED" || (u is "ASC" or "DESC" && createTable))) { o.Length -= sep.Length; continue; }
            if (create && u == "ON" && i + 1 < t.Count && (t[i + 1].Is("PRIMARY") || t[i + 1].T.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)) && (i + 2 >= t.Count || !t[i + 2].IsOp("(")))
            { o.Length -= sep.Length; i++; continue; }
            if (u == "TEXTIMAGE_ON") { o.Length -= sep.Length; i++; continue; }
            // COLLATE DATABASE_DEFAULT / SQL_Latin1_General_CP1_CI_AS: the database's own (case-insensitive) comparison,
            // which the text types already have; PostgreSQL knows neither name
            if (u == "COLLATE" && i + 1 < t.Count && t[i + 1].Kind == K.Word && t[i + 1].T.ToUpperInvariant() is "DATABASE_DEFAULT" or "SQL_LATIN1_GENERAL_CP1_CI_AS")
            { o.Length -= sep.Length; i++; continue; }
            // col type INDEX ix [CLUSTERED] [(cols)]: T-SQL's inline index, for which PostgreSQL's CREATE TABLE has no place
            if (createTable && u == "INDEX" && i + 1 < t.Count)
            {
                o.Length -= sep.Length;
                i++;
                while (i + 1 < t.Count && t[i + 1].Kind == K.Word && t[i + 1].T.ToUpperInvariant() is "CLUSTERED" or "NONCLUSTERED") i++;
                if (i + 1 < t.Count && t[i + 1].IsOp("(")) i = Close(t, i + 1);
                if (o.Length > 0 && o[^1] == ',') o.Length--;
                continue;
            }
            if (createTable && u == "IDENTITY")
            {
                o.Append("GENERATED BY DEFAULT AS IDENTITY");
                if (call) i = Close(t, i + 1);
                continue;
            }
            if (createTable && IsTypeName(k) && i > 0 && (t[i - 1].Kind is K.Word or K.Quoted) && !t[i - 1].Is("CONSTRAINT"))
            { i = MapType(t, i, o, true) - 1; continue; }
            // BINARY_CHECKSUM(*): a hash of the whole row of the statement's (first) FROM table, as the IRAS record saves
            // compare CHECKSUM_AGG(BINARY_CHECKSUM(*)) before and after they write
            if (u == "BINARY_CHECKSUM" && call && i + 3 < t.Count && t[i + 2].IsOp("*") && t[i + 3].IsOp(")"))
            {
                int f = i + 4;
                while (f < t.Count && !t[f].Is("FROM")) f++;
                if (f + 1 < t.Count)
                {
                    var name = t[f + 1];
                    if (f + 2 < t.Count && IsTableAlias(t[f + 2]))
                        name = t[f + 2].Is("AS") && f + 3 < t.Count ? t[f + 3] : t[f + 2];
                    o.Append("hashtext(ROW(").Append(Quote(name.T)).Append(".*)::text)");
                    i += 3;
                    continue;
                }
            }
            if (u == "ISNULL" && call)
            {
                int c = Close(t, i + 1);
                var p = Split(t, i + 2, c);
                if (p.Count == 2 && p[1].e - p[1].s == 1 && t[p[1].s].Kind == K.Str && t[p[1].s].T == "")
                {
                    string a = Rewrite(t.GetRange(p[0].s, p[0].e - p[0].s));
                    o.Append("COALESCE(").Append(a).Append(", tsql_blank(").Append(a).Append("))");
                    i = c;
                    continue;
                }
                // ISNULL(CONVERT(VARCHAR, x), 0.00): SQL Server reads the number as the text type of the first
                if (p.Count == 2 && p[1].e - p[1].s == 1 && t[p[1].s].Kind == K.Num && p[0].e - p[0].s > 2 && t[p[0].s].Is("CONVERT")
                    && t[p[0].s + 2].Kind == K.Word && t[p[0].s + 2].T.ToLowerInvariant() is "varchar" or "nvarchar" or "char" or "nchar")
                {
                    o.Append("COALESCE(").Append(Rewrite(t.GetRange(p[0].s, p[0].e - p[0].s))).Append(", ").Append(Literal(t[p[1].s].T)).Append(')');
                    i = c;
                    continue;
                }
                o.Append("COALESCE");
                continue;
            }
            if (u is "CROSS" or "OUTER" && i + 1 < t.Count && t[i + 1].Is("APPLY"))
            {
                o.Append(u == "CROSS" ? "CROSS JOIN LATERAL" : "LEFT JOIN LATERAL");
                i++;
                if (u == "OUTER" && i + 1 < t.Count && t[i + 1].IsOp("("))
                {
                    int c = Close(t, i + 1), a = c + 1;
                    if (a < t.Count && t[a].Is("AS")) a++;
                    limits[a + 1] = limits.GetValueOrDefault(a + 1) + " ON TRUE";
                    if (a + 1 >= t.Count) limits[-2] = " ON TRUE";
                }
                continue;
            }
            if (u == "LIKE") { o.Append("ILIKE"); continue; }
            if (u == "SELECT" && i + 1 < t.Count)
            {
                o.Append("SELECT");
                int j = i + 1;
                if (t[j].Is("DISTINCT") || t[j].Is("ALL")) { o.Append(' ').Append(t[j].T); j++; }
                if (j < t.Count && t[j].Is("TOP"))
                {
                    string n;
                    int after;
                    if (t[j + 1].IsOp("(")) { int c = Close(t, j + 1); n = Rewrite(t.GetRange(j + 2, c - j - 2)); after = c + 1; }
                    else { n = t[j + 1].T; after = j + 2; }
                    if (after < t.Count && t[after].Is("PERCENT")) after++;
                    if (after + 1 < t.Count && t[after].Is("WITH") && t[after + 1].Is("TIES")) after += 2;
                    int d0 = depthAt[i], end = t.Count;
                    for (int q = after; q < t.Count; q++)
                    {
                        if (depthAt[q] < d0) { end = q; break; }
                        if (depthAt[q] == d0 && (t[q].Is("UNION") || t[q].Is("EXCEPT") || t[q].Is("INTERSECT") || t[q].IsOp(";"))) { end = q; break; }
                    }
                    string l = " LIMIT " + n;
                    if (end == t.Count) limits[-1] = limits.GetValueOrDefault(-1) + l; else limits[end] = limits.GetValueOrDefault(end) + l;
                    i = after - 1;
                }
                else i = j - 1;
                continue;
            }
            if (u == "INTO" && i + 1 < t.Count && t[i + 1].T.StartsWith('#') && SelectInto(t, i)) { o.Append("INTO TEMP"); continue; }
            if ((u == "INSERT" && i + 1 < t.Count && !t[i + 1].Is("INTO")) || (u == "DELETE" && i + 1 < t.Count && !t[i + 1].Is("FROM") && depthAt[i] == 0))
            { o.Append(u == "INSERT" ? "INSERT INTO" : "DELETE FROM"); continue; }
            if (call && DateParts.Contains(u))
            {
                o.Append(u.ToLowerInvariant()).Append("('").Append(t[i + 2].T.ToLowerInvariant()).Append('\'');
                i += 2;
                continue;
            }
            if (call && u == "CAST")
            {
                int c = Close(t, i + 1), a = -1;
                for (int q = i + 2; q < c; q++) if (t[q].Is("AS") && depthAt[q] == depthAt[i + 1]) a = q;
                if (a > 0)
                {
                    o.Append("CAST(").Append(Rewrite(t.GetRange(i + 2, a - i - 2))).Append(" AS ");
                    MapType(t, a + 1, o, false);
                    o.Append(')');
                    i = c;
                    continue;
                }
            }
            if (call && u == "CONVERT")
            {
                int c = Close(t, i + 1);
                var parts = Split(t, i + 2, c);
                var ty = new StringBuilder();
                MapType(t, parts[0].s, ty, false);
                string e = Rewrite(t.GetRange(parts[1].s, parts[1].e - parts[1].s));
                string pgType = ty.ToString();
                if (parts.Count > 2)
                {
                    string style = Rewrite(t.GetRange(parts[2].s, parts[2].e - parts[2].s));
                    o.Append(pgType.StartsWith("timestamp") || pgType == "date" ? $"CAST(tsql_todate(CAST({e} AS text), {style}) AS {pgType})" : $"CAST(tsql_style({e}, {style}) AS {pgType})");
                }
                else o.Append($"CAST({e} AS {pgType})");
                i = c;
                continue;
            }
            if (call && u == "COUNT")
            {
                int c = Close(t, i + 1);
                if (c + 1 < t.Count && t[c + 1].Is("OVER")) c = Close(t, c + 2);
                o.Append("CAST(COUNT").Append(Rewrite(t.GetRange(i + 1, c - i))).Append(" AS integer)");
                i = c;
                continue;
            }
            if (call && u == "IIF")
            {
                int c = Close(t, i + 1);
                var p = Split(t, i + 2, c);
                string R(int n) => Rewrite(t.GetRange(p[n].s, p[n].e - p[n].s));
                o.Append($"(CASE WHEN {R(0)} THEN {R(1)} ELSE {R(2)} END)");
                i = c;
                continue;
            }
            // SUM(x)HOUR: PostgreSQL takes a date part's name as a column's alias only after AS or quoted
            if (u is "YEAR" or "MONTH" or "DAY" or "HOUR" or "MINUTE" or "SECOND" && !call && i > 0 && (t[i - 1].IsOp(")") || t[i - 1].Kind is K.Quoted or K.Num))
            { o.Append(Quote(w)); continue; }
            o.Append(w);
        }
        if (limits.TryGetValue(-2, out var on)) o.Append(on);
        if (returning != null) o.Append(" RETURNING ").Append(returning);
        if (limits.TryGetValue(-1, out var last)) o.Append(last);
        return o.ToString();
    }

    // UPDATE b SET ... FROM t1 a [INNER] JOIN t2 b ON cond [WHERE w]: the target is the joined table, so it becomes
    // UPDATE t2 b SET ... FROM t1 a WHERE (cond) AND (w)
    static void UpdateJoined(List<Tok> t, int from, int where)
    {
        int k = from + 2;
        if (k < where && t[k].Is("AS")) k++;
        if (k < where && !FromWords.Contains(t[k].T) && t[k].Kind is K.Word or K.Quoted) k++;
        int first = k;
        if (k < where && t[k].Is("INNER")) k++;
        if (k >= where || !t[k].Is("JOIN")) return;
        int j = k + 1, a = j + 1;
        if (a < where && t[a].Is("AS")) a++;
        if (a >= where || !t[a].T.Equals(t[1].T, StringComparison.OrdinalIgnoreCase) || a + 1 >= where || !t[a + 1].Is("ON")) return;
        for (int q = a + 2, d = 0; q < where; q++)
        {
            if (t[q].IsOp("(")) d++;
            else if (t[q].IsOp(")")) d--;
            else if (d == 0 && t[q].Kind == K.Word && t[q].T.ToUpperInvariant() is "JOIN" or "LEFT" or "RIGHT" or "FULL" or "CROSS") return;
        }
        var r = new List<Tok> { t[0], t[j], new Tok(K.Word, "AS"), t[a] };
        r.AddRange(t.GetRange(2, from - 2));
        r.AddRange(t.GetRange(from, first - from));
        FinishWhere(t, r, t.GetRange(a + 2, where - a - 2), where);
    }

    // The derived table ( ... ) [AS] d just before t[p] (PIVOT, UNPIVOT): the index of its opening parenthesis, or -1;
    // close is that of its closing one.
    static int DerivedTable(List<Tok> t, int p, out int close)
    {
        close = -1;
        int a = p - 1;
        if (a < 1 || t[a].Kind is not (K.Word or K.Quoted)) return -1;
        close = t[a - 1].Is("AS") ? a - 2 : a - 1;
        if (close < 0 || !t[close].IsOp(")")) return -1;
        int open = close;
        for (int d = 0; open >= 0; open--)
        {
            if (t[open].IsOp(")")) d++;
            else if (t[open].IsOp("(") && --d == 0) break;
        }
        return open;
    }

    static void Unpivot(List<Tok> t, int p)
    {
        // the derived table: ( SELECT ... ) [AS] d just before UNPIVOT
        int a = p - 1, open = DerivedTable(t, p, out _);
        if (open < 0) return;
        // UNPIVOT ( v FOR c IN ( x, y ) ) [AS] name
        int pc = Close(t, p + 1);
        var body = t.GetRange(p + 2, pc - p - 2);
        if (body.Count < 6 || !body[1].Is("FOR") || !body[3].Is("IN") || !body[4].IsOp("(")) return;
        Tok value = body[0], column = body[2], d0 = t[a];
        var cols = body.GetRange(5, body.Count - 6).Where(x => !x.IsOp(",")).ToList();
        int end = pc + 1;
        if (end < t.Count && t[end].Is("AS")) end++;
        Tok alias = end < t.Count && t[end].Kind is K.Word or K.Quoted && !IsKeyword(t[end]) ? t[end] : new Tok(K.Word, "tds_unpivot");
        if (end < t.Count && ReferenceEquals(alias, t[end])) end++;
        var u = new Tok(K.Word, "tds_u");
        var r = new List<Tok> { new Tok(K.Op, "("), new Tok(K.Word, "SELECT"), d0, new Tok(K.Op, "."), new Tok(K.Op, "*"), new Tok(K.Op, ","),
            u, new Tok(K.Op, "."), column, new Tok(K.Op, ","), u, new Tok(K.Op, "."), value, new Tok(K.Word, "FROM") };
        r.AddRange(t.GetRange(open, a - open + 1));
        r.AddRange(new[] { new Tok(K.Word, "CROSS"), new Tok(K.Word, "JOIN"), new Tok(K.Word, "LATERAL"), new Tok(K.Op, "("), new Tok(K.Word, "VALUES") });
        for (int v = 0; v < cols.Count; v++)
        {
            if (v > 0) r.Add(new Tok(K.Op, ","));
            r.AddRange(new[] { new Tok(K.Op, "("), new Tok(K.Str, cols[v].T), new Tok(K.Op, ","), d0, new Tok(K.Op, "."), cols[v], new Tok(K.Op, ")") });
        }
        r.AddRange(new[] { new Tok(K.Op, ")"), u, new Tok(K.Op, "("), column, new Tok(K.Op, ","), value, new Tok(K.Op, ")"),
            new Tok(K.Word, "WHERE"), u, new Tok(K.Op, "."), value, new Tok(K.Word, "IS"), new Tok(K.Word, "NOT"), new Tok(K.Word, "NULL"),
            new Tok(K.Op, ")"), alias });
        t.RemoveRange(open, end - open);
        t.InsertRange(open, r);
    }

    static void Pivot(List<Tok> t, int p)
    {
        // the derived table: ( SELECT list FROM ... ) [AS] d just before PIVOT
        int a = p - 1, open = DerivedTable(t, p, out int close);
        if (open < 0 || !t[open + 1].Is("SELECT")) return;
        // its output columns: each top-level item's alias, else its last name
        var names = new List<Tok>();
        Tok last = null;
        for (int q = open + 2, d = 0; q < close; q++)
        {
            if (t[q].IsOp("(")) d++;
            else if (t[q].IsOp(")")) d--;
            else if (d == 0 && (t[q].IsOp(",") || t[q].Is("FROM"))) { if (last != null) names.Add(last); last = null; if (t[q].Is("FROM")) break; continue; }
            if (d == 0 && t[q].Kind is K.Word or K.Quoted) last = t[q];
        }
        // PIVOT ( AGG ( v ) FOR c IN ( x, y ) ) [AS] name
        int pc = Close(t, p + 1);
        var body = t.GetRange(p + 2, pc - p - 2);
        int forAt = body.FindIndex(x => x.Is("FOR"));
        if (forAt < 4 || forAt + 3 >= body.Count || !body[forAt + 2].Is("IN")) return;
        var agg = body[0];
        var value = body.GetRange(2, forAt - 3);
        var column = body[forAt + 1];
        var values = body.GetRange(forAt + 4, body.Count - forAt - 5).Where(x => !x.IsOp(",")).ToList();
        string Name(Tok x) => x.T;
        var keep = names.Where(x => !x.T.Equals(column.T, StringComparison.OrdinalIgnoreCase)
            && !(value.Count == 1 && x.T.Equals(value[0].T, StringComparison.OrdinalIgnoreCase))).ToList();
        var r = new List<Tok> { new Tok(K.Op, "("), new Tok(K.Word, "SELECT") };
        foreach (var k in keep) { r.Add(k); r.Add(new Tok(K.Op, ",")); }
        for (int v = 0; v < values.Count; v++)
        {
            if (v > 0) r.Add(new Tok(K.Op, ","));
            r.AddRange(new[] { agg, new Tok(K.Op, "("), new Tok(K.Word, "CASE"), new Tok(K.Word, "WHEN"), column, new Tok(K.Op, "="),
                new Tok(K.Str, Name(values[v])), new Tok(K.Word, "THEN") });
            r.AddRange(value);
            r.AddRange(new[] { new Tok(K.Word, "END"), new Tok(K.Op, ")"), new Tok(K.Word, "AS"), values[v] });
        }
        r.Add(new Tok(K.Word, "FROM"));
        r.AddRange(t.GetRange(open, a - open + 1));
        if (keep.Count > 0)
        {
            r.Add(new Tok(K.Word, "GROUP"));
            r.Add(new Tok(K.Word, "BY"));
            for (int k = 0; k < keep.Count; k++) { if (k > 0) r.Add(new Tok(K.Op, ",")); r.Add(keep[k]); }
        }
        r.Add(new Tok(K.Op, ")"));
        t.RemoveRange(open, pc - open + 1);
        t.InsertRange(open, r);
    }

    static readonly HashSet<string> ItemsEnd = new(StringComparer.OrdinalIgnoreCase)
        { "FROM", "INTO", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "SELECT", "INSERT", "UPDATE",
          "DELETE", "SET", "IF", "BEGIN", "END", "ELSE", "RETURN", "WHILE", "DECLARE", "EXEC", "EXECUTE", "OPTION", "FOR" };

    static void UnionOrder(List<Tok> t, int sel)
    {
        // the statement's clauses at the first select's depth: its FROM, the last UNION and the ORDER BY after it
        int d = 0, from = -1, union = -1, order = -1, end = t.Count;
        for (int q = sel + 1; q < t.Count; q++)
        {
            if (t[q].IsOp("(")) d++;
            else if (t[q].IsOp(")")) { if (--d < 0) { end = q; break; } }
            else if (d == 0 && t[q].IsOp(";")) { end = q; break; }
            else if (d == 0 && t[q].Is("FROM") && from < 0 && union < 0) from = q;
            else if (d == 0 && t[q].Is("UNION")) { union = q; order = -1; }
            else if (d == 0 && t[q].Is("ORDER") && union > 0 && q + 1 < t.Count && t[q + 1].Is("BY")) order = q + 2;
        }
        if (union < 0 || order < 0 || from < 0) return;
        // the first select's items: qualified column (q.c) -> the item's output name
        var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        int i = sel + 1;
        while (i < from)
        {
            int e = i;
            for (int dd = 0; e < from; e++)
            {
                if (t[e].IsOp("(")) dd++;
                else if (t[e].IsOp(")")) dd--;
                else if (dd == 0 && t[e].IsOp(",")) break;
            }
            if (e - i >= 3 && t[i].Kind is K.Word or K.Quoted && t[i + 1].IsOp(".") && t[i + 2].Kind is K.Word or K.Quoted)
            {
                int a = i + 3 < e && t[i + 3].Is("AS") ? i + 4 : i + 3;
                if (a == e) names[t[i].T + "." + t[i + 2].T] = t[i + 2].T;
                else if (a + 1 == e && t[a].Kind is K.Word or K.Quoted) names[t[i].T + "." + t[i + 2].T] = t[a].T;
            }
            i = e + 1;
        }
        for (int q = order; q + 2 < end; q++)
            if (t[q].Kind is K.Word or K.Quoted && t[q + 1].IsOp(".") && t[q + 2].Kind is K.Word or K.Quoted
                && (q == order || t[q - 1].IsOp(",")) && names.TryGetValue(t[q].T + "." + t[q + 2].T, out var name))
            {
                t.RemoveRange(q, 3);
                t.Insert(q, new Tok(K.Quoted, name));
                end -= 2;
            }
    }

    static void EqAliases(List<Tok> t, int sel)
    {
        int i = sel + 1;
        if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
        if (i < t.Count && t[i].Is("TOP"))
        {
            i++;
            if (i < t.Count && t[i].IsOp("(")) i = Close(t, i) + 1; else i++;
            if (i < t.Count && t[i].Is("PERCENT")) i++;
            if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Is("TIES")) i += 2;
        }
        while (i < t.Count)
        {
            // one item: up to a top-level comma or the end of the list
            int e = i, d = 0, cases = 0;
            for (; e < t.Count; e++)
            {
                if (t[e].IsOp("(")) d++;
                else if (t[e].IsOp(")")) { if (--d < 0) break; }
                else if (t[e].Is("CASE")) cases++;
                else if (cases > 0 && t[e].Is("END")) cases--;
                else if (d == 0 && cases == 0 && (t[e].IsOp(",") || t[e].IsOp(";") || t[e].Kind == K.Word && ItemsEnd.Contains(t[e].T))) break;
            }
            if (e - i > 2 && t[i].Kind is K.Word or K.Quoted or K.Str && !(t[i].Kind == K.Word && IsKeyword(t[i])) && t[i + 1].IsOp("="))
            {
                var name = t[i].Kind == K.Str ? new Tok(K.Quoted, t[i].T) : t[i];
                t.RemoveRange(i, 2);
                e -= 2;
                t.Insert(e, new Tok(K.Word, "AS"));
                t.Insert(e + 1, name);
                e += 2;
            }
            if (e >= t.Count || !t[e].IsOp(",")) break;
            i = e + 1;
        }
    }

    static void CteDelete(List<Tok> t)
    {
        int i = 2;
        List<Tok> cols = null;
        if (t[i].IsOp("(")) { int c = Close(t, i); cols = t.GetRange(i + 1, c - i - 1); i = c + 1; }
        if (i + 1 >= t.Count || !t[i].Is("AS") || !t[i + 1].IsOp("(")) return;
        int e = Close(t, i + 1), f = e + 2;
        if (f + 1 >= t.Count || !t[e + 1].Is("DELETE")) return;
        if (t[f].Is("FROM")) f++;
        if (f >= t.Count || !t[f].T.Equals(t[1].T, StringComparison.OrdinalIgnoreCase)) return;
        var body = t.GetRange(i + 2, e - i - 2);
        int from = -1;
        for (int q = 1, d = 0; q < body.Count && from < 0; q++)
        {
            if (body[q].IsOp("(")) d++;
            else if (body[q].IsOp(")")) d--;
            else if (d == 0 && body[q].Is("FROM")) from = q;
        }
        if (!body[0].Is("SELECT") || from < 0 || from + 1 >= body.Count || body[from + 1].Kind is not (K.Word or K.Quoted)) return;
        var ctid = new Tok(K.Word, "ctid");
        var r = new List<Tok> { t[e + 1], new Tok(K.Word, "FROM"), body[from + 1], new Tok(K.Word, "WHERE"), ctid, new Tok(K.Word, "IN"),
            new Tok(K.Op, "("), new Tok(K.Word, "SELECT"), ctid, new Tok(K.Word, "FROM"), new Tok(K.Op, "("), body[0], ctid, new Tok(K.Op, ",") };
        r.AddRange(body.GetRange(1, body.Count - 1));
        r.Add(new Tok(K.Op, ")"));
        r.Add(new Tok(K.Word, "AS"));
        r.Add(t[1]);
        if (cols != null) { r.Add(new Tok(K.Op, "(")); r.Add(ctid); r.Add(new Tok(K.Op, ",")); r.AddRange(cols); r.Add(new Tok(K.Op, ")")); }
        r.AddRange(t.GetRange(f + 1, t.Count - f - 1));
        r.Add(new Tok(K.Op, ")"));
        t.Clear();
        t.AddRange(r);
    }

    static readonly HashSet<string> FromWords = new(StringComparer.OrdinalIgnoreCase)
        { "FROM", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "ON", "WHERE", "AND", "OR" };

    // The words that may follow a table of a FROM clause and are no alias of it
    static readonly HashSet<string> AfterTableWords = new(StringComparer.OrdinalIgnoreCase)
        { "WITH", "WHERE", "GROUP", "ORDER", "HAVING", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "ON", "UNION", "EXCEPT", "INTERSECT" };

    // The name after a table in a FROM clause is its alias (FROM t x, FROM t AS x), not the clause that follows
    static bool IsTableAlias(Tok x) => x.Kind == K.Quoted || (x.Kind == K.Word && !AfterTableWords.Contains(x.T));

    static void UpdateFrom(List<Tok> t)
    {
        int d = 0, from = -1, where = t.Count;
        for (int i = 3; i < t.Count; i++)
        {
            if (t[i].IsOp("(")) d++;
            else if (t[i].IsOp(")")) d--;
            else if (d == 0 && from < 0 && t[i].Is("FROM")) from = i;
            else if (d == 0 && from > 0 && t[i].Is("WHERE")) { where = i; break; }
        }
        if (from < 0 || t[from + 1].Kind is not (K.Word or K.Quoted)) return;
        // the target must be the first table of the FROM clause, joined on by inner joins
        int j = from + 1, a = j + 1;
        if (a < where && t[a].Is("AS")) a++;
        Tok alias = a < where && t[a].Kind is K.Word or K.Quoted && !FromWords.Contains(t[a].T) ? t[a] : null;
        // (SQL Server also takes the target as the FROM clause's one reference to the same table under an alias)
        if (!(alias ?? t[j]).T.Equals(t[1].T, StringComparison.OrdinalIgnoreCase) && !t[j].T.Equals(t[1].T, StringComparison.OrdinalIgnoreCase)) { UpdateJoined(t, from, where); return; }
        int rest = alias == null ? j + 1 : a + 1;
        var r = new List<Tok> { t[0], t[j] };
        if (alias != null) { r.Add(new Tok(K.Word, "AS")); r.Add(alias); }
        r.AddRange(t.GetRange(2, from - 2));
        var cond = new List<Tok>();
        if (rest < where)
        {
            int k = rest;
            if (t[k].Is("INNER")) k++;
            if (t[k].IsOp(",")) k++;
            else if (t[k].Is("JOIN"))
            {
                k++;
                int on = -1, end = where;
                d = 0;
                for (int q = k; q < where; q++)
                {
                    if (t[q].IsOp("(")) d++;
                    else if (t[q].IsOp(")")) d--;
                    else if (d == 0 && on < 0 && t[q].Is("ON")) on = q;
                    else if (d == 0 && on > 0 && t[q].Kind == K.Word && t[q].T.ToUpperInvariant() is "JOIN" or "INNER" or "LEFT" or "RIGHT" or "FULL" or "CROSS") { end = q; break; }
                }
                if (on < 0) return;
                r.Add(new Tok(K.Word, "FROM"));
                r.AddRange(t.GetRange(k, on - k));
                r.AddRange(t.GetRange(end, where - end));
                cond = t.GetRange(on + 1, end - on - 1);
                k = where;
            }
            else return;
            if (k < where) { r.Add(new Tok(K.Word, "FROM")); r.AddRange(t.GetRange(k, where - k)); }
        }
        FinishWhere(t, r, cond, where);
    }

    // r, then WHERE (cond) AND (the condition of t's own WHERE at index where), becomes the statement t
    static void FinishWhere(List<Tok> t, List<Tok> r, List<Tok> cond, int where)
    {
        if (cond.Count > 0 || where < t.Count) r.Add(new Tok(K.Word, "WHERE"));
        if (cond.Count > 0) { r.Add(new Tok(K.Op, "(")); r.AddRange(cond); r.Add(new Tok(K.Op, ")")); }
        if (where < t.Count)
        {
            if (cond.Count > 0) r.Add(new Tok(K.Word, "AND"));
            r.Add(new Tok(K.Op, "("));
            r.AddRange(t.GetRange(where + 1, t.Count - where - 1));
            r.Add(new Tok(K.Op, ")"));
        }
        t.Clear();
        t.AddRange(r);
    }

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
        { "AND", "OR", "NOT", "WHERE", "ON", "SET", "WHEN", "THEN", "ELSE", "CASE", "END", "NULL", "IS", "SELECT", "AS" };

    static bool IsKeyword(Tok t) => t.Kind == K.Word && Keywords.Contains(t.T);

    // The string at i is compared with = , <> or != (not assigned in an UPDATE's SET list).
    static bool Compared(List<Tok> t, int i)
    {
        if (t[0].Is("EXEC") || t[0].Is("EXECUTE") || t[0].Is("DECLARE")) return false;
        if (i + 1 < t.Count && t[i + 1].Kind == K.Op && t[i + 1].T is "=" or "<>" or "!=") return true;
        if (i < 2 || !(t[i - 1].Kind == K.Op && t[i - 1].T is "=" or "<>" or "!=")) return false;
        if (t[i - 1].T != "=") return true;
        for (int j = i - 2, d = 0; j >= 0; j--)
        {
            if (t[j].IsOp(")")) d++;
            else if (t[j].IsOp("(") && --d < 0) return true;
            else if (d == 0 && IsKeyword(t[j]) && !t[j].Is("END") && !t[j].Is("NULL") && !t[j].Is("AS")) return !t[j].Is("SET");
        }
        return true;
    }

    static readonly HashSet<string> NoAliasBefore = new(StringComparer.OrdinalIgnoreCase)
        { "LIKE", "IN", "BETWEEN", "PRINT", "RETURN", "EXEC", "EXECUTE", "TOP", "ESCAPE", "DECLARE", "RAISERROR", "BY", "FROM", "VALUES", "N" };

    // A string right after a column (a name, a bracketed name, a closing parenthesis, a CASE's END, a string or a number not of a TOP)
    // and before a comma or FROM is that column's alias, in a statement that is not a procedure call.
    static bool StrAlias(List<Tok> t, int i)
    {
        if (i < 2 || i + 1 >= t.Count || t[0].Is("EXEC") || t[0].Is("EXECUTE")) return false;
        if (!(t[i + 1].IsOp(",") || t[i + 1].Is("FROM"))) return false;
        var b = t[i - 1];
        return b.Kind is K.Quoted or K.Str || b.Kind == K.Num && !t[i - 2].Is("TOP") || b.IsOp(")") || b.Is("END") || b.Kind == K.Word && !IsKeyword(b) && !NoAliasBefore.Contains(b.T);
    }

    static bool SelectInto(List<Tok> t, int i)
    {
        for (int q = i - 1; q >= 0; q--) if (t[q].Is("SELECT")) return true; else if (t[q].Is("INSERT")) return false;
        return false;
    }

    // The comma-separated parts between s and e (exclusive) at one depth.
    public static List<(int s, int e)> Split(List<Tok> t, int s, int e)
    {
        var r = new List<(int, int)>();
        int d = 0, st = s;
        for (int i = s; i < e; i++)
        {
            if (t[i].IsOp("(")) d++;
            else if (t[i].IsOp(")")) d--;
            else if (d == 0 && t[i].IsOp(",")) { r.Add((st, i)); st = i + 1; }
        }
        r.Add((st, e));
        return r;
    }
}
