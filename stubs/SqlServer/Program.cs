// Stand-in for SQL Server: the POS database that the sync service reaches through System.Data.SqlClient.
// A small TDS 7.x server on 127.0.0.1 (PRELOGIN without encryption, LOGIN7 with any user/password, SQL batches,
// RPC sp_executesql, transaction-manager requests) that runs every statement on SQLite after rewriting the T-SQL
// the code uses (Tsql.cs). One SQLite file per Initial Catalog in the data folder, created from the schema file.
// Usage: SqlServer <port> <dataFolder> <schemaFile>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// Accepts each loopback connection on its own background thread and hands it to a Session, which
/// reads TDS messages, dispatches them by packet type and answers each message with one reply built
/// in a Tds writer, sending an ERROR token and DONE if handling throws. Reader decodes request
/// payloads, Results encodes result sets, and each statement runs on the session's SQLite
/// connection for its database.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        if (args.Length < 3) { Console.Error.WriteLine("usage: SqlServer <port> <dataFolder> <schemaFile>"); Environment.Exit(2); }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Directory.CreateDirectory(args[1]);
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine($"SqlServer stand-in listening on 127.0.0.1:{args[0]}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, Path.GetFullPath(args[1]), args[2]).Run()) { IsBackground = true }.Start();
        }
    }
}

class SqlError(int number, string message) : Exception(message) { public int Number = number; }

class Session(TcpClient client, string dataDir, string schemaFile)
{
    // SQL_Latin1_General_CP1_CI_AS: code page 1252, so VarChar parameters carry Norwegian letters
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly object CreateLock = new();
    static long tranIds;
    readonly NetworkStream net = client.GetStream();
    int packetSize = 4096;
    SqliteConnection db;
    long tranId;

    public void Run()
    {
        try
        {
            while (ReadMessage(out byte type, out byte status) is { } msg)
            {
                if ((status & 0x08) != 0) EndTransaction(false);           // RESETCONNECTION
                var w = new Tds();
                try
                {
                    switch (type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: Login(msg, w); break;
                        case 0x01: Batch(msg, w); break;
                        case 0x03: Rpc(msg, w); break;
                        case 0x0E: TransactionManager(msg, w); break;
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;            // attention -> DONE_ATTN
                        default: throw new SqlError(50000, $"TDS packet type {type} not supported");
                    }
                }
                catch (Exception e) when (e is not IOException)
                {
                    w = new Tds();
                    w.Error(Number(e), e.Message);
                    w.Done(type == 0x03 ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                }
                Send(w.ToArray());
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { try { EndTransaction(false); db?.Dispose(); } catch { } client.Close(); }
    }

    /// <summary>
    /// Every SQLite constraint failure (code 19) becomes 2627, including NOT NULL and foreign-key
    /// failures, for which SQL Server reports 515 and 547; any other exception that is not a
    /// SqlError becomes 50000.
    /// </summary>
    static int Number(Exception e) => e is SqlError s ? s.Number : e is SqliteException { SqliteErrorCode: 19 } ? 2627 : 50000;

    byte[] ReadMessage(out byte type, out byte status)
    {
        var body = new MemoryStream();
        var h = new byte[8];
        type = status = 0;
        bool first = true;
        while (true)
        {
            try { net.ReadExactly(h); } catch (EndOfStreamException) { return null; }
            if (first) { type = h[0]; status = h[1]; first = false; }
            var data = new byte[(h[2] << 8 | h[3]) - 8];
            net.ReadExactly(data);
            body.Write(data);
            if ((h[1] & 1) != 0) return body.ToArray();
        }
    }

    void Send(byte[] payload)
    {
        int max = packetSize - 8, off = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, payload.Length - off);
            var pk = new byte[n + 8];
            pk[0] = 0x04; pk[1] = (byte)(off + n >= payload.Length ? 1 : 0);
            pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8); pk[6] = id++;
            Array.Copy(payload, off, pk, 8, n);
            net.Write(pk);
            off += n;
        } while (off < payload.Length);
    }

