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
        int type = r.U8();
        var c = new Column();
        switch (type)
        {
            case 0x26: // INTN
            {
                int max = r.U8();
                c.Kind = max switch { 1 => ColKind.TinyInt, 2 => ColKind.SmallInt, 8 => ColKind.BigInt, _ => ColKind.Int };
                int n = r.U8();
                object v = n switch { 0 => null, 1 => (int)r.U8(), 2 => (int)(short)r.U16(), 4 => r.I32(), _ => (object)r.I64() };
                return (c, v);
            }
            case 0x68: { r.U8(); c.Kind = ColKind.Bit; int n = r.U8(); return (c, n == 0 ? null : r.U8() != 0); }
            case 0x6D:
            {
                int max = r.U8(); c.Kind = max == 4 ? ColKind.Real : ColKind.Float;
                int n = r.U8();
                object v = n switch { 0 => null, 4 => (double)BitConverter.ToSingle(r.Bytes(4)), _ => BitConverter.ToDouble(r.Bytes(8)) };
                return (c, v);
            }
            case 0x6E: // MONEYN
            {
                r.U8(); c.Kind = ColKind.Decimal; c.Scale = 4;
                int n = r.U8();
                if (n == 0) return (c, null);
                long raw = n == 4 ? r.I32() : ((long)r.I32() << 32) | (uint)r.I32();
                return (c, raw / 10000m);
            }
            case 0x6A: case 0x6C:
            {
                r.U8(); r.U8(); c.Kind = ColKind.Decimal; c.Scale = r.U8();
                int n = r.U8();
                if (n == 0) return (c, null);
                bool pos = r.U8() == 1;
                var mag = r.Bytes(n - 1);
                var big = new System.Numerics.BigInteger(mag, isUnsigned: true);
                decimal v = (decimal)big;
                for (int i = 0; i < c.Scale; i++) v /= 10;
                return (c, pos ? v : -v);
            }
            case 0x6F:
            {
                r.U8(); c.Kind = ColKind.DateTime;
                int n = r.U8();
                if (n == 0) return (c, null);
                if (n == 4) { int days = r.U16(), mins = r.U16(); return (c, Epoch1900.AddDays(days).AddMinutes(mins)); }
                int dd = r.I32(); uint ticks = (uint)r.I32();
                return (c, Epoch1900.AddDays(dd).AddMilliseconds(Math.Round(ticks * 10 / 3.0)));
            }
            case 0x24: { r.U8(); c.Kind = ColKind.Guid; int n = r.U8(); return (c, n == 0 ? null : new Guid(r.Bytes(16))); }
            case 0x28: { c.Kind = ColKind.DateTime; int n = r.U8(); return (c, n == 0 ? null : Date3(r)); }
            case 0x29: case 0x2A: case 0x2B:
            {
                int scale = r.U8();
                c.Kind = type == 0x29 ? ColKind.NVarChar : ColKind.DateTime;
                int n = r.U8();
                if (n == 0) return (c, null);
                int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                var tb = r.Bytes(tl);
                long units = 0;
                for (int i = tl - 1; i >= 0; i--) units = (units << 8) | tb[i];
                for (int i = scale; i < 7; i++) units *= 10;
                var time = new TimeSpan(units);
                if (type == 0x29) return (c, time.ToString());
                var date = Date3(r);
                if (type == 0x2B) r.U16();
                return (c, date + time);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
            {
                int max = r.U16(); r.Bytes(5);
                bool uni = type is 0xE7 or 0xEF;
                c.Kind = ColKind.NVarChar; c.Max = max == 0xFFFF;
                var b = c.Max ? Plp(r) : Short(r);
                return (c, b == null ? null : uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b));
            }
            case 0xA5: case 0xAD:
            {
                int max = r.U16(); c.Kind = ColKind.VarBinary; c.Max = max == 0xFFFF;
                return (c, c.Max ? Plp(r) : Short(r));
            }
            case 0x63: case 0x23: case 0x22:
            {
                r.I32();
                if (type != 0x22) r.Bytes(5);
                c.Kind = type == 0x22 ? ColKind.VarBinary : ColKind.NVarChar; c.Max = true;
                int n = r.I32();
                if (n == -1) return (c, null);
                var b = r.Bytes(n);
                return (c, type == 0x63 ? Encoding.Unicode.GetString(b) : type == 0x23 ? Encoding.Latin1.GetString(b) : b);
            }
            case 0x38: c.Kind = ColKind.Int; return (c, r.I32());
            case 0x7F: c.Kind = ColKind.BigInt; return (c, r.I64());
            case 0x34: c.Kind = ColKind.SmallInt; return (c, (int)(short)r.U16());
            case 0x30: c.Kind = ColKind.TinyInt; return (c, (int)r.U8());
            case 0x32: c.Kind = ColKind.Bit; return (c, r.U8() != 0);
            case 0x3E: c.Kind = ColKind.Float; return (c, BitConverter.ToDouble(r.Bytes(8)));
            case 0x1F: c.Kind = ColKind.NVarChar; return (c, null);
            default: throw new SqlError(8016, $"The incoming RPC request has an unsupported parameter type 0x{type:X2}.");
        }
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
