// Stand-in for System.Data.SqlClient's connection, command and reader (SQL Server is not here): each catalog is a SQLite file,
// see SqliteBridge.cs. SqlConnectionStringBuilder and SqlCommandBuilder stay System.Data's.
using System.Data.Common;
using SqliteBridge;

namespace System.Data.SqlClient
{
    public class SqlConnection : BridgeConnection
    {
        public SqlConnection() : base(null, true) { }

        public SqlConnection(string connectionString) : base(connectionString, true) { }
    }

    public class SqlCommand : BridgeCommand
    {
        public SqlCommand() : base(null, null) { }

        public SqlCommand(string cmdText, SqlConnection connection) : base(cmdText, connection) { }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(Run());
        }
    }

    public class SqlDataReader : BridgeReader
    {
        internal SqlDataReader(DbDataReader reader) : base(reader) { }
    }
}
