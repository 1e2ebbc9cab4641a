// Stand-in for ADO (ADODB), which the code uses with Provider=SQLOLEDB: there is no SQL Server here, so the connection opens a SQLite
// file through SqliteBridge.cs and a recordset is the statement's rows read into a table, walked with EOF/MoveNext.
using System;
using System.Data;
using SqliteBridge;

namespace ADODB
{
    public enum CursorTypeEnum { adOpenForwardOnly = 0, adOpenKeyset = 1, adOpenDynamic = 2, adOpenStatic = 3 }
    public enum LockTypeEnum { adLockReadOnly = 1, adLockPessimistic = 2, adLockOptimistic = 3 }

    public class Field
    {
        public object Value { get; set; }
    }

    public class Fields
    {
        internal DataRow Row;

        public Field this[object index] => new Field { Value = index is string name ? Row[name] : Row[Convert.ToInt32(index)] };
    }

    public class Connection
    {
        internal Mono.Data.Sqlite.SqliteConnection Db;

        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get; set; }

        public void Open(string connectionString = "", string userId = "", string password = "", int options = -1)
        {
            Db = Bridge.Open(connectionString == "" ? ConnectionString : connectionString, false);
        }

        public void Close()
        {
            Db?.Dispose();
            Db = null;
        }
    }

    public class Recordset
    {
        private DataTable rows;
        private int position;

        public bool EOF => position >= rows.Rows.Count;
        public int RecordCount => rows.Rows.Count;
        public Fields Fields { get; } = new Fields();

        public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options)
        {
            rows = new DataTable();
            using (var adapter = new Mono.Data.Sqlite.SqliteDataAdapter(Bridge.Translate((string)source), ((Connection)activeConnection).Db))
                adapter.Fill(rows);
            position = 0;
            Fields.Row = EOF ? null : rows.Rows[0];
        }

        public void MoveNext()
        {
            position++;
            Fields.Row = EOF ? null : rows.Rows[position];
        }

        public void Close()
        {
            rows = null;
        }
    }
}
