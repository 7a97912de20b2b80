/*
 * Holds the current database's tables and views, each with its columns in order, for code
 * completion. SetDatabaseInfo builds the connection string. ReadDatabaseInfo queries
 * INFORMATION_SCHEMA, groups rows into a new list and only then swaps it into Tables before
 * raising ReadInfoComplete. On any failure it swaps in an empty list and raises WarnMessage
 * instead. Both events run on whatever thread called ReadDatabaseInfo, so handlers that touch
 * controls must marshal to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading;
using log4net;

namespace Plugin.UI.QueryAnalyser.CodeCompletion
{
    /// <summary>
    /// Tabeller och vyer med kolumner i aktuell databas, för kodkomplettering.
    /// </summary>
    public class DbInfoCache
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The connection's own database is read, so the query needs no values.
        /// </summary>
        private const string SchemaQuery =
            "SELECT t.TABLE_NAME, t.TABLE_TYPE, c.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLES t " +
            "JOIN INFORMATION_SCHEMA.COLUMNS c ON c.TABLE_NAME = t.TABLE_NAME ORDER BY t.TABLE_NAME, c.ORDINAL_POSITION";

        /// <summary>
        /// Reading before SetDatabaseInfo makes SqlConnection.Open throw on the empty string, which
        /// ends in WarnMessage.
        /// </summary>
        private string connectionString = string.Empty;
        /// <summary>
        /// Starts empty so Tables is never null.
        /// </summary>
        private List<TableInfo> tables = new List<TableInfo>();

        public event EventHandler ReadInfoComplete;

        public event EventHandler WarnMessage;

        /// <summary>
        /// The tables read last; replaced whole, so a reader thread never changes a list in use.
        /// </summary>
        public IList<TableInfo> Tables
        {
            get { return this.tables; }
        }

        public void SetDatabaseInfo(string server, string database, string username, string password)
        {
            // A null or empty server gives an empty connection string, so the next read warns
            // rather than connecting anywhere. Pooling off means each read opens and closes its
            // own physical connection.
            this.connectionString = string.IsNullOrEmpty(server) ? string.Empty : new SqlConnectionStringBuilder
                { DataSource = server, InitialCatalog = database, UserID = username, Password = password, Pooling = false }.ConnectionString;
        }

        /// <summary>
        /// Thread start: reads the schema, then raises ReadInfoComplete, or WarnMessage on failure.
        /// </summary>
        public void ReadDatabaseInfo()
        {
            // Filled privately and published only at the end, so readers of Tables never see a
            // half-built list.
            List<TableInfo> read = new List<TableInfo>();
            try
            {
                using (SqlConnection connection = new SqlConnection(this.connectionString))
                using (SqlCommand command = new SqlCommand(SchemaQuery, connection))
                {
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Example: rows (Orders, BASE TABLE, Id), (Orders, BASE TABLE, Total),
                            // (V1, VIEW, Id) give Orders with Id and Total, then view V1 with Id.
                            if (read.Count == 0 || read[read.Count - 1].Name != reader.GetString(0))
                            {
                                // Only a TABLE_TYPE of exactly VIEW marks a view; BASE TABLE and
                                // any other value count as tables.
                                read.Add(new TableInfo(reader.GetString(0), reader.GetString(1) == "VIEW"));
                            }

                            read[read.Count - 1].Columns.Add(reader.GetString(2));
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Without this clause the general handler below would clear the list and raise
                // WarnMessage for an aborted thread.
                throw;
            }
            catch (Exception e)
            {
                log.Debug("Kunde inte läsa databasinformation.", e);
                // Clears data read from an earlier database, so completion offers nothing stale.
                this.tables = new List<TableInfo>();
                this.WarnMessage?.Invoke(this, EventArgs.Empty);
                return;
            }

            this.tables = read;
            // With no subscribers nothing is raised; the new list is already visible before
            // handlers run.
            this.ReadInfoComplete?.Invoke(this, EventArgs.Empty);
        }

        public class TableInfo
        {
            public TableInfo(string name, bool isView)
            {
                this.Name = name;
                this.IsView = isView;
                this.Columns = new List<string>();
            }

            public string Name { get; private set; }

            public bool IsView { get; private set; }

            public List<string> Columns { get; private set; }
        }
    }
}
