// Stands in for the Jet OLE DB provider, which Mono lacks: each call is handed on to SQLite through
// Mono.Data.Sqlite, so the database file is a SQLite file. Only the members that src/ calls.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite = new SqliteConnection();

        // As with Jet, a missing file fails to open instead of being created.
        public string ConnectionString
        {
            get { return Sqlite.ConnectionString; }
            set { Sqlite.ConnectionString = value + ";FailIfMissing=True"; }
        }

        public ConnectionState State
        {
            get { return Sqlite.State; }
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }

        public DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return Sqlite.GetSchema(collectionName, restrictionValues);
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            command = new SqliteCommand(cmdText, connection.Sqlite);
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }

    public class OleDbDataAdapter
    {
        private readonly SqliteDataAdapter adapter;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            adapter = new SqliteDataAdapter(selectCommandText, selectConnection.Sqlite);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return adapter.Fill(dataSet, srcTable);
        }
    }
}