    void PreLogin(Tds w)
    {
        // options VERSION, ENCRYPTION (NOT_SUP: no TLS at all), INSTOPT, THREADID, MARS; then their data
        byte[][] data = { new byte[] { 16, 0, 0x10, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int off = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++) { w.U8((byte)i); w.BE16(off); w.BE16(data[i].Length); off += data[i].Length; }
        w.U8(0xFF);
        foreach (var d in data) w.Bytes(d);
    }

    void Login(byte[] m, Tds w)
    {
        uint tdsVersion = BitConverter.ToUInt32(m, 4);
        packetSize = Math.Clamp(BitConverter.ToInt32(m, 8), 512, 32767);
        int ib = BitConverter.ToUInt16(m, 68), cch = BitConverter.ToUInt16(m, 70);
        string dbName = cch > 0 ? Encoding.Unicode.GetString(m, ib, cch * 2) : "master";
        OpenDatabase(dbName);
        w.EnvChange(1, dbName, "master");
        w.EnvChangeBytes(7, Collation, []);
        w.EnvChange(2, "us_english", "");
        var ack = new Tds();
        ack.U8(1); ack.BE32(tdsVersion); ack.BVarChar("Microsoft SQL Server"); ack.Bytes([16, 0, 0x10, 0]);
        w.U8(0xAD); w.U16(ack.Length); w.Bytes(ack.ToArray());
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
    }

    void OpenDatabase(string name)
    {
        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains("..")) throw new SqlError(4060, $"Cannot open database \"{name}\"");
        string path = Path.Combine(dataDir, name + ".db");
        lock (CreateLock)
            if (!File.Exists(path))
            {
                string tmp = path + ".new";
                File.Delete(tmp);
                using (var c = Connect(tmp)) Exec(c, Tsql.Ddl(File.ReadAllText(schemaFile)));
                SqliteConnection.ClearAllPools();
                File.Move(tmp, path);
            }
        db = Connect(path);
        Exec(db, "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=30000;");
    }

