// Stand-in for SQL Server (part of stubs/SqlServer): the TDS 7.4 wire format - packets, and the
// tokens a server sends (LOGINACK, ENVCHANGE, COLMETADATA, ROW, RETURNVALUE, DONE, ERROR).
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

enum ColKind { Int, BigInt, SmallInt, TinyInt, Bit, Float, Real, Decimal, DateTime, Guid, NVarChar, VarBinary }

sealed class Column
{
    public string Name = "";
    public ColKind Kind;
    public byte Scale;
    public bool ScaleFixed, Max;
}

sealed class TdsStream
{
    readonly NetworkStream s;
    public int PacketSize = 4096;
    byte packetId;
    // MARS: the client wraps its packets in SMP headers, one session id per open command
    readonly Dictionary<int, MemoryStream> pending = new();
    readonly Dictionary<int, uint> seqOut = new(), seqIn = new();
    public TdsStream(NetworkStream s) { this.s = s; }
    // the client asked (packet status 0x08/0x10) to reset the session before this message, as a pooled
    // connection is handed out again
    public bool Reset;

    // Reads one message (all packets up to EOM); returns its type, or -1 at end of stream.
    // sid is the SMP session it came on, or -1 without MARS.
    public int ReadMessage(out byte[] data, out int sid)
    {
        var h = new byte[8];
        sid = -1;
        var ms = new MemoryStream();
        while (true)
        {
            if (!ReadExact(h, 1)) { data = null; return -1; }
            if (h[0] == 0x53)
            {
                var sh = new byte[16];
                sh[0] = h[0];
                if (!ReadExact(sh, 15, 1)) { data = null; return -1; }
                int flags = sh[1], id = BitConverter.ToUInt16(sh, 2);
                int len = BitConverter.ToInt32(sh, 4);
                uint seq = BitConverter.ToUInt32(sh, 8);
                var payload = new byte[len - 16];
                if (!ReadExact(payload, payload.Length)) { data = null; return -1; }
                if ((flags & 0x01) != 0) { pending[id] = new MemoryStream(); seqOut[id] = 0; seqIn[id] = 0; continue; }
                if ((flags & 0x08) == 0) continue;
                seqIn[id] = seq;
                var buf = pending.TryGetValue(id, out var pb) ? pb : pending[id] = new MemoryStream();
                var msg = buf;
                // payload: one TDS packet
                int type = payload[0];
                if (msg.Length == 0) Reset = (payload[1] & 0x18) != 0;
                msg.Write(payload, 8, payload.Length - 8);
                if ((payload[1] & 1) == 0) { Smp(id, 0x02, Array.Empty<byte>()); continue; }
                data = msg.ToArray();
                pending[id] = new MemoryStream();
                sid = id;
                return type;
            }
            if (!ReadExact(h, 7, 1)) { data = null; return -1; }
            int t = h[0];
            if (ms.Length == 0) Reset = (h[1] & 0x18) != 0;
            int plen = (h[2] << 8) | h[3];
            var body = new byte[plen - 8];
            if (!ReadExact(body, body.Length)) { data = null; return -1; }
            ms.Write(body);
            if ((h[1] & 1) != 0) { data = ms.ToArray(); return t; }
        }
    }

    bool ReadExact(byte[] b, int n, int o = 0)
    {
        n += o;
        while (o < n)
        {
            int r = s.Read(b, o, n - o);
            if (r <= 0) return false;
            o += r;
        }
        return true;
    }

    void Smp(int sid, int flags, byte[] packet)
    {
        var h = new byte[16 + packet.Length];
        h[0] = 0x53; h[1] = (byte)flags;
        BitConverter.GetBytes((ushort)sid).CopyTo(h, 2);
        BitConverter.GetBytes(h.Length).CopyTo(h, 4);
        if ((flags & 0x08) != 0) seqOut[sid] = seqOut.GetValueOrDefault(sid) + 1;
        BitConverter.GetBytes(seqOut.GetValueOrDefault(sid)).CopyTo(h, 8);
        BitConverter.GetBytes(seqIn.GetValueOrDefault(sid) + 64).CopyTo(h, 12);
        packet.CopyTo(h, 16);
        s.Write(h, 0, h.Length);
    }

