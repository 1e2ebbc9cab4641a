// Stand-in for ADO (ADODB). SKELETON: completed by the database stand-ins issue.
using System;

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
        public Field this[object index] { get { throw new NotImplementedException(); } }
    }

    public class Connection
    {
        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get; set; }
        public void Open(string connectionString = "", string userId = "", string password = "", int options = -1) { throw new NotImplementedException(); }
        public void Close() { }
    }

    public class Recordset
    {
        public bool EOF { get; private set; }
        public int RecordCount { get; private set; }
        public Fields Fields { get; private set; }
        public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options) { throw new NotImplementedException(); }
        public void MoveNext() { }
        public void Close() { }
    }
}
