// The stand-in for SQL Server (a plain stand-in: SQL Server and the ERP database cannot run here).
// The part of TDS 7.4 ([MS-TDS]) that SqlClient uses: PRELOGIN (no encryption), LOGIN7 (any SQL login),
// SQL batches, RPC (sp_executesql and stored procedures by name), attention and the reset-connection flag;
// answered with COLMETADATA, ROW, DONE/DONEINPROC/DONEPROC, RETURNSTATUS, ENVCHANGE, LOGINACK and ERROR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    class TdsConnection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly Session session = new Session();
        int packetSize = 4096;
        byte packetId;

        public TdsConnection(TcpClient client) { this.client = client; stream = client.GetStream(); }

        public void Serve()
        {
            try
            {
                while (true)
                {
                    var m = Read();
                    if (m == null) return;
                    var (type, status, data) = m.Value;
                    switch (type)
                    {
                        case 0x12: Send(Prelogin()); break;
                        case 0x10: lock (Program.Gate) Send(Login(data)); break;
                        case 0x01: case 0x03:
                            lock (Program.Gate)
                            {
                                if ((status & 0x18) != 0) session.Reset();
                                Send(type == 1 ? Batch(data) : Rpc(data));
                            }
                            break;
                        case 0x06: { var w = new TokenWriter(); w.Done(0xFD, 0x20, 0, 0); Send(w.ToArray()); break; }
                        case 0x0E: { var w = new TokenWriter(); w.Done(0xFD, 0, 0, 0); Send(w.ToArray()); break; }
                        default: Console.Error.WriteLine($"stand-in: packet type {type} is not supported; closing the connection"); return;
                    }
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("stand-in: " + e); }
            finally { client.Close(); }
        }

        (byte, byte, byte[])? Read()
        {
            var body = new MemoryStream();
            byte type = 0, status = 0;
            bool first = true;
            while (true)
            {
                var h = ReadExact(8);
                if (h == null) return null;
                var part = ReadExact((h[2] << 8 | h[3]) - 8);
                if (part == null) return null;
                if (first) { type = h[0]; status = h[1]; first = false; }
                body.Write(part, 0, part.Length);
                if ((h[1] & 1) != 0) return (type, status, body.ToArray());
            }
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            for (int got = 0; got < n;)
            {
                int r = stream.Read(b, got, n - got);
                if (r <= 0) return null;
                got += r;
            }
            return b;
        }

        /// <summary>Sends a response (type 4, tabular result) in packets of the negotiated size.</summary>
        void Send(byte[] payload)
        {
            int max = packetSize - 8, off = 0;
            do
            {
                int n = Math.Min(max, payload.Length - off);
                bool last = off + n >= payload.Length;
                var h = new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 51, packetId++, 0 };
                stream.Write(h, 0, 8);
                stream.Write(payload, off, n);
                off += n;
            } while (off < payload.Length);
            stream.Flush();
        }

        static byte[] Prelogin()
        {
            // VERSION, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, THREADID, MARS = off
            var data = new[] { new byte[] { 16, 0, 0x10, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var ms = new MemoryStream();
            int off = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                ms.Write(new byte[] { (byte)i, (byte)(off >> 8), (byte)off, (byte)(data[i].Length >> 8), (byte)data[i].Length }, 0, 5);
                off += data[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var d in data) ms.Write(d, 0, d.Length);
            return ms.ToArray();
        }

        byte[] Login(byte[] d)
        {
            var w = new TokenWriter();
            int size = BitConverter.ToInt32(d, 8);
            int ib = BitConverter.ToUInt16(d, 68), cch = BitConverter.ToUInt16(d, 70);
            string dbName = cch > 0 ? Encoding.Unicode.GetString(d, ib, cch * 2) : "master";
            Database db;
            try { db = Database.Get(dbName); }
            catch (SqlError e)
            {
                w.Error(4060, $"Cannot open database \"{dbName}\" requested by the login: {e.Message}");
                w.Done(0xFD, 0x02, 0, 0);
                return w.ToArray();
            }
            session.Db = session.LoginDb = db.Name;
            w.EnvChange(1, db.Name, "master");
            w.EnvCollation();
            w.LoginAck();
            int old = packetSize;
            if (size >= 512 && size <= 32767) packetSize = size;
            w.EnvChange(4, packetSize.ToString(), old.ToString());
            w.Done(0xFD, 0, 0, 0);
            return w.ToArray();
        }

        static int SkipHeaders(byte[] d) => d.Length >= 4 && BitConverter.ToInt32(d, 0) is int n && n >= 4 && n <= d.Length ? n : 0;

        byte[] Batch(byte[] d)
        {
            int p = SkipHeaders(d);
            string sql = Encoding.Unicode.GetString(d, p, d.Length - p);
            var w = new TokenWriter();
            var sink = new TdsSink(w, false);
            try { Executor.Run(session, sql, new Vars(), sink); sink.End(null, 0); }
            catch (SqlError e) { sink.End(e, 0); }
            return w.ToArray();
        }

        byte[] Rpc(byte[] d)
        {
            var w = new TokenWriter();
            var sink = new TdsSink(w, true);
            try
            {
                var r = new Reader(d, SkipHeaders(d));
                int nameLen = r.U16();
                string name;
                if (nameLen == 0xFFFF)
                {
                    int id = r.U16();
                    if (id != 10) throw new SqlError($"RPC procedure id {id} is not supported by the stand-in (only sp_executesql, 10).", 50000);
                    name = "sp_executesql";
                }
                else name = r.Ucs2(nameLen);
                r.U16();   // option flags
                var args = new List<Arg>();
                while (!r.End && r.Peek() != 0xFF && r.Peek() != 0xFE && r.Peek() != 0x80)
                {
                    string pn = r.Ucs2(r.U8());
                    r.U8();   // status flags
                    var (type, value) = r.Param();
                    args.Add(new Arg { Name = pn == "" ? null : pn, Type = type, Value = Values.ToSqlite(value) });
                }
                sink.End(null, Executor.Call(session, name, args, sink));
            }
            catch (SqlError e) { sink.End(e, 0); }
            return w.ToArray();
        }
    }

    /// <summary>Statement results as TDS tokens; each DONE carries "more" until the last.</summary>
    class TdsSink : ISink
    {
        readonly TokenWriter w; readonly bool proc;
        bool pending; ushort pStatus, pCmd; long pCount;

        public TdsSink(TokenWriter w, bool proc) { this.w = w; this.proc = proc; }

        void Flush(bool more)
        {
            if (!pending) return;
            w.Done(proc ? (byte)0xFF : (byte)0xFD, (ushort)(pStatus | (more ? 1 : 0)), pCmd, pCount);
            pending = false;
        }

        public void Result(Column[] cols, List<object[]> rows)
        {
            Flush(true);
            w.ColMetadata(cols);
            foreach (var r in rows) w.Row(cols, r);
        }

        public void Done(byte cmd, long count, bool hasCount) { Flush(true); pending = true; pStatus = (ushort)(hasCount ? 0x10 : 0); pCmd = cmd; pCount = count; }

        public void Env(string newDb, string oldDb) { Flush(true); w.EnvChange(1, newDb, oldDb); }

        public void End(SqlError e, int status)
        {
            if (e != null) { Flush(true); w.Error(e.Number, e.Message); }
            if (proc)
            {
                Flush(true);
                if (e == null) w.ReturnStatus(status);
                w.Done(0xFE, (ushort)(e != null ? 0x02 : 0), 0, 0);
            }
            else if (e != null) w.Done(0xFD, 0x02, 0, 0);
            else if (pending) Flush(false);
            else w.Done(0xFD, 0, 0, 0);
        }
    }

    class TokenWriter
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1_General_CI_AS
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter b;

        public TokenWriter() { b = new BinaryWriter(ms, Encoding.Unicode); }
        public byte[] ToArray() { b.Flush(); return ms.ToArray(); }

        void BVarchar(string s) { b.Write((byte)s.Length); b.Write(Encoding.Unicode.GetBytes(s)); }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            b.Write((byte)0xE3);
            b.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            b.Write(type); BVarchar(newValue); BVarchar(oldValue);
        }

        public void EnvCollation()
        {
            b.Write((byte)0xE3); b.Write((ushort)8); b.Write((byte)7);
            b.Write((byte)5); b.Write(Collation); b.Write((byte)0);
        }

        public void LoginAck()
        {
            const string prog = "Microsoft SQL Server";
            b.Write((byte)0xAD);
            b.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
            b.Write((byte)1);
            b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });   // TDS 7.4
            BVarchar(prog);
            b.Write(new byte[] { 16, 0, 0x10, 0x00 });         // server version 16.0.4096
        }

        public void Done(byte token, ushort status, ushort cmd, long count) { b.Write(token); b.Write(status); b.Write(cmd); b.Write(count); }

        public void ReturnStatus(int value) { b.Write((byte)0x79); b.Write(value); }

        public void Error(int number, string msg)
        {
            const string server = "stand-in";
            b.Write((byte)0xAA);
            b.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            b.Write(number); b.Write((byte)1); b.Write((byte)16);
            b.Write((ushort)msg.Length); b.Write(Encoding.Unicode.GetBytes(msg));
            BVarchar(server); BVarchar("");
            b.Write(1);
        }

        static bool Plp(Column c) => c.Type.Name == "nvarchar" ? !(c.Type.Len > 0 && c.Type.Len <= 4000) : !(c.Type.Len > 0 && c.Type.Len <= 8000);

        public void ColMetadata(Column[] cols)
        {
            b.Write((byte)0x81);
            b.Write((ushort)cols.Length);
            foreach (var c in cols)
            {
                b.Write(0u);            // user type
                b.Write((ushort)1);     // nullable
                var t = c.Type;
                switch (t.Name)
                {
                    case "int": b.Write((byte)0x26); b.Write((byte)4); break;
                    case "bigint": b.Write((byte)0x26); b.Write((byte)8); break;
                    case "smallint": b.Write((byte)0x26); b.Write((byte)2); break;
                    case "tinyint": b.Write((byte)0x26); b.Write((byte)1); break;
                    case "bit": b.Write((byte)0x68); b.Write((byte)1); break;
                    case "decimal": b.Write((byte)0x6A); b.Write((byte)17); b.Write((byte)t.Prec); b.Write((byte)t.Scale); break;
                    case "float": b.Write((byte)0x6D); b.Write((byte)8); break;
                    case "real": b.Write((byte)0x6D); b.Write((byte)4); break;
                    case "datetime": case "date": b.Write((byte)0x6F); b.Write((byte)8); break;
                    case "uniqueidentifier": b.Write((byte)0x24); b.Write((byte)16); break;
                    case "varbinary": b.Write((byte)0xA5); b.Write((ushort)(Plp(c) ? 0xFFFF : t.Len)); break;
                    default: b.Write((byte)0xE7); b.Write((ushort)(Plp(c) ? 0xFFFF : t.Len * 2)); b.Write(Collation); break;
                }
                BVarchar(c.Name);
            }
        }

        public void Row(Column[] cols, object[] values)
        {
            b.Write((byte)0xD1);
            for (int i = 0; i < cols.Length; i++)
            {
                var c = cols[i]; var v = values[i];
                switch (c.Type.Name)
                {
                    case "int": if (v == null) b.Write((byte)0); else { b.Write((byte)4); b.Write((int)v); } break;
                    case "bigint": if (v == null) b.Write((byte)0); else { b.Write((byte)8); b.Write((long)v); } break;
                    case "smallint": if (v == null) b.Write((byte)0); else { b.Write((byte)2); b.Write((short)v); } break;
                    case "tinyint": if (v == null) b.Write((byte)0); else { b.Write((byte)1); b.Write((byte)v); } break;
                    case "bit": if (v == null) b.Write((byte)0); else { b.Write((byte)1); b.Write((bool)v ? (byte)1 : (byte)0); } break;
                    case "decimal":
                        if (v == null) { b.Write((byte)0); break; }
                        var m = (decimal)v;
                        b.Write((byte)17); b.Write(m >= 0 ? (byte)1 : (byte)0); b.Write(Values.Magnitude(m, c.Type.Scale));
                        break;
                    case "float": if (v == null) b.Write((byte)0); else { b.Write((byte)8); b.Write((double)v); } break;
                    case "real": if (v == null) b.Write((byte)0); else { b.Write((byte)4); b.Write((float)v); } break;
                    case "datetime": case "date":
                        if (v == null) { b.Write((byte)0); break; }
                        var d = (DateTime)v;
                        int days = (d.Date - Base1900).Days;
                        long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                        if (ticks >= 25920000) { days++; ticks = 0; }
                        b.Write((byte)8); b.Write(days); b.Write((uint)ticks);
                        break;
                    case "uniqueidentifier": if (v == null) b.Write((byte)0); else { b.Write((byte)16); b.Write(((Guid)v).ToByteArray()); } break;
                    default:
                        byte[] data = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                        if (!Plp(c)) { if (data == null) b.Write((ushort)0xFFFF); else { b.Write((ushort)data.Length); b.Write(data); } }
                        else if (data == null) b.Write(ulong.MaxValue);
                        else { b.Write((ulong)data.Length); if (data.Length > 0) { b.Write((uint)data.Length); b.Write(data); } b.Write(0u); }
                        break;
                }
            }
        }
    }

    /// <summary>Reads an RPC request: little-endian numbers, UCS-2 text and typed parameter values.</summary>
    class Reader
    {
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        readonly byte[] d; int p;
        public Reader(byte[] data, int pos) { d = data; p = pos; }
        public bool End => p >= d.Length;
        public byte Peek() => d[p];
        public byte U8() => d[p++];
        public int U16() { int v = BitConverter.ToUInt16(d, p); p += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(d, p); p += 4; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(d, p, r, 0, n); p += n; return r; }
        public string Ucs2(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

        long Int(int n) => n switch { 1 => U8(), 2 => BitConverter.ToInt16(Bytes(2), 0), 4 => I32(), _ => BitConverter.ToInt64(Bytes(8), 0) };

        static SqlType IntType(int n) => new SqlType(n == 1 ? "tinyint" : n == 2 ? "smallint" : n == 4 ? "int" : "bigint");

        object Number(SqlType t, long v) => t.Name switch { "tinyint" => (byte)v, "smallint" => (short)v, "int" => (int)v, _ => (object)v };

        DateTime Date3() { var x = Bytes(3); return DateTime.MinValue.AddDays(x[0] | x[1] << 8 | x[2] << 16); }

        TimeSpan Time(int scale, int len)
        {
            var x = Bytes(len); long v = 0;
            for (int i = len - 1; i >= 0; i--) v = v << 8 | x[i];
            for (int i = scale; i < 7; i++) v *= 10;
            return TimeSpan.FromTicks(v);
        }

        DateTime DateTime8() { int days = I32(); uint t = (uint)I32(); return Base1900.AddDays(days).AddMilliseconds(Math.Round(t * 10 / 3.0)); }

        decimal Money(int n) => n == 4 ? I32() / 10000m : ((long)I32() << 32 | (uint)I32()) / 10000m;

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(Bytes(8), 0);
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = I32()) != 0;) ms.Write(Bytes(n), 0, n);
            return ms.ToArray();
        }

        public (SqlType, object) Param()
        {
            byte tt = U8();
            int len;
            switch (tt)
            {
                case 0x1F: return (SqlType.Int, null);
                case 0x30: return (new SqlType("tinyint"), U8());
                case 0x34: return (new SqlType("smallint"), (short)Int(2));
                case 0x38: return (SqlType.Int, I32());
                case 0x7F: return (SqlType.BigInt, Int(8));
                case 0x32: return (SqlType.Bit, U8() != 0);
                case 0x3B: return (new SqlType("real"), BitConverter.ToSingle(Bytes(4), 0));
                case 0x3E: return (SqlType.Float, BitConverter.ToDouble(Bytes(8), 0));
                case 0x3D: return (SqlType.DateTime, DateTime8());
                case 0x3C: return (new SqlType("decimal", 0, 19, 4), Money(8));
                case 0x26: { var t = IntType(U8()); len = U8(); return (t, len == 0 ? null : Number(t, Int(len))); }
                case 0x68: U8(); len = U8(); return (SqlType.Bit, len == 0 ? null : (object)(U8() != 0));
                case 0x6D: { int ml = U8(); len = U8(); var t = ml == 4 ? new SqlType("real") : SqlType.Float; return (t, len == 0 ? null : len == 4 ? BitConverter.ToSingle(Bytes(4), 0) : (object)BitConverter.ToDouble(Bytes(8), 0)); }
                case 0x6E: U8(); len = U8(); return (new SqlType("decimal", 0, 19, 4), len == 0 ? null : (object)Money(len));
                case 0x6F: U8(); len = U8(); return (SqlType.DateTime, len == 0 ? null : len == 8 ? DateTime8() : (object)Base1900.AddDays(U16()).AddMinutes(U16()));
                case 0x24: U8(); len = U8(); return (SqlType.Guid, len == 0 ? null : (object)new Guid(Bytes(16)));
                case 0x6A: case 0x6C:
                    {
                        U8(); int prec = U8(), scale = U8(); len = U8();
                        var t = new SqlType("decimal", 0, prec, scale);
                        if (len == 0) return (t, null);
                        bool positive = U8() == 1;
                        var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                        var v = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                        return (t, positive ? v : -v);
                    }
                case 0x28: len = U8(); return (new SqlType("date"), len == 0 ? null : (object)Date3());
                case 0x29: { int sc = U8(); len = U8(); return (new SqlType("nvarchar", 16), len == 0 ? null : (object)Time(sc, len)); }
                case 0x2A: { int sc = U8(); len = U8(); if (len == 0) return (SqlType.DateTime, null); var tm = Time(sc, len - 3); return (SqlType.DateTime, Date3() + tm); }
                case 0x2B:
                    {
                        int sc = U8(); len = U8(); if (len == 0) return (SqlType.DateTime, null);
                        var tm = Time(sc, len - 5); var dt = Date3() + tm; int off = (short)U16();
                        return (SqlType.DateTime, dt.AddMinutes(off));
                    }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    {
                        bool text = tt != 0xA5 && tt != 0xAD, unicode = tt == 0xE7 || tt == 0xEF;
                        int ml = U16();
                        if (text) Bytes(5);
                        byte[] data;
                        if (ml == 0xFFFF) data = Plp();
                        else { len = U16(); data = len == 0xFFFF ? null : Bytes(len); }
                        var t = text ? new SqlType("nvarchar", ml == 0xFFFF ? -1 : unicode ? ml / 2 : ml) : new SqlType("varbinary", ml == 0xFFFF ? -1 : ml);
                        if (data == null || !text) return (t, data);
                        return (t, unicode ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data));
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        I32();
                        if (tt != 0x22) Bytes(5);
                        len = I32();
                        var data = len == -1 ? null : Bytes(len);
                        if (tt == 0x22) return (SqlType.VarBinaryMax, data);
                        return (SqlType.NVarCharMax, data == null ? null : tt == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data));
                    }
            }
            throw new SqlError($"Parameter type 0x{tt:X2} is not supported by the stand-in.", 50000);
        }
    }
}