    static SqliteConnection Connect(string path)
    {
        var c = new SqliteConnection($"Data Source={path};Pooling=False;Default Timeout=30");
        c.Open();
        c.CreateCollation("CI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        return c;
    }

    static void Exec(SqliteConnection c, string sql) { using var cmd = c.CreateCommand(); cmd.CommandText = sql; cmd.ExecuteNonQuery(); }

    static void SkipHeaders(Reader r) { if (r.Left >= 4) r.Skip((int)r.U32() - 4); }   // ALL_HEADERS

    void Batch(byte[] m, Tds w)
    {
        var r = new Reader(m);
        SkipHeaders(r);
        Run(r.Str(r.Left / 2), new(), w, false);
    }

    void Rpc(byte[] m, Tds w)
    {
        var r = new Reader(m);
        SkipHeaders(r);
        int nameLen = r.U16();
        string proc = nameLen == 0xFFFF ? r.U16().ToString() : r.Str(nameLen);
        r.U16();                                                          // option flags
        var ps = new List<(string Name, object Value, bool Default)>();
        while (r.Left > 0 && r.Peek() != 0x80 && r.Peek() != 0xFF)
        {
            string name = r.Str(r.U8());
            bool isDefault = (r.U8() & 0x02) != 0;                      // C# null: DEFAULT flag, then a NULL value
            ps.Add((name, r.Value(), isDefault));
        }
        // Only sp_executesql, by name or by procedure id 10, is run; SQL Server would execute any
        // other stored procedure that exists.
        if (proc != "10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        var missing = ps.Skip(2).FirstOrDefault(p => p.Default);
        if (missing.Name != null)
            throw new SqlError(8178, $"The parameterized query '({ps[1].Value})' expects the parameter '{missing.Name}', which was not supplied.");
        Run((string)ps[0].Value, ps.Skip(2).ToDictionary(p => p.Name, p => p.Value), w, true);
    }

    void TransactionManager(byte[] m, Tds w)
    {
        var r = new Reader(m);
        SkipHeaders(r);
        int req = r.U16();
        if (req == 5)                                                     // TM_BEGIN_XACT
        {
            if (tranId == 0) { Exec(db, "BEGIN IMMEDIATE"); tranId = Interlocked.Increment(ref tranIds); }
            w.EnvChangeBytes(8, BitConverter.GetBytes(tranId), []);
        }
        else if (req == 7 || req == 8)                                    // TM_COMMIT_XACT / TM_ROLLBACK_XACT
        {
            long id = tranId;
            EndTransaction(req == 7);
            w.EnvChangeBytes((byte)(req == 7 ? 9 : 10), [], BitConverter.GetBytes(id));
        }
        else throw new SqlError(50000, $"transaction request {req} not supported");
        w.Done(0xFD, 0, 0, 0);
    }

    void EndTransaction(bool commit)
    {
        if (tranId == 0 || db == null) return;
        tranId = 0;
        Exec(db, commit ? "COMMIT" : "ROLLBACK");
    }

    // Runs a command text: one DONE (with row count for DML) per executed statement, none for skipped IF branches.
    void Run(string sql, Dictionary<string, object> ps, Tds w, bool rpc)
    {
        if (db == null) throw new SqlError(4060, "not logged in");
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        int lastDone = -1;
        // The first failing statement ends the whole command text here, whereas SQL Server goes on
        // with the rest of a batch after a statement-level error such as a duplicate key.
        try
        {
            foreach (var n in Tsql.Parse(sql)) Exec(n);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"error {Number(e)}: {e.Message}\n  in: {sql}");                 // for the stand-in's log
            w.Error(Number(e), e.Message);
            lastDone = -2;
        }
        ushort final = (ushort)(lastDone == -2 ? 0x02 : 0);
        if (rpc) { w.U8(0x79); w.I32(0); w.Done(0xFE, final, 0, 0); }
        else if (lastDone >= 0 && final == 0) w.ClearMore(lastDone);
        else w.Done(0xFD, final, 0, 0);

        void Exec(Node n)
        {
            switch (n)
            {
                case Block b: foreach (var x in b.Body) Exec(x); break;
                case IfNode f:
                    using (var c = Command("SELECT " + f.Cond))
                        if (Convert.ToInt64(c.ExecuteScalar() ?? 0L) != 0) Exec(f.Then);
                        else if (f.Else != null) Exec(f.Else);
                    break;
                case Stmt s:
                    using (var c = Command(s.Sql))
                    using (var rd = c.ExecuteReader())
                    {
                        string kw = s.Sql.TrimStart()[..Math.Min(6, s.Sql.TrimStart().Length)].ToUpperInvariant();
                        if (rd.FieldCount > 0)
                        {
                            var part = new Tds();                             // appended only when complete
                            int rows = Results.Write(rd, part, Collation);
                            w.Bytes(part.ToArray());
                            lastDone = w.Done(done, 0x11, 0xC1, rows);
                        }
                        else
                        {
                            while (rd.NextResult()) { }
                            ushort cmd = kw switch { "INSERT" => 0xC3, "UPDATE" => 0xC5, "DELETE" => 0xC4, _ => 0 };
                            lastDone = w.Done(done, (ushort)(cmd != 0 ? 0x11 : 0x01), cmd, cmd != 0 ? rd.RecordsAffected : 0);
                        }
                    }
                    break;
            }
        }

        SqliteCommand Command(string text)
        {
            var c = db.CreateCommand();
            c.CommandText = text;
            foreach (var (k, v) in ps)
                if (text.Contains(k, StringComparison.Ordinal)) c.Parameters.AddWithValue(k, v ?? DBNull.Value);
            return c;
        }
    }
}

/// <summary>Little TDS token writer.</summary>
class Tds
{
    readonly MemoryStream s = new();
    public int Length => (int)s.Length;
    public byte[] ToArray() => s.ToArray();
    public void U8(byte b) => s.WriteByte(b);
    public void Bytes(byte[] b) => s.Write(b);
    public void U16(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void U32(uint v) => Bytes(BitConverter.GetBytes(v));
    public void U64(ulong v) => Bytes(BitConverter.GetBytes(v));
    public void BE16(int v) { U8((byte)(v >> 8)); U8((byte)v); }
    public void BE32(uint v) { BE16((int)(v >> 16)); BE16((int)v); }
    public void Ucs2(string v) => Bytes(Encoding.Unicode.GetBytes(v));
    public void BVarChar(string v) { U8((byte)v.Length); Ucs2(v); }
    public void USVarChar(string v) { U16(v.Length); Ucs2(v); }

    /// <summary>Writes a DONE, DONEPROC or DONEINPROC token and returns its position.</summary>
    public int Done(byte token, ushort status, ushort cmd, long rows)
    {
        int at = Length;
        U8(token); U16(status); U16(cmd); U64((ulong)rows);
        return at;
    }

    public void ClearMore(int at)
    {
        s.Position = at + 1;
        int lo = s.ReadByte();
        s.Position = at + 1;
        U8((byte)(lo & ~0x01));
        s.Position = s.Length;
    }

    public void EnvChange(byte type, string nv, string old)
    {
        U8(0xE3); U16(3 + 2 * (nv.Length + old.Length)); U8(type); BVarChar(nv); BVarChar(old);
    }

    public void EnvChangeBytes(byte type, byte[] nv, byte[] old)
    {
        U8(0xE3); U16(3 + nv.Length + old.Length); U8(type); U8((byte)nv.Length); Bytes(nv); U8((byte)old.Length); Bytes(old);
    }

    public void Error(int number, string msg)
    {
        if (msg.Length > 2000) msg = msg[..2000];
        const string server = "SqlServerStandIn";
        U8(0xAA); U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * server.Length + 1 + 4);
        I32(number); U8(1); U8(16); USVarChar(msg); BVarChar(server); BVarChar(""); I32(1);
    }
}

/// <summary>Reads the client's request payloads, including RPC parameter values (TYPE_INFO + value).</summary>
class Reader(byte[] b)
{
    int p;
    public int Left => b.Length - p;
    public byte Peek() => b[p];
    public void Skip(int n) => p += n;
    public byte U8() => b[p++];
    public ushort U16() { p += 2; return BitConverter.ToUInt16(b, p - 2); }
    public uint U32() { p += 4; return BitConverter.ToUInt32(b, p - 4); }
    public ulong U64() { p += 8; return BitConverter.ToUInt64(b, p - 8); }
    public byte[] Take(int n) { p += n; return b[(p - n)..p]; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    static readonly DateTime Epoch = new(1900, 1, 1);

    public object Value()
    {
        byte t = U8();
        switch (t)
        {
            case 0x30: return (long)U8();                                    // INT1
            case 0x32: return (long)(U8() != 0 ? 1 : 0);                      // BIT
            case 0x34: return (long)(short)U16();                            // INT2
            case 0x38: return (long)(int)U32();                              // INT4
            case 0x7F: return (long)U64();                                   // INT8
            case 0x3E: return BitConverter.Int64BitsToDouble((long)U64());   // FLT8
            case 0x3C: return Money(8);
            case 0x3D: return Date(8);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:          // INTN BITN FLTN MONEYN DATETIMN
            {
                U8();
                int len = U8();
                if (len == 0) return null;
                return t switch
                {
                    0x26 => len switch { 1 => (long)U8(), 2 => (long)(short)U16(), 4 => (long)(int)U32(), _ => (long)U64() },
                    0x68 => (long)(U8() != 0 ? 1 : 0),
                    0x6D => len == 4 ? (double)BitConverter.Int32BitsToSingle((int)U32()) : BitConverter.Int64BitsToDouble((long)U64()),
                    0x6E => Money(len),
                    _ => Date(len),
                };
            }
            case 0x6A: case 0x6C:                                           // DECIMALN NUMERICN
            {
                U8(); U8(); byte scale = U8();
                int len = U8();
                if (len == 0) return null;
                // DECIMAL and NUMERIC parameters become double, so digits beyond double precision
                // are lost, unlike SQL Server, which keeps the exact value; MONEY parameters
                // likewise become double in Money.
                bool neg = U8() == 0;
                var mag = Take(len - 1);
                var v = (decimal)new System.Numerics.BigInteger(mag, isUnsigned: true) / (decimal)Math.Pow(10, scale);
                return (double)(neg ? -v : v);
            }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:                     // (N)VARCHAR (N)CHAR
            {
                int max = U16();
                Skip(5);
                var enc = t == 0xA7 || t == 0xAF ? Cp1252 : Encoding.Unicode;
                if (max == 0xFFFF)                                           // PLP (max)
                {
                    if (U64() == ulong.MaxValue) return null;
                    var ms = new MemoryStream();
                    for (uint n; (n = U32()) != 0;) ms.Write(Take((int)n));
                    return enc.GetString(ms.ToArray());
                }
                int l = U16();
                return l == 0xFFFF ? null : enc.GetString(Take(l));
            }
            default: throw new SqlError(50000, $"parameter type 0x{t:X2} not supported");
        }
    }

    static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);

    double Money(int len) => (len == 4 ? (int)U32() : (long)(int)U32() << 32 | U32()) / 10000.0;

    string Date(int len)
    {
        DateTime d = len == 4 ? Epoch.AddDays(U16()).AddMinutes(U16()) : Epoch.AddDays((int)U32()).AddMilliseconds(Math.Round(U32() / 0.3));
        return d.ToString("yyyy-MM-dd HH:mm:ss.fff");
    }
}
