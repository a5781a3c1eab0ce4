// Stand-in for Microsoft SQL Server, which does not run off Windows: a listener of its network
// protocol (TDS 7.4) on the loopback address, built as sqlserver-standin.exe and run with mono.
// It speaks what the framework's System.Data.SqlClient sends: pre-login (no encryption), a SQL
// login (any user and password; the login's database becomes the current one, master when it
// names none), SQL batches, RPC requests (a parameterised statement arrives as sp_executesql),
// transaction manager requests (begin, commit, rollback) and attention (cancel).
//
// It keeps no tables or rows: every statement is answered as done with no rows, so a scalar
// query reads null and a reader reads nothing. Of the server's own state it keeps only what the
// program's database checks read: the names of the databases it was told to create (the
// program's CREATE DATABASE), in a file beside the log, which the count of sys.databases by name
// answers from (master is always there); and the logins that are sysadmin, which the program's
// IS_SRVROLEMEMBER query answers for (other logins have no server role). Each statement is
// appended, with its parameter values, to a log file, so that a run shows what the program sent.
// Windows logins (Integrated Security) are refused: they can't be made under Mono.
//
// Settings (environment variables):
//   SETUPMANAGER_SQL_PORT       the port, 1433 by default (SQL Server's, which (local) and
//                               localhost reach)
//   SETUPMANAGER_SQL_LOG        the log file, by default sqlserver-standin.log in the temp
//                               folder; the databases are listed beside it, in a file of the same
//                               name ending in .databases
//   SETUPMANAGER_SQL_SYSADMINS  the SQL logins that are sysadmin, separated by commas; sa by
//                               default
#if SQLSERVER_STANDIN
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    internal sealed class SqlServer
    {
        // TDS packet types.
        private const byte SqlBatch = 1;
        private const byte TabularResult = 4;
        private const byte RpcRequest = 3;
        private const byte Attention = 6;
        private const byte TransactionManager = 14;
        private const byte Login7 = 16;
        private const byte PreLogin = 18;

        // The packet size this server answers the login with; responses are cut to it.
        private const int PacketSize = 4096;
        // SQL_Latin1_General_CP1_CI_AS, the server's default collation.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        // The statements of the program's database checks (DatabaseFunctions) and of its
        // database create (DatabaseUpgrade), as sp_executesql brings them.
        private const string RoleQuery = "SELECT CASE WHEN IS_SRVROLEMEMBER(@role) = 1 OR IS_SRVROLEMEMBER('sysadmin') = 1 THEN 1 ELSE 0 END";
        private const string DatabaseQuery = "SELECT COUNT(*) FROM sys.databases WHERE [name] = @name";
        private const string CreateDatabase = "DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@name); EXEC (@sql);";

        private static readonly object LogLock = new object();
        private static string _logFile;
        private static string _databasesFile;
        private static string[] _sysadmins;
        private static long _lastTransaction;

        private readonly NetworkStream _stream;
        private string _database = "master";
        private string _login;
        private long _transaction;

        internal static int Main(string[] args)
        {
            int port = 1433;
            string setting = Environment.GetEnvironmentVariable("SETUPMANAGER_SQL_PORT");
            if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
            {
                Console.Error.WriteLine("sqlserver-standin: SETUPMANAGER_SQL_PORT is not a port number: " + setting);
                return 1;
            }
            _logFile = Environment.GetEnvironmentVariable("SETUPMANAGER_SQL_LOG");
            if (string.IsNullOrEmpty(_logFile))
            {
                _logFile = Path.Combine(Path.GetTempPath(), "sqlserver-standin.log");
            }
            _databasesFile = Path.ChangeExtension(_logFile, ".databases");
            setting = Environment.GetEnvironmentVariable("SETUPMANAGER_SQL_SYSADMINS");
            _sysadmins = (setting ?? "sa").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException ex)
            {
                Console.Error.WriteLine("sqlserver-standin: cannot listen on 127.0.0.1:" + port + ": " + ex.Message);
                return 1;
            }
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", log: " + _logFile);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                // The program opens several connections at once (the connection pool, the
                // licence lookup beside a job): each is served on its own thread.
                Thread thread = new Thread(() => new SqlServer(client.GetStream()).Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private SqlServer(NetworkStream stream)
        {
            _stream = stream;
        }

        private void Serve(TcpClient client)
        {
            try
            {
                byte type;
                byte[] message;
                while (ReadMessage(out type, out message))
                {
                    switch (type)
                    {
                        case PreLogin:
                            Send(PreLoginResponse());
                            break;
                        case Login7:
                            Send(LoginResponse(message));
                            break;
                        case SqlBatch:
                            Log(Encoding.Unicode.GetString(message, SkipHeaders(message), message.Length - SkipHeaders(message)));
                            Send(Done(0xFD, 0));
                            break;
                        case RpcRequest:
                            Send(RpcResponse(message));
                            break;
                        case TransactionManager:
                            Send(TransactionResponse(message));
                            break;
                        case Attention:
                            // DONE_ATTN acknowledges the cancel.
                            Send(Done(0xFD, 0x20));
                            break;
                        default:
                            Console.Error.WriteLine("sqlserver-standin: packet type " + type + " is not served");
                            return;
                    }
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("sqlserver-standin: " + ex);
            }
            finally
            {
                client.Close();
            }
        }

        #region Packets
        /// <summary>
        /// One message: the payloads of its packets up to the one marked end of message.
        /// False when the client closed the connection.
        /// </summary>
        private bool ReadMessage(out byte type, out byte[] message)
        {
            MemoryStream payload = new MemoryStream();
            type = 0;
            message = null;
            byte[] header = new byte[8];
            do
            {
                if (!ReadExactly(header))
                {
                    return false;
                }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(body))
                {
                    return false;
                }
                payload.Write(body, 0, body.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = payload.ToArray();
            return true;
        }

        private bool ReadExactly(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = _stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a tabular result, cut into packets; the last one is marked end of message.
        /// </summary>
        private void Send(byte[] data)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                byte[] packet = new byte[length + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(offset + length == data.Length ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                _stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < data.Length);
        }

        /// <summary>
        /// Where the request itself starts: batches, RPC and transaction requests begin with
        /// ALL_HEADERS (their total length first), which carry nothing this server needs.
        /// </summary>
        private static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }
        #endregion

        #region Login
        /// <summary>
        /// Version 16.0, no encryption (ENCRYPT_NOT_SUP: the login and everything after it go in
        /// the clear), no instance to check, no MARS. Option offsets and lengths are big-endian.
        /// </summary>
        private static byte[] PreLoginResponse()
        {
            byte[] tokens = { 0, 1, 2, 4 };
            byte[][] values = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            MemoryStream response = new MemoryStream();
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                response.Write(new byte[] { tokens[i], (byte)(offset >> 8), (byte)offset, 0, (byte)values[i].Length }, 0, 5);
                offset += values[i].Length;
            }
            response.WriteByte(0xFF);
            foreach (byte[] value in values)
            {
                response.Write(value, 0, value.Length);
            }
            return response.ToArray();
        }

        private byte[] LoginResponse(byte[] login)
        {
            MemoryStream response = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(response);
            string user = LoginField(login, 40);
            // OptionFlags2's fIntSecurity: a Windows login, which there is no one to check here.
            if ((login[25] & 0x80) != 0)
            {
                Log("-- login refused: Windows logins (Integrated Security) are not served");
                Error(writer, 18456, "Login failed: this server takes SQL logins only.");
                writer.Write(Done(0xFD, 0x02));
                return response.ToArray();
            }
            string database = LoginField(login, 68);
            if (database.Length > 0)
            {
                _database = database;
            }
            _login = user;
            Log("-- login: " + user);

            byte[] name = Encoding.Unicode.GetBytes("SQL Server stand-in");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(10 + name.Length));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(name.Length / 2));
            writer.Write(name);
            writer.Write(new byte[] { 16, 0, 0x03, 0xE8 });
            EnvChange(writer, 1, Text(_database), Text("master"));
            EnvChange(writer, 2, Text("us_english"), Text(string.Empty));
            EnvChange(writer, 7, Bytes(Collation), Bytes(new byte[0]));
            EnvChange(writer, 4, Text(PacketSize.ToString(CultureInfo.InvariantCulture)), Text(PacketSize.ToString(CultureInfo.InvariantCulture)));
            writer.Write(Done(0xFD, 0));
            return response.ToArray();
        }

        /// <summary>
        /// A string of the login record: its offset and length in characters stand at the given
        /// place of the record.
        /// </summary>
        private static string LoginField(byte[] login, int at)
        {
            return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
        }
        #endregion

        #region Requests
        /// <summary>
        /// Logs the procedure call (for sp_executesql its statement) with its parameter values and
        /// answers RETURNSTATUS 0 and DONEPROC.
        /// </summary>
        private byte[] RpcResponse(byte[] message)
        {
            TdsReader reader = new TdsReader(message, SkipHeaders(message));
            int nameLength = reader.UShort();
            string procedure = nameLength == 0xFFFF ? null : reader.Unicode(nameLength);
            int procedureId = procedure == null ? reader.UShort() : 0;
            reader.UShort();

            List<string> parameters = new List<string>();
            List<string> values = new List<string>();
            try
            {
                // A following call of the same request (batch flag) is not sent by SqlClient.
                while (reader.Position < message.Length && message[reader.Position] < 0x80)
                {
                    parameters.Add(reader.Unicode(reader.Byte()));
                    reader.Byte();
                    values.Add(reader.Value());
                }
            }
            catch (NotSupportedException ex)
            {
                // The parameter's name is read; the rest of the request is not.
                values.Add("-- " + ex.Message);
            }

            StringBuilder entry = new StringBuilder();
            int first = 0;
            if (procedureId == 10 && values.Count > 0)
            {
                // sp_executesql: the statement, then the declaration of its parameters.
                entry.Append(Unquote(values[0]));
                first = values.Count > 1 ? 2 : 1;
            }
            else
            {
                entry.Append("EXEC ").Append(procedure ?? "procedure id " + procedureId);
            }
            for (int i = first; i < values.Count; i++)
            {
                entry.Append(Environment.NewLine).Append("    ").Append(parameters[i]).Append(" = ").Append(values[i]);
            }
            Log(entry.ToString());

            MemoryStream response = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(response);
            string statement = procedureId == 10 && values.Count > 0 ? Unquote(values[0]) : null;
            if (statement == RoleQuery)
            {
                // The query asks for the role or sysadmin, and other logins have no server role:
                // the answer is whether the login is a sysadmin.
                IntResult(writer, Array.Exists(_sysadmins, name => name.Trim().Equals(_login, StringComparison.OrdinalIgnoreCase)) ? 1 : 0);
            }
            else if (statement == DatabaseQuery)
            {
                IntResult(writer, Databases().Contains(Parameter(parameters, values, "@name")) ? 1 : 0);
            }
            else if (statement == CreateDatabase)
            {
                string name = Parameter(parameters, values, "@name");
                lock (LogLock)
                {
                    if (!Databases().Contains(name))
                    {
                        File.AppendAllText(_databasesFile, name + Environment.NewLine);
                    }
                }
            }
            writer.Write((byte)0x79);
            writer.Write(0);
            writer.Write(Done(0xFE, 0));
            return response.ToArray();
        }

        /// <summary>
        /// Begin hands back a new transaction descriptor (ENVCHANGE 8); commit and rollback end
        /// the current one (ENVCHANGE 9, 10), and begin the next when the request asks for it.
        /// </summary>
        private byte[] TransactionResponse(byte[] message)
        {
            TdsReader reader = new TdsReader(message, SkipHeaders(message));
            int request = reader.UShort();
            MemoryStream response = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(response);
            bool begin = request == 5;
            if (request == 7 || request == 8)
            {
                reader.Unicode(reader.Byte());
                begin = reader.Byte() != 0;
                Log(request == 7 ? "COMMIT TRANSACTION" : "ROLLBACK TRANSACTION");
                EnvChange(writer, (byte)(request == 7 ? 9 : 10), Bytes(new byte[0]), Bytes(BitConverter.GetBytes(_transaction)));
                _transaction = 0;
            }
            else if (request == 9)
            {
                Log("SAVE TRANSACTION " + reader.Unicode(reader.Byte()));
            }
            if (begin)
            {
                Log("BEGIN TRANSACTION");
                _transaction = Interlocked.Increment(ref _lastTransaction);
                EnvChange(writer, 8, Bytes(BitConverter.GetBytes(_transaction)), Bytes(new byte[0]));
            }
            writer.Write(Done(0xFD, 0));
            return response.ToArray();
        }

        private static string Unquote(string value)
        {
            return value.StartsWith("N'") ? value.Substring(2, value.Length - 3).Replace("''", "'") : value;
        }

        private static string Parameter(List<string> parameters, List<string> values, string name)
        {
            int index = parameters.IndexOf(name);
            return index < 0 || index >= values.Count ? null : Unquote(values[index]);
        }

        /// <summary>
        /// The databases this server was told to create, and master. Names compare without
        /// regard to case, as under the server's collation.
        /// </summary>
        private static HashSet<string> Databases()
        {
            HashSet<string> databases = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "master" };
            lock (LogLock)
            {
                if (File.Exists(_databasesFile))
                {
                    databases.UnionWith(File.ReadAllLines(_databasesFile));
                }
            }
            return databases;
        }
        #endregion

        #region Tokens
        private static byte[] Done(byte token, ushort status)
        {
            byte[] done = new byte[13];
            done[0] = token;
            done[1] = (byte)status;
            done[2] = (byte)(status >> 8);
            return done;
        }

        /// <summary>
        /// A result of one row of one unnamed int column (COLMETADATA, ROW), then DONEINPROC
        /// with its row count (DONE_MORE, DONE_COUNT).
        /// </summary>
        private static void IntResult(BinaryWriter writer, int value)
        {
            writer.Write(new byte[] { 0x81, 1, 0, 0, 0, 0, 0, 0, 0, 0x38, 0 });
            writer.Write((byte)0xD1);
            writer.Write(value);
            byte[] done = Done(0xFF, 0x11);
            done[5] = 1;
            writer.Write(done);
        }

        private static void Error(BinaryWriter writer, int number, string text)
        {
            byte[] message = Encoding.Unicode.GetBytes(text);
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length + 1 + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)14);
            writer.Write((ushort)text.Length);
            writer.Write(message);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write(0);
        }

        private static void EnvChange(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + newValue.Length + oldValue.Length));
            writer.Write(type);
            writer.Write(newValue);
            writer.Write(oldValue);
        }

        /// <summary>B_VARCHAR: the length in characters, then the UTF-16 text.</summary>
        private static byte[] Text(string value)
        {
            byte[] text = Encoding.Unicode.GetBytes(value);
            byte[] result = new byte[text.Length + 1];
            result[0] = (byte)value.Length;
            text.CopyTo(result, 1);
            return result;
        }

        /// <summary>B_VARBYTE: the length in bytes, then the bytes.</summary>
        private static byte[] Bytes(byte[] value)
        {
            byte[] result = new byte[value.Length + 1];
            result[0] = (byte)value.Length;
            value.CopyTo(result, 1);
            return result;
        }
        #endregion

        private void Log(string statement)
        {
            lock (LogLock)
            {
                File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " [" + _database + "] " + statement + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// Reads the little-endian values of a request and the parameter values of an RPC request
    /// (TYPE_INFO and the value), written as T-SQL literals.
    /// </summary>
    internal sealed class TdsReader
    {
        private readonly byte[] _data;
        internal int Position;

        internal TdsReader(byte[] data, int position)
        {
            _data = data;
            Position = position;
        }

        internal byte Byte()
        {
            return _data[Position++];
        }

        internal int UShort()
        {
            Position += 2;
            return BitConverter.ToUInt16(_data, Position - 2);
        }

        internal int Int()
        {
            Position += 4;
            return BitConverter.ToInt32(_data, Position - 4);
        }

        internal byte[] Take(int count)
        {
            byte[] result = new byte[count];
            Buffer.BlockCopy(_data, Position, result, 0, count);
            Position += count;
            return result;
        }

        internal string Unicode(int characters)
        {
            return Encoding.Unicode.GetString(Take(characters * 2));
        }

        internal string Value()
        {
            byte type = Byte();
            int scale = 0;
            switch (type)
            {
                // Fixed-length types.
                case 0x1F: return "NULL";
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F:
                    return Format(0x26, Take(type == 0x30 || type == 0x32 ? 1 : type == 0x34 ? 2 : type == 0x38 ? 4 : 8), 0);
                case 0x3B: case 0x3E: return Format(0x6D, Take(type == 0x3B ? 4 : 8), 0);
                case 0x3A: case 0x3D: return Format(0x6F, Take(type == 0x3A ? 4 : 8), 0);
                case 0x7A: case 0x3C: return Format(0x6E, Take(type == 0x7A ? 4 : 8), 0);
                // Types with a one-byte length.
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    Byte();
                    return Format(type, Short(), 0);
                case 0x6A: case 0x6C:
                    Position += 2;
                    scale = Byte();
                    return Format(type, Short(), scale);
                case 0x28:
                    return Format(type, Short(), 0);
                case 0x29: case 0x2A: case 0x2B:
                    scale = Byte();
                    return Format(type, Short(), scale);
                // Types with a two-byte length, or PLP values when the maximum is 0xFFFF (max).
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    bool plp = UShort() == 0xFFFF;
                    if (type != 0xA5 && type != 0xAD)
                    {
                        Position += 5;
                    }
                    int length = plp ? 0 : UShort();
                    return Format(type, plp ? Plp() : length == 0xFFFF ? null : Take(length), 0);
                // text, ntext, image: a four-byte length.
                case 0x22: case 0x23: case 0x63:
                    Int();
                    if (type != 0x22)
                    {
                        Position += 5;
                    }
                    int size = Int();
                    return Format(type, size == -1 ? null : Take(size), 0);
                case 0xF1:
                    if (Byte() != 0)
                    {
                        Unicode(Byte());
                        Unicode(Byte());
                        Unicode(UShort());
                    }
                    return Format(0xE7, Plp(), 0);
                default:
                    throw new NotSupportedException("parameters of TDS type 0x" + type.ToString("X2") + " are not read");
            }
        }

        /// <summary>
        /// A value with a one-byte length, where length 0 is NULL.
        /// </summary>
        private byte[] Short()
        {
            int length = Byte();
            return length == 0 ? null : Take(length);
        }

        /// <summary>
        /// A partially length-prefixed value: its total length (all ones for NULL), then chunks
        /// each with its length, up to a chunk of length 0.
        /// </summary>
        private byte[] Plp()
        {
            if (BitConverter.ToInt64(_data, Position) == -1)
            {
                Position += 8;
                return null;
            }
            Position += 8;
            MemoryStream value = new MemoryStream();
            for (int chunk = Int(); chunk != 0; chunk = Int())
            {
                value.Write(Take(chunk), 0, chunk);
            }
            return value.ToArray();
        }

        private static string Format(byte type, byte[] value, int scale)
        {
            if (value == null)
            {
                return "NULL";
            }
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (type)
            {
                case 0x26:
                    return value.Length == 1 ? value[0].ToString(invariant) : value.Length == 2 ? BitConverter.ToInt16(value, 0).ToString(invariant)
                        : value.Length == 4 ? BitConverter.ToInt32(value, 0).ToString(invariant) : BitConverter.ToInt64(value, 0).ToString(invariant);
                case 0x68:
                    return value[0] != 0 ? "1" : "0";
                case 0x6D:
                    return value.Length == 4 ? BitConverter.ToSingle(value, 0).ToString("R", invariant) : BitConverter.ToDouble(value, 0).ToString("R", invariant);
                case 0x6E:
                    long money = value.Length == 4 ? BitConverter.ToInt32(value, 0) : ((long)BitConverter.ToInt32(value, 0) << 32) | BitConverter.ToUInt32(value, 4);
                    return (money / 10000m).ToString(invariant);
                case 0x6F:
                    DateTime time = value.Length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(value, 0)).AddMinutes(BitConverter.ToUInt16(value, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(value, 0)).AddMilliseconds(BitConverter.ToUInt32(value, 4) * 10 / 3.0);
                    return "'" + time.ToString("yyyy-MM-dd HH:mm:ss.fff", invariant) + "'";
                case 0x24:
                    return "'" + new Guid(value) + "'";
                case 0x6A: case 0x6C:
                    byte[] digits = new byte[16];
                    Buffer.BlockCopy(value, 1, digits, 0, value.Length - 1);
                    return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), value[0] == 0, (byte)scale).ToString(invariant);
                case 0x28: case 0x29: case 0x2A: case 0x2B:
                    // time (in units of 10^-scale seconds), then the date (days since 0001-01-01),
                    // then the offset in minutes.
                    int timeLength = type == 0x28 ? 0 : value.Length - (type == 0x29 ? 0 : 3) - (type == 0x2B ? 2 : 0);
                    byte[] number = new byte[8];
                    Buffer.BlockCopy(value, 0, number, 0, timeLength);
                    long ticks = BitConverter.ToInt64(number, 0) * (long)Math.Pow(10, 7 - scale);
                    if (type != 0x29)
                    {
                        ticks += TimeSpan.TicksPerDay * (value[timeLength] | value[timeLength + 1] << 8 | value[timeLength + 2] << 16);
                    }
                    string text = new DateTime(ticks).ToString(type == 0x28 ? "yyyy-MM-dd" : type == 0x29 ? "HH:mm:ss.fffffff" : "yyyy-MM-dd HH:mm:ss.fffffff", invariant);
                    return "'" + text + (type == 0x2B ? " UTC " + BitConverter.ToInt16(value, value.Length - 2).ToString("+0;-0", invariant) + " min" : string.Empty) + "'";
                case 0xE7: case 0xEF: case 0x63:
                    return "N'" + Encoding.Unicode.GetString(value).Replace("'", "''") + "'";
                case 0xA7: case 0xAF: case 0x23:
                    return "'" + Encoding.GetEncoding(28591).GetString(value).Replace("'", "''") + "'";
                default:
                    return "0x" + BitConverter.ToString(value).Replace("-", string.Empty);
            }
        }
    }
}
#endif