    public void Send(byte type, byte[] data, int sid = -1)
    {
        int max = PacketSize - 8, o = 0;
        do
        {
            int n = Math.Min(max, data.Length - o);
            var p = new byte[n + 8];
            p[0] = type;
            p[1] = (byte)(o + n >= data.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[6] = ++packetId;
            Buffer.BlockCopy(data, o, p, 8, n);
            if (sid >= 0) Smp(sid, 0x08, p); else s.Write(p, 0, p.Length);
            o += n;
        } while (o < data.Length);
        s.Flush();
    }
}

// Reads the little-endian fields of a request.
sealed class TdsReader
{
    public readonly byte[] B;
    public int Pos;
    public TdsReader(byte[] b, int pos = 0) { B = b; Pos = pos; }
    public bool End => Pos >= B.Length;
    public byte U8() => B[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(B, Pos); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(B, Pos); Pos += 4; return v; }
    public long I64() { var v = BitConverter.ToInt64(B, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = new byte[n]; Buffer.BlockCopy(B, Pos, v, 0, n); Pos += n; return v; }
    public string UStr(int chars) { var v = Encoding.Unicode.GetString(B, Pos, chars * 2); Pos += chars * 2; return v; }
    public string BVarChar() => UStr(U8());
    public string USVarChar() => UStr(U16());
    public void SkipAllHeaders() { int len = BitConverter.ToInt32(B, Pos); Pos += len; }
}

// Builds a response: a stream of tokens.
sealed class TdsWriter
{
    public readonly MemoryStream M = new();
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public void U8(int v) => M.WriteByte((byte)v);
    public void U16(int v) { M.WriteByte((byte)v); M.WriteByte((byte)(v >> 8)); }
    public void I32(int v) => M.Write(BitConverter.GetBytes(v));
    public void I64(long v) => M.Write(BitConverter.GetBytes(v));
    public void Raw(byte[] b) => M.Write(b);
    public void BVarChar(string s) { U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void USVarChar(string s) { U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public byte[] ToArray() => M.ToArray();
    public long Length => M.Length;

    // A token with a 2-byte length, written by body.
    void Sized(int token, Action<TdsWriter> body)
    {
        var t = new TdsWriter();
        body(t);
        U8(token); U16((int)t.Length); Raw(t.ToArray());
    }

    public void LoginAck(uint tdsVersion) => Sized(0xAD, t =>
    {
        t.U8(1);
        t.U8((int)(tdsVersion >> 24)); t.U8((int)(tdsVersion >> 16)); t.U8((int)(tdsVersion >> 8)); t.U8((int)tdsVersion);
        t.BVarChar("Microsoft SQL Server");
        t.U8(12); t.U8(0); t.U8(0x07); t.U8(0xD0);
    });

    public void EnvString(int type, string nv, string ov) => Sized(0xE3, t => { t.U8(type); t.BVarChar(nv); t.BVarChar(ov); });

    public void EnvBytes(int type, byte[] nv, byte[] ov) => Sized(0xE3, t =>
    {
        t.U8(type); t.U8(nv.Length); t.Raw(nv); t.U8(ov.Length); t.Raw(ov);
    });

    public void Info(int number, string msg, int cls = 0) => Message(0xAB, number, msg, cls, "");

    public void Error(int number, string msg, int cls = 16, string proc = "") => Message(0xAA, number, msg, cls, proc);

    void Message(int token, int number, string msg, int cls, string proc) => Sized(token, t =>
    {
        t.I32(number); t.U8(1); t.U8(cls); t.USVarChar(msg); t.BVarChar("127.0.0.1"); t.BVarChar(proc); t.I32(1);
    });

    public const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;

    public void Done(int token, int status, int curCmd, long rows)
    {
        U8(token); U16(status); U16(curCmd); I64(rows);
    }

    public void ReturnStatus(int v) { U8(0x79); I32(v); }

    public void ColMetadata(IList<Column> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            I32(0); U16(0x09);
            TypeInfo(c);
            BVarChar(c.Name);
        }
    }

    public void TypeInfo(Column c)
    {
        switch (c.Kind)
        {
            case ColKind.Int: U8(0x26); U8(4); break;
            case ColKind.BigInt: U8(0x26); U8(8); break;
            case ColKind.SmallInt: U8(0x26); U8(2); break;
            case ColKind.TinyInt: U8(0x26); U8(1); break;
            case ColKind.Bit: U8(0x68); U8(1); break;
            case ColKind.Float: U8(0x6D); U8(8); break;
            case ColKind.Real: U8(0x6D); U8(4); break;
            case ColKind.Decimal: U8(0x6A); U8(17); U8(38); U8(c.Scale); break;
            case ColKind.DateTime: U8(0x6F); U8(8); break;
            case ColKind.Guid: U8(0x24); U8(16); break;
            case ColKind.NVarChar: U8(0xE7); U16(c.Max ? 0xFFFF : 8000); Raw(Collation); break;
            case ColKind.VarBinary: U8(0xA5); U16(c.Max ? 0xFFFF : 8000); break;
        }
    }

    public void Row(IList<Column> cols, object[] vals)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i], vals[i]);
    }

