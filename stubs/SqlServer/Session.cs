// Stand-in for SQL Server (see TdsServer.cs): one client connection. Batches run on a worker
// thread, so that an attention (cancel) read meanwhile can stop them.
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public class Session
    {
        private const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly Regex SetOption = new Regex(@"\bSET\s+(\w+)(?:\s*,\s*\w+)*\s+(ON|OFF)\b\s*;?", RegexOptions.IgnoreCase);
        private static readonly Regex Print = new Regex(@"^\s*PRINT\s+(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Changes = new Regex(@"^\s*(INSERT|UPDATE|DELETE|REPLACE)\b", RegexOptions.IgnoreCase);
        private static readonly Regex Catalog = new Regex(@"\bINFORMATION_SCHEMA\s*\.\s*(TABLES|COLUMNS)\b", RegexOptions.IgnoreCase);

        /// <summary>INFORMATION_SCHEMA answered from SQLite's own catalog, per connection.</summary>
        private const string CatalogViews =
            "CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, " +
            "CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sqlite_master " +
            "WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%';" +
            "CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT t.TABLE_SCHEMA, t.TABLE_NAME, c.name AS COLUMN_NAME, " +
            "c.cid + 1 AS ORDINAL_POSITION, c.type AS DATA_TYPE, CASE c.\"notnull\" WHEN 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE " +
            "FROM INFORMATION_SCHEMA_TABLES t JOIN pragma_table_info(t.TABLE_NAME) c;";

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly TdsWriter writer;
        private readonly string folder;
        private SqliteConnection db;
        private volatile bool running;
        private Thread worker;
        private readonly Timer keepAlive;
        private volatile bool cancelled;
        private bool stepping;
        private int pendingStatus = -1;
        private long pendingCount;

        public Session(TcpClient client, string folder)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.writer = new TdsWriter(stream);
            this.folder = folder;
            this.keepAlive = new Timer(KeepAlive, null, 100, 100);
        }

        public void Run()
        {
            try
            {
                int type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    if (type == 0x12)
                    {
                        PreLogin();
                    }
                    else if (type == 0x10)
                    {
                        Login(message);
                    }
                    else if (type == 0x06)
                    {
                        Attention();
                    }
                    else
                    {
                        Finish();
                        cancelled = false;
                        string sql = type == 0x01 ? Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0)) : null;
                        worker = new Thread(() => Batch(sql)) { IsBackground = true };
                        worker.Start();
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                cancelled = true;
                keepAlive.Dispose();
                Interrupt();
                Finish();
                client.Close();
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        /// <summary>Reads the packets of one message; null when the client has gone.</summary>
        private byte[] ReadMessage(out int type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(header))
                {
                    return null;
                }

                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(data))
                {
                    return null;
                }

                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] data)
        {
            for (int read = 0, n; read < data.Length; read += n)
            {
                if ((n = stream.Read(data, read, data.Length - read)) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>Answers with a version, encryption "not supported", a valid instance and no MARS.</summary>
        private void PreLogin()
        {
            byte[] options = { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF };
            writer.Bytes(options);
            writer.Bytes(new byte[] { 15, 0, 0, 0, 0, 0, 2, 0, 0 });
            writer.Send(true);
        }

        /// <summary>Accepts any login and opens the SQLite file of the database it names.</summary>
        private void Login(byte[] login)
        {
            // No user or password is checked, where SQL Server rejects a login with wrong
            // credentials.
            string database = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), 2 * BitConverter.ToUInt16(login, 70));
            database = database.Length == 0 ? "master" : Path.GetFileName(database);
            db = new SqliteConnection("Data Source=" + Path.Combine(folder, database + ".db"));
            db.Open();
            // Only these two catalog views exist, with fewer columns than SQL Server's and
            // TABLE_SCHEMA always dbo.
            using (var command = new SqliteCommand(CatalogViews, db))
            {
                command.ExecuteNonQuery();
            }

            byte[] name = Encoding.Unicode.GetBytes(database);
            writer.Byte(0xE3);
            writer.UShort(3 + name.Length);
            writer.Byte(1);
            writer.BVarChar(database);
            writer.Byte(0);
            writer.Byte(0xAD);
            writer.UShort(10 + 2 * "SQL Server".Length);
            writer.Byte(1);
            writer.Bytes(new byte[] { 0x74, 0, 0, 4 });
            writer.BVarChar("SQL Server");
            writer.Bytes(new byte[] { 15, 0, 0, 0 });
            WriteDone(0, 0);
            writer.Send(true);
        }

        /// <summary>Stops the running batch and acknowledges with a DONE that carries the attention flag.</summary>
        private void Attention()
        {
            cancelled = true;
            Interrupt();
            Finish();
            WriteDone(DoneAttention, 0);
            writer.Send(true);
        }

        /// <summary>
        /// SqliteCommand.Cancel reaches only a data reader, not a statement still in its first step (an aggregate);
        /// the connection's internal engine interrupts whatever runs on it (sqlite3_interrupt).
        /// </summary>
        private void Interrupt()
        {
            if (running)
            {
                object engine = typeof(SqliteConnection).GetField("_sql", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(db);
                engine.GetType().GetMethod("Cancel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, null);
            }
        }

        /// <summary>
        /// Mono's SqlClient guards its socket's reads and writes with one lock, so a client waiting for a reply
        /// can send its attention only when a read returns. While a statement works towards its first row,
        /// a DONEINPROC that ends nothing is sent now and then to let the attention through.
        /// </summary>
        private void KeepAlive(object state)
        {
            lock (writer)
            {
                try
                {
                    if (stepping && !cancelled)
                    {
                        Flush(true);
                        WriteDone(DoneMore, 0, 0xFF);
                        writer.Send(false, true);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>A statement's first step, where SQLite works before anything can be sent.</summary>
        private T Step<T>(Func<T> execute)
        {
            lock (writer)
            {
                stepping = true;
            }

            try
            {
                return execute();
            }
            finally
            {
                lock (writer)
                {
                    stepping = false;
                }
            }
        }

        private void Finish()
        {
            if (worker != null)
            {
                worker.Join();
                worker = null;
            }
        }

        /// <summary>Runs the statements in order; SET options are taken out, SET NOEXEC ON only compiles.</summary>
        private void Batch(string sql)
        {
            try
            {
                if (sql == null)
                {
                    // Only a batch's SQL text is run, so a SqlCommand with parameters, which
                    // SqlClient sends as a procedure call, gets this error where SQL Server would
                    // execute it.
                    throw new NotSupportedException("Endast SQL-satser stöds.");
                }

                bool noExec = false;
                int at = 0;
                // SET options other than NOEXEC are removed and have no effect. SET NOCOUNT ON,
                // for example, still leaves row counts in every DONE, unlike SQL Server.
                foreach (Match option in SetOption.Matches(sql))
                {
                    Statements(sql.Substring(at, option.Index - at), noExec);
                    if (option.Groups[1].Value.Equals("NOEXEC", StringComparison.OrdinalIgnoreCase))
                    {
                        noExec = option.Groups[2].Value.Equals("ON", StringComparison.OrdinalIgnoreCase);
                    }

                    at = option.Index + option.Length;
                }

                Statements(sql.Substring(at), noExec);
                if (pendingStatus < 0)
                {
                    Done(0, 0);
                }

                Flush(false);
            }
            catch (Exception e)
            {
                if (cancelled || e is IOException)
                {
                    return;
                }

                Flush(true);
                // The batch ends at the first failing statement, with SQLite's error code or 50000
                // at severity 16. SQL Server uses its own error numbers and goes on with the batch
                // after many statement-level errors.
                Message(0xAA, e is SqliteException ? (int)((SqliteException)e).ErrorCode : 50000, 16, e.Message);
                WriteDone(DoneError, 0);
                writer.Send(true);
            }
        }

        private void Statements(string sql, bool noExec)
        {
            foreach (string statement in Split(sql))
            {
                Match print = Print.Match(statement);
                // Statements are run by SQLite as written apart from this rewrite, so T-SQL-only
                // syntax such as TOP or GETDATE() fails here.
                string text = Catalog.Replace(print.Success ? "SELECT " + print.Groups[1].Value : statement, "INFORMATION_SCHEMA_$1");
                using (var command = new SqliteCommand(noExec ? "EXPLAIN " + text : text, db))
                {
                    running = true;
                    try
                    {
                        if (noExec)
                        {
                            Step(command.ExecuteNonQuery);
                        }
                        else if (print.Success)
                        {
                            Flush(true);
                            // PRINT's argument is evaluated by SQLite, where + is numeric
                            // addition, so PRINT 'a' + 'b' prints 0 rather than ab as in SQL
                            // Server.
                            Message(0xAB, 0, 0, Convert.ToString(Step(command.ExecuteScalar), CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            using (SqliteDataReader reader = Step(command.ExecuteReader))
                            {
                                if (reader.FieldCount > 0)
                                {
                                    Result(reader);
                                }
                                else
                                {
                                    Done(Changes.IsMatch(statement) ? DoneCount : 0, reader.RecordsAffected);
                                }
                            }
                        }
                    }
                    finally
                    {
                        running = false;
                    }
                }
            }
        }

        /// <summary>Column metadata, the rows as they are read, and a DONE with the row count.</summary>
        private void Result(SqliteDataReader reader)
        {
            bool row = reader.Read();
            var columns = new Column[reader.FieldCount];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = new Column(reader.GetName(i), reader.GetDataTypeName(i), row ? reader.GetValue(i) : null);
            }

            Flush(true);
            writer.Byte(0x81);
            writer.UShort(columns.Length);
            foreach (Column column in columns)
            {
                column.WriteMetadata(writer);
            }

            long count = 0;
            for (; row; row = reader.Read(), count++)
            {
                if (cancelled)
                {
                    throw new OperationCanceledException();
                }

                writer.Byte(0xD1);
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i].WriteValue(writer, reader.GetValue(i));
                }

                writer.Send(false);
            }

            Done(DoneCount, count);
        }

        /// <summary>Splits on semicolons outside quotes, brackets and comments; drops empty statements.</summary>
        private static string[] Split(string sql)
        {
            var statements = new System.Collections.Generic.List<string>();
            int start = 0;
            bool empty = true;
            for (int i = 0; i <= sql.Length; i++)
            {
                char c = i < sql.Length ? sql[i] : ';';
                char next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                if (c == '\'' || c == '"' || c == '[')
                {
                    int end = sql.IndexOf(c == '[' ? ']' : c, i + 1);
                    i = end < 0 ? sql.Length - 1 : end;
                }
                else if ((c == '-' && next == '-') || (c == '/' && next == '*'))
                {
                    int end = c == '-' ? sql.IndexOf('\n', i) : sql.IndexOf("*/", i + 2, StringComparison.Ordinal) + 1;
                    i = end <= 0 ? sql.Length - 1 : end;
                    continue;
                }
                else if (c == ';')
                {
                    if (!empty)
                    {
                        statements.Add(sql.Substring(start, Math.Min(i, sql.Length) - start));
                    }

                    start = i + 1;
                    empty = true;
                    continue;
                }

                empty &= char.IsWhiteSpace(c);
            }

            return statements.ToArray();
        }

        /// <summary>A statement's DONE waits for the next token, which decides its "more" flag.</summary>
        private void Done(int status, long count)
        {
            Flush(true);
            pendingStatus = status;
            pendingCount = count;
        }

        private void Flush(bool more)
        {
            if (pendingStatus >= 0)
            {
                WriteDone(pendingStatus | (more ? DoneMore : 0), pendingCount);
                pendingStatus = -1;
                if (!more)
                {
                    writer.Send(true);
                }
            }
        }

        private void WriteDone(int status, long count, int token = 0xFD)
        {
            writer.Byte(token);
            writer.UShort(status);
            writer.UShort(0);
            writer.Long(count);
        }

        /// <summary>An ERROR (0xAA) or INFO (0xAB) token.</summary>
        private void Message(int token, int number, int severity, string text)
        {
            writer.Byte(token);
            writer.UShort(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 2 * "SQLite".Length + 1 + 4);
            writer.Int(number);
            writer.Byte(1);
            writer.Byte(severity);
            writer.USVarChar(text);
            writer.BVarChar("SQLite");
            writer.Byte(0);
            writer.Int(1);
        }
    }
}
