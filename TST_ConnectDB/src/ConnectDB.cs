/*
 * The one connection to the program's SQLite file. OpenConnection creates the schema and the
 * first-start rows (Schema.sql) when the file is new or empty; CloseConnection lets go of every
 * file handle, so the data folder can be zipped, deleted and extracted again while it is closed.
 * The screens call from background threads: each call runs alone under a lock. Values always go
 * in as parameters (@p0, @p1, ... in the order given); a bool is stored as 'True'/'False', a null text as ''.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace TST_ConnectDB
{
    public class ConnectDB
    {
        private readonly object _Lock = new object();
        private readonly string _DatabasePath;
        private SQLiteConnection _Connection;

        public ConnectDB(string _databasePath)
        {
            _DatabasePath = _databasePath;
        }

        #region ConnectDB - Open and close
        public void OpenConnection()
        {
            lock (_Lock)
            {
                if (_Connection != null)
                    return;

                string folder = Path.GetDirectoryName(Path.GetFullPath(_DatabasePath));
                Directory.CreateDirectory(folder);
                bool isNew = !File.Exists(_DatabasePath) || new FileInfo(_DatabasePath).Length == 0;

                var connectionString = new SQLiteConnectionStringBuilder { DataSource = _DatabasePath, Pooling = false };
                _Connection = new SQLiteConnection(connectionString.ToString());
                _Connection.Open();
                if (isNew)
                {
                    using (var command = new SQLiteCommand(ReadSchema(), _Connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public void CloseConnection()
        {
            lock (_Lock)
            {
                if (_Connection != null)
                {
                    _Connection.Close();
                    _Connection.Dispose();
                    _Connection = null;
                }
                // Handles a pool or an unfinalized statement may still hold go with these.
                SQLiteConnection.ClearAllPools();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private static string ReadSchema()
        {
            using (var stream = typeof(ConnectDB).Assembly.GetManifestResourceStream("TST_ConnectDB.Schema.sql"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
        #endregion

        #region ConnectDB - Commands
        internal DataTable GetDataTable(string _sql, params object[] _values)
        {
            lock (_Lock)
            {
                // An adapter, not DataTable.Load: Load copies NOT NULL and keys from the tables, which
                // a left join's empty columns would break.
                using (var command = CreateCommand(_sql, _values))
                using (var adapter = new SQLiteDataAdapter(command))
                {
                    var dataTable = new DataTable();
                    adapter.Fill(dataTable);
                    return dataTable;
                }
            }
        }

        internal int ExecuteNonQuery(string _sql, params object[] _values)
        {
            lock (_Lock)
            {
                using (var command = CreateCommand(_sql, _values))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The first column of the first row; null when there is no row or the value is NULL.
        /// </summary>
        internal object ExecuteScalar(string _sql, params object[] _values)
        {
            lock (_Lock)
            {
                using (var command = CreateCommand(_sql, _values))
                {
                    object value = command.ExecuteScalar();
                    return value == DBNull.Value ? null : value;
                }
            }
        }

        /// <summary>
        /// Runs the insert and returns the row ID it gave the new row.
        /// </summary>
        internal int Insert(string _sql, params object[] _values)
        {
            lock (_Lock)
            {
                using (var command = CreateCommand(_sql, _values))
                {
                    command.ExecuteNonQuery();
                    return (int)_Connection.LastInsertRowId;
                }
            }
        }

        private SQLiteCommand CreateCommand(string _sql, object[] _values)
        {
            if (_Connection == null)
                throw new InvalidOperationException("The database connection is closed.");

            var command = new SQLiteCommand(_sql, _Connection);
            for (int i = 0; i < _values.Length; i++)
            {
                object value = _values[i] ?? "";
                if (value is bool)
                    value = value.ToString();
                command.Parameters.AddWithValue("@p" + i, value);
            }
            return command;
        }
        #endregion
    }
}
