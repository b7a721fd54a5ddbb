// Stand-in for SQL Server (part of stubs/SqlServer): SqlBulkCopy - the collation query (sp_tablecollations_100),
// the "insert bulk" statement and the BulkLoad message whose rows go into the table.
using System.Text;

namespace SqlServer;

sealed partial class Session
{
    string bulkTable;

    void TableCollations(string table)
    {
        var name = Sql.Tokenize(table);
        string rel = Sql.Quote(name.Last(x => x.Kind is K.Word or K.Quoted).T);
        var sql = "SELECT a.attnum::integer AS colid, a.attname::text AS name, NULL::bytea AS tds_collation_100, NULL::text AS collation_name "
                + "FROM pg_attribute a WHERE a.attrelid = " + Sql.Literal(rel) + "::regclass AND a.attnum > 0 AND NOT a.attisdropped ORDER BY a.attnum";
        Data(name, null, 0xC1, sql);
    }

    // insert bulk [dbo].[T] ([COL] type, ...) with (...)
    void InsertBulk(List<Tok> t)
    {
        int i = 2, open = i;
        while (open < t.Count && !t[open].IsOp("(")) open++;
        bulkTable = Sql.Rewrite(t.GetRange(i, open - i));
        w.Done(procDepth > 0 ? 0xFF : 0xFD, TdsWriter.DoneMore, 0, 0);
    }

    void BulkLoad(byte[] d)
    {
        var r = new TdsReader(d);
        var types = new List<TypeInfo>();
        var names = new List<string>();
        var rows = new List<object[]>();
        try
        {
            while (!r.End)
            {
                int token = r.U8();
                if (token == 0x81)
                {
                    int n = r.U16();
                    for (int c = 0; c < n; c++)
                    {
                        r.I32(); r.U16();
                        var ti = ReadTypeInfo(r);
                        if (ti.Type is 0x22 or 0x23 or 0x63) { int parts = r.U8(); for (int p = 0; p < parts; p++) r.USVarChar(); }
                        types.Add(ti);
                        names.Add(r.BVarChar());
                    }
                }
                else if (token == 0xD1)
                {
                    var row = new object[types.Count];
                    for (int c = 0; c < row.Length; c++) row[c] = ReadValue(r, types[c]);
                    rows.Add(row);
                }
                else break;
            }
            if (bulkTable == null) throw new SqlError(4022, "Bulk load data was expected but not sent.");
            string head = "INSERT INTO " + bulkTable + " (" + string.Join(", ", names.Select(Sql.Quote)) + ") VALUES ";
            for (int o = 0; o < rows.Count; o += 200)
            {
                var sb = new StringBuilder(head);
                foreach (var row in rows.Skip(o).Take(200))
                    sb.Append(sb.Length > head.Length ? ", (" : "(").Append(string.Join(", ", row.Select(Sql.ValueSql))).Append(')');
                Query(sb.ToString(), null, out _);
            }
            w.Done(0xFD, TdsWriter.DoneCount, 0, rows.Count);
        }
        catch (SqlError e)
        {
            w.Error(e.Number, e.Message, e.Class);
            w.Done(0xFD, TdsWriter.DoneError, 0, 0);
        }
        finally { bulkTable = null; }
    }
}
