// Stand-in for SQL Server for this project only (not a product): the TDS 7.4 protocol as
// System.Data.SqlClient 4.9.1 and Microsoft.Data.SqlClient 6 use it here (no TLS, no MARS):
// PRELOGIN, LOGIN7, SQL batches, RPCs, transaction manager requests and attention.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    sealed class RpcParam
    {
        public string Name;
        public bool Output;
        public object Value;
    }

    /// <summary>Builds a reply's token stream.</summary>
    sealed class TokenWriter
    {
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly MemoryStream ms = new MemoryStream();
        public byte[] ToArray() => ms.ToArray();
        public void Byte(byte b) => ms.WriteByte(b);
        public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
        public void UShort(ushort v) { Byte((byte)v); Byte((byte)(v >> 8)); }
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void ULong(ulong v) => Bytes(BitConverter.GetBytes(v));
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { UShort((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        public void Plp(byte[] b)
        {
            ULong((ulong)b.Length);
            if (b.Length > 0) { Int(b.Length); Bytes(b); }
            Int(0);
        }

        public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(count);
        }

        public void Error(string message, int number = 50000)
        {
            if (message.Length > 4000) message = message.Substring(0, 4000);
            var body = new TokenWriter();
            body.Int(number); body.Byte(1); body.Byte(16);
            body.USVarChar(message); body.BVarChar("sqlserver-standin"); body.BVarChar(""); body.Int(1);
            var b = body.ToArray();
            Byte(0xAA); UShort((ushort)b.Length); Bytes(b);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3); UShort((ushort)(1 + newValue.Length + oldValue.Length)); Byte(type); Bytes(newValue); Bytes(oldValue);
        }

        public static byte[] BVarCharBytes(string s) { var w = new TokenWriter(); w.BVarChar(s); return w.ToArray(); }
        public static byte[] BVarByte(byte[] b) { var r = new byte[b.Length + 1]; r[0] = (byte)b.Length; b.CopyTo(r, 1); return r; }

        public void ColMetadata(List<Column> cols)
        {
            Byte(0x81); UShort((ushort)cols.Count);
            foreach (var c in cols)
            {
                // Every column is flagged nullable whatever the table says, unlike SQL Server,
                // whose column metadata carries each column's real nullability.
                Int(0); UShort(0x0001 | 0x0008); // nullable, updatable unknown
                Types.WriteTypeInfo(this, c);
                BVarChar(c.Name);
            }
        }
    }

    /// <summary>One client connection.</summary>
    sealed class Session
    {
        readonly Stream s;
        readonly Server server;
        int packetSize = 4096;
        Executor exec;
        long tranId;

        public Session(Stream stream, Server server) { s = stream; this.server = server; }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var (type, status, data) = ReadMessage();
                    if (data == null) return;
                    if ((status & 0x08) != 0) exec?.Reset();
                    if (type == 0x12) { Send(PreloginReply()); continue; }
                    if (type == 0x10) { Login(data); continue; }
                    var w = new TokenWriter();
                    try { Handle(type, data, w); }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        w = new TokenWriter();
                        w.Error("stand-in: " + ex.Message);
                        w.Done(TokenWriter.DONE, 0x02, 0, 0);
                    }
                    Send(w.ToArray());
                }
            }
            catch (IOException) { }
            catch (Exception ex) { Console.Error.WriteLine("session ended: " + ex); }
            finally { exec?.Dispose(); s.Dispose(); }
        }

        void Handle(byte type, byte[] data, TokenWriter w)
        {
            switch (type)
            {
                case 0x01:
                    int h = BitConverter.ToInt32(data, 0);
                    exec.Batch(w, Encoding.Unicode.GetString(data, h, data.Length - h));
                    break;
                case 0x03: Rpc(data, w); break;
                case 0x0E: Tm(data, w); break;
                // Messages are handled one at a time, so an attention only gets its
                // acknowledgement after the running batch has ended; SQL Server cancels the
                // request that is running.
                case 0x06: w.Done(TokenWriter.DONE, 0x20, 0, 0); break;
                default: w.Error("stand-in: unsupported TDS message type " + type); w.Done(TokenWriter.DONE, 0x02, 0, 0); break;
            }
        }

        (byte, byte, byte[]) ReadMessage()
        {
            var ms = new MemoryStream();
            byte type = 0, first = 0;
            var h = new byte[8];
            bool start = true;
            while (true)
            {
                if (!ReadFull(h, 8)) return (0, 0, null);
                if (start) { type = h[0]; first = h[1]; start = false; }
                int len = (h[2] << 8) | h[3];
                var body = new byte[len - 8];
                if (!ReadFull(body, body.Length)) return (0, 0, null);
                ms.Write(body, 0, body.Length);
                if ((h[1] & 0x01) != 0) return (type, first, ms.ToArray());
            }
        }

        bool ReadFull(byte[] b, int n)
        {
            int o = 0;
            while (o < n)
            {
                int r = s.Read(b, o, n - o);
                if (r <= 0) return false;
                o += r;
            }
            return true;
        }

        void Send(byte[] payload)
        {
            int max = packetSize - 8, off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, payload.Length - off);
                bool last = off + n >= payload.Length;
                var p = new byte[n + 8];
                p[0] = 0x04; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = id++;
                Array.Copy(payload, off, p, 8, n);
                s.Write(p, 0, p.Length);
                off += n;
            } while (off < payload.Length);
            s.Flush();
        }

        static byte[] PreloginReply()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID (empty), MARS (off)
            byte[][] data = { new byte[] { 16, 0, 0x10, 0x00, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var ms = new MemoryStream();
            int off = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                ms.WriteByte((byte)i); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off);
                ms.WriteByte((byte)(data[i].Length >> 8)); ms.WriteByte((byte)data[i].Length);
                off += data[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var d in data) ms.Write(d, 0, d.Length);
            return ms.ToArray();
        }

        void Login(byte[] d)
        {
            var w = new TokenWriter();
            int size = BitConverter.ToInt32(d, 8);
            int dbOff = BitConverter.ToUInt16(d, 68), dbLen = BitConverter.ToUInt16(d, 70);
            // The login's user name and password are never read or checked, and an empty database
            // name opens master, where SQL Server authenticates the login and uses its default
            // database.
            string db = dbLen > 0 ? Encoding.Unicode.GetString(d, dbOff, dbLen * 2) : "master";
            try { exec = new Executor(server.Open(db)); }
            catch (Exception ex)
            {
                w.Error("stand-in: cannot open database '" + db + "': " + ex.Message, 4060);
                w.Done(TokenWriter.DONE, 0x02, 0, 0);
                Send(w.ToArray());
                return;
            }
            w.EnvChange(1, TokenWriter.BVarCharBytes(db), TokenWriter.BVarCharBytes("master"));
            w.EnvChange(7, TokenWriter.BVarByte(TokenWriter.Collation), new byte[] { 0 });
            var ack = new TokenWriter();
            ack.Byte(1); ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 16, 0, 0x10, 0x00 });
            var a = ack.ToArray();
            w.Byte(0xAD); w.UShort((ushort)a.Length); w.Bytes(a);
            if (size >= 512 && size <= 32767) { w.EnvChange(4, TokenWriter.BVarCharBytes(size.ToString()), TokenWriter.BVarCharBytes(packetSize.ToString())); }
            w.Byte(0xAE); w.Byte(0xFF);
            w.Done(TokenWriter.DONE, 0, 0, 0);
            Send(w.ToArray());
            if (size >= 512 && size <= 32767) packetSize = size;
        }

        void Tm(byte[] d, TokenWriter w)
        {
            // Only begin, commit and rollback requests are served, and begin ignores any isolation
            // level in the request; savepoints and distributed transactions get an error, which
            // SQL Server would carry out.
            int p = BitConverter.ToInt32(d, 0);
            int type = BitConverter.ToUInt16(d, p);
            byte[] desc = BitConverter.GetBytes(tranId);
            switch (type)
            {
                case 5:
                    exec.Begin();
                    tranId++;
                    w.EnvChange(8, TokenWriter.BVarByte(BitConverter.GetBytes(tranId)), new byte[] { 0 });
                    break;
                case 7:
                case 8:
                    {
                        if (type == 7) exec.Commit(); else exec.Rollback();
                        w.EnvChange((byte)(type == 7 ? 9 : 10), new byte[] { 0 }, TokenWriter.BVarByte(desc));
                        break;
                    }
                default:
                    w.Error("stand-in: transaction request " + type + " is not supported (no distributed transactions)");
                    w.Done(TokenWriter.DONE, 0x02, 0, 0);
                    return;
            }
            w.Done(TokenWriter.DONE, 0, 0, 0);
        }

        // ---------------------------------------------------------------- RPC
        void Rpc(byte[] d, TokenWriter w)
        {
            int p = BitConverter.ToInt32(d, 0);
            while (p < d.Length)
            {
                int nameLen = BitConverter.ToUInt16(d, p); p += 2;
                string name;
                // Among procedures sent by number, only sp_executesql is known; any other number
                // becomes "#" plus the number and reaches the executor under that name.
                if (nameLen == 0xFFFF) { int id = BitConverter.ToUInt16(d, p); p += 2; name = id == 10 ? "sp_executesql" : "#" + id; }
                else { name = Encoding.Unicode.GetString(d, p, nameLen * 2); p += nameLen * 2; }
                p += 2; // option flags
                var ps = new List<RpcParam>();
                while (p < d.Length && d[p] != 0xFF && d[p] != 0x80)
                {
                    int n = d[p++];
                    var rp = new RpcParam { Name = Encoding.Unicode.GetString(d, p, n * 2) };
                    p += n * 2;
                    rp.Output = (d[p++] & 0x01) != 0;
                    rp.Value = ReadValue(d, ref p);
                    ps.Add(rp);
                }
                if (p < d.Length) p++;
                if (!exec.Rpc(w, name, ps, p >= d.Length)) break;
            }
        }

        static object ReadValue(byte[] d, ref int p)
        {
            byte type = d[p++];
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    {
                        p++; // max length
                        int len = d[p++];
                        if (len == 0) return DBNull.Value;
                        object v = Fixed(type, d, p, len);
                        p += len;
                        return v;
                    }
                case 0x6A: case 0x6C:
                    {
                        p++; p++; int scale = d[p++];
                        int len = d[p++];
                        if (len == 0) return DBNull.Value;
                        bool pos = d[p] == 1;
                        var mag = new byte[len]; Array.Copy(d, p + 1, mag, 0, len - 1);
                        p += len;
                        // Decimal and numeric parameters become doubles, so digits beyond a
                        // double's precision are lost, while SQL Server keeps them exact.
                        var v = (double)new BigInteger(mag) / Math.Pow(10, scale);
                        return pos ? v : -v;
                    }
                case 0x2A:
                    {
                        int scale = d[p++];
                        int len = d[p++];
                        if (len == 0) return DBNull.Value;
                        int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                        long t = 0;
                        for (int k = 0; k < tl; k++) t |= (long)d[p + k] << (8 * k);
                        for (int k = scale; k < 7; k++) t *= 10;
                        int days = d[p + tl] | (d[p + tl + 1] << 8) | (d[p + tl + 2] << 16);
                        var dt = new DateTime(days * TimeSpan.TicksPerDay + t);
                        p += len;
                        return Types.Format(dt);
                    }
                case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                    {
                        int max = BitConverter.ToUInt16(d, p); p += 2;
                        p += 5; // collation
                        byte[] b;
                        if (max == 0xFFFF)
                        {
                            ulong total = BitConverter.ToUInt64(d, p); p += 8;
                            if (total == ulong.MaxValue) return DBNull.Value;
                            var ms = new MemoryStream();
                            while (true)
                            {
                                int c = BitConverter.ToInt32(d, p); p += 4;
                                if (c == 0) break;
                                ms.Write(d, p, c); p += c;
                            }
                            b = ms.ToArray();
                        }
                        else
                        {
                            int len = BitConverter.ToUInt16(d, p); p += 2;
                            if (len == 0xFFFF) return DBNull.Value;
                            b = new byte[len]; Array.Copy(d, p, b, 0, len); p += len;
                        }
                        // Non-Unicode text is always decoded as Latin1, whereas SQL Server decodes
                        // it with the code page of the parameter's collation.
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                    }
                case 0x63:
                    {
                        // NTEXT: SqlClient sends an sp_executesql statement over 4000 chars as NTEXT.
                        p += 4 + 5; // max length, collation
                        int len = BitConverter.ToInt32(d, p); p += 4;
                        if (len == -1) return DBNull.Value;
                        string v = Encoding.Unicode.GetString(d, p, len);
                        p += len;
                        return v;
                    }
                // Parameter types not listed above, varbinary among them, end the request with an
                // error here.
                default: throw new NotSupportedException("stand-in: parameter type 0x" + type.ToString("X2") + " is not supported");
            }
        }

        static object Fixed(byte type, byte[] d, int p, int len)
        {
            switch (type)
            {
                case 0x26: return len == 1 ? (long)d[p] : len == 2 ? BitConverter.ToInt16(d, p) : len == 4 ? BitConverter.ToInt32(d, p) : BitConverter.ToInt64(d, p);
                case 0x68: return (long)(d[p] != 0 ? 1 : 0);
                case 0x6D: return len == 4 ? (double)BitConverter.ToSingle(d, p) : BitConverter.ToDouble(d, p);
                default: // 0x6F
                    {
                        var b = new DateTime(1900, 1, 1);
                        var dt = len == 4 ? b.AddDays(BitConverter.ToUInt16(d, p)).AddMinutes(BitConverter.ToUInt16(d, p + 2))
                                          : b.AddDays(BitConverter.ToInt32(d, p)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, p + 4) * (TimeSpan.TicksPerSecond / 300.0)));
                        return Types.Format(dt);
                    }
            }
        }
    }
}