    public void ReturnValue(int ordinal, string name, Column c, object v)
    {
        U8(0xAC); U16(ordinal); BVarChar(name); U8(1); I32(0); U16(0x09);
        TypeInfo(c); Value(c, v);
    }

    static readonly DateTime Epoch = new(1900, 1, 1);

    public void Value(Column c, object v)
    {
        bool nul = v == null || v is DBNull;
        switch (c.Kind)
        {
            case ColKind.Int: case ColKind.BigInt: case ColKind.SmallInt: case ColKind.TinyInt:
                if (nul) { U8(0); break; }
                long l = Convert.ToInt64(v);
                switch (c.Kind)
                {
                    case ColKind.Int: U8(4); I32((int)l); break;
                    case ColKind.BigInt: U8(8); I64(l); break;
                    case ColKind.SmallInt: U8(2); U16((int)l); break;
                    default: U8(1); U8((int)l); break;
                }
                break;
            case ColKind.Bit:
                if (nul) { U8(0); break; }
                U8(1); U8(Convert.ToBoolean(v) ? 1 : 0); break;
            case ColKind.Float:
                if (nul) { U8(0); break; }
                U8(8); Raw(BitConverter.GetBytes(Convert.ToDouble(v))); break;
            case ColKind.Real:
                if (nul) { U8(0); break; }
                U8(4); Raw(BitConverter.GetBytes(Convert.ToSingle(v))); break;
            case ColKind.Decimal:
            {
                if (nul) { U8(0); break; }
                decimal d = Math.Round(Convert.ToDecimal(v), c.Scale);
                var bits = decimal.GetBits(d);
                int sc = (bits[3] >> 16) & 0xFF;
                var big = new System.Numerics.BigInteger(new decimal(bits[0], bits[1], bits[2], false, 0));
                for (int i = sc; i < c.Scale; i++) big *= 10;
                var mag = big.ToByteArray();
                U8(17); U8(d < 0 ? 0 : 1);
                var b16 = new byte[16];
                Buffer.BlockCopy(mag, 0, b16, 0, Math.Min(16, mag.Length));
                Raw(b16);
                break;
            }
            case ColKind.DateTime:
            {
                if (nul) { U8(0); break; }
                var dt = v is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(v);
                int days = (int)(dt.Date - Epoch).TotalDays;
                long ticks = (long)Math.Round((dt - dt.Date).Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0));
                if (ticks >= 25920000) { days++; ticks = 0; }
                U8(8); I32(days); I32((int)ticks);
                break;
            }
            case ColKind.Guid:
                if (nul) { U8(0); break; }
                U8(16); Raw(((Guid)v).ToByteArray()); break;
            case ColKind.NVarChar:
            {
                byte[] b = nul ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                Bytes(c.Max, b);
                break;
            }
            case ColKind.VarBinary:
                Bytes(c.Max, nul ? null : (byte[])v);
                break;
        }
    }

    void Bytes(bool plp, byte[] b)
    {
        if (!plp) { if (b == null) U16(0xFFFF); else { U16(b.Length); Raw(b); } return; }
        if (b == null) { I64(-1); return; }
        I64(b.Length);
        if (b.Length > 0) { I32(b.Length); Raw(b); }
        I32(0);
    }
}
