// Stand-in for System.Data.OleDb (Jet .mdb files and Excel workbooks; SQLOLEDB): Mono's throws NotImplementedException, and there is
// no Jet engine here. Each call hands on to SQLite through SqliteBridge.cs, which says where a connection string points.
using System.Data.Common;
using Mono.Data.Sqlite;
using SqliteBridge;

namespace System.Data.OleDb
{
    public class OleDbConnection : BridgeConnection
    {
        public OleDbConnection() : base(null, false) { }

        public OleDbConnection(string connectionString) : base(connectionString, false) { }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            return Bridge.Tables(Db, restrictions);
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbCommand : BridgeCommand
    {
        public OleDbCommand() : base(null, null) { }

        public OleDbCommand(string cmdText, OleDbConnection connection) : base(cmdText, connection) { }

        protected override bool Positional => true;

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Run());
        }
    }

    public class OleDbDataReader : BridgeReader
    {
        internal OleDbDataReader(DbDataReader reader) : base(reader) { }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly string selectCommandText;
        private readonly OleDbConnection selectConnection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            this.selectConnection = selectConnection;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            using (var adapter = new SqliteDataAdapter(Bridge.Translate(selectCommandText), selectConnection.Db))
                return adapter.Fill(dataSet, srcTable);
        }

        public void Dispose() { }
    }
}
