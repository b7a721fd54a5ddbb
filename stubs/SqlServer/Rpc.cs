// Stand-in for SQL Server (part of stubs/SqlServer): RPC requests - sp_executesql (ProcID 10) and stored
// procedures called by name, their parameters as SqlClient sends them, and the OUTPUT values and return status.
using System.Text;

namespace SqlServer;

sealed partial class Session
{
    void Rpc(byte[] d)
    {
        var r = new TdsReader(d);
        r.SkipAllHeaders();
        while (!r.End)
        {
            int nameLen = r.U16();
            string name = nameLen == 0xFFFF ? ProcIdName(r.U16()) : r.UStr(nameLen);
            r.U16();
            var args = new List<Arg>();
            var metas = new List<(Arg a, Column c, int ordinal)>();
            int ordinal = 0;
            while (!r.End && r.B[r.Pos] != 0x80 && r.B[r.Pos] != 0xFF)
            {
                string pn = r.BVarChar();
                int status = r.U8();
                var (c, v) = ReadParam(r);
                var a = new Arg { Name = pn == "" ? null : pn, Value = v, Output = (status & 1) != 0 };
                args.Add(a);
                metas.Add((a, c, ordinal++));
            }
            if (!r.End) r.Pos++;
            int rc = 0;
            bool failed = false;
            try
            {
                if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) ExecuteSql(args);
                else rc = CallProc(FindProc(name), args, new Scope());
            }
            catch (SqlError e) { w.Error(e.Number, e.Message, e.Class); failed = true; }
            foreach (var (a, c, o) in metas)
                if (a.Output) w.ReturnValue(o, a.Name ?? "", c, a.Value);
            w.ReturnStatus(failed && rc == 0 ? -6 : rc);
            w.Done(0xFE, (r.End ? 0 : TdsWriter.DoneMore) | (failed ? TdsWriter.DoneError : 0), 0, 0);
        }
    }

    static string ProcIdName(int id) => id switch { 10 => "sp_executesql", _ => "sp_procid_" + id };

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    // Reads TYPE_INFO and the value of one RPC parameter.
    static (Column, object) ReadParam(TdsReader r)
    {
        var ti = ReadTypeInfo(r);
        return (ti.Col, ReadValue(r, ti));
    }

    sealed class TypeInfo { public int Type, Max, Scale; public Column Col = new(); public List<TypeInfo> Cols; }

    // A table-valued parameter's rows, their values in the order of the table type's columns
    public sealed class Tvp { public List<object[]> Rows = new(); }

    static TypeInfo ReadTypeInfo(TdsReader r)
    {
        var ti = new TypeInfo { Type = r.U8() };
        var c = ti.Col;
        switch (ti.Type)
        {
            case 0x26: ti.Max = r.U8(); c.Kind = ti.Max switch { 1 => ColKind.TinyInt, 2 => ColKind.SmallInt, 8 => ColKind.BigInt, _ => ColKind.Int }; break;
            case 0x68: r.U8(); c.Kind = ColKind.Bit; break;
            case 0x6D: ti.Max = r.U8(); c.Kind = ti.Max == 4 ? ColKind.Real : ColKind.Float; break;
            case 0x6E: r.U8(); c.Kind = ColKind.Decimal; c.Scale = 4; break;
            case 0x6A: case 0x6C: r.U8(); r.U8(); c.Kind = ColKind.Decimal; ti.Scale = r.U8(); c.Scale = (byte)ti.Scale; break;
            case 0x6F: r.U8(); c.Kind = ColKind.DateTime; break;
            case 0x24: r.U8(); c.Kind = ColKind.Guid; break;
            case 0x28: c.Kind = ColKind.DateTime; break;
            case 0x29: case 0x2A: case 0x2B: ti.Scale = r.U8(); c.Kind = ti.Type == 0x29 ? ColKind.NVarChar : ColKind.DateTime; break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: ti.Max = r.U16(); r.Bytes(5); c.Kind = ColKind.NVarChar; c.Max = ti.Max == 0xFFFF; break;
            case 0xA5: case 0xAD: ti.Max = r.U16(); c.Kind = ColKind.VarBinary; c.Max = ti.Max == 0xFFFF; break;
            case 0x63: case 0x23: case 0x22: r.I32(); if (ti.Type != 0x22) r.Bytes(5); c.Kind = ti.Type == 0x22 ? ColKind.VarBinary : ColKind.NVarChar; c.Max = true; break;
            case 0x38: c.Kind = ColKind.Int; break;
            case 0x7F: c.Kind = ColKind.BigInt; break;
            case 0x34: c.Kind = ColKind.SmallInt; break;
            case 0x30: c.Kind = ColKind.TinyInt; break;
            case 0x32: c.Kind = ColKind.Bit; break;
            case 0x3E: c.Kind = ColKind.Float; break;
            case 0x3B: c.Kind = ColKind.Real; break;
            case 0x3D: c.Kind = ColKind.DateTime; break;
            case 0x3C: case 0x7A: c.Kind = ColKind.Decimal; c.Scale = 4; break;
            case 0x1F: c.Kind = ColKind.NVarChar; break;
            case 0xF3:
            {
                // TVP_TYPENAME (database, schema, type), then each column's user type, flags, TYPE_INFO and name
                r.BVarChar(); r.BVarChar(); r.BVarChar();
                int n = r.U16();
                ti.Cols = new List<TypeInfo>();
                for (int i = 0; n != 0xFFFF && i < n; i++) { r.I32(); r.U16(); ti.Cols.Add(ReadTypeInfo(r)); r.BVarChar(); }
                // optional ordering tokens up to the end token
                for (int tok; (tok = r.U8()) != 0;)
                {
                    int m = r.U16();
                    r.Bytes(m * (tok == 0x10 ? 3 : 2));
                }
                break;
            }
            default: throw new SqlError(8016, $"The incoming request has an unsupported data type 0x{ti.Type:X2}.");
        }
        return ti;
    }

    static object ReadValue(TdsReader r, TypeInfo ti)
    {
        switch (ti.Type)
        {
            case 0x26:
            {
                int n = r.U8();
                return n switch { 0 => null, 1 => (int)r.U8(), 2 => (int)(short)r.U16(), 4 => r.I32(), _ => (object)r.I64() };
            }
            case 0x68: { int n = r.U8(); return n == 0 ? null : r.U8() != 0; }
            case 0x6D: { int n = r.U8(); return n switch { 0 => null, 4 => (double)BitConverter.ToSingle(r.Bytes(4)), _ => BitConverter.ToDouble(r.Bytes(8)) }; }
            case 0x6E: { int n = r.U8(); return n == 0 ? null : Money(r, n); }
            case 0x3C: return Money(r, 8);
            case 0x7A: return Money(r, 4);
            case 0x6A: case 0x6C:
            {
                int n = r.U8();
                if (n == 0) return null;
                bool pos = r.U8() == 1;
                var big = new System.Numerics.BigInteger(r.Bytes(n - 1), isUnsigned: true);
                decimal v = (decimal)big;
                for (int i = 0; i < ti.Scale; i++) v /= 10;
                return pos ? v : -v;
            }
            case 0x6F: { int n = r.U8(); return n == 0 ? null : DateTimeValue(r, n); }
            case 0x3D: return DateTimeValue(r, 8);
            case 0x24: { int n = r.U8(); return n == 0 ? null : new Guid(r.Bytes(16)); }
            case 0x28: { int n = r.U8(); return n == 0 ? null : Date3(r); }
            case 0x29: case 0x2A: case 0x2B:
            {
                int n = r.U8();
                if (n == 0) return null;
                int tl = ti.Scale <= 2 ? 3 : ti.Scale <= 4 ? 4 : 5;
                var tb = r.Bytes(tl);
                long units = 0;
                for (int i = tl - 1; i >= 0; i--) units = (units << 8) | tb[i];
                for (int i = ti.Scale; i < 7; i++) units *= 10;
                var time = new TimeSpan(units);
                if (ti.Type == 0x29) return time.ToString();
                var date = Date3(r);
                if (ti.Type == 0x2B) r.U16();
                return date + time;
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                var b = ti.Max == 0xFFFF ? Plp(r) : Short(r);
                return b == null ? null : ti.Type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            }
            case 0xA5: case 0xAD: return ti.Max == 0xFFFF ? Plp(r) : Short(r);
            case 0x63: case 0x23: case 0x22:
            {
                int n = r.I32();
                if (n == -1) return null;
                var b = r.Bytes(n);
                return ti.Type == 0x63 ? Encoding.Unicode.GetString(b) : ti.Type == 0x23 ? Encoding.Latin1.GetString(b) : b;
            }
            case 0x38: return r.I32();
            case 0x7F: return r.I64();
            case 0x34: return (int)(short)r.U16();
            case 0x30: return (int)r.U8();
            case 0x32: return r.U8() != 0;
            case 0x3E: return BitConverter.ToDouble(r.Bytes(8));
            case 0x3B: return (double)BitConverter.ToSingle(r.Bytes(4));
            case 0xF3:
            {
                var tvp = new Tvp();
                while (r.U8() == 0x01) tvp.Rows.Add(ti.Cols.Select(c => ReadValue(r, c)).ToArray());
                return tvp;
            }
            default: return null;
        }
    }

    static decimal Money(TdsReader r, int n)
    {
        long raw = n == 4 ? r.I32() : ((long)r.I32() << 32) | (uint)r.I32();
        return raw / 10000m;
    }

    static DateTime DateTimeValue(TdsReader r, int n)
    {
        if (n == 4) { int days = r.U16(), mins = r.U16(); return Epoch1900.AddDays(days).AddMinutes(mins); }
        int dd = r.I32(); uint ticks = (uint)r.I32();
        return Epoch1900.AddDays(dd).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }

    static DateTime Date3(TdsReader r)
    {
        var b = r.Bytes(3);
        return DateTime.MinValue.AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
    }

    static byte[] Short(TdsReader r)
    {
        int n = r.U16();
        return n == 0xFFFF ? null : r.Bytes(n);
    }

    static byte[] Plp(TdsReader r)
    {
        long total = r.I64();
        if (total == -1) return null;
        var ms = new MemoryStream();
        while (true)
        {
            int n = r.I32();
            if (n == 0) break;
            ms.Write(r.Bytes(n));
        }
        return ms.ToArray();
    }
}
