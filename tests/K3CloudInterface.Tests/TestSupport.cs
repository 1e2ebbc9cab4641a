using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace K3CloudInterface.Tests
{
    /// <summary>
    /// Runs window code on one UI thread, in a fresh working folder that holds the start-up
    /// databases made from src/Data, and closes the modal dialogs the code opens, keeping their texts.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        public static readonly List<string> Dialogs = new List<string>();
        public static string Folder;
        /// <summary>Called with each modal dialog before it is closed; the default just closes it.</summary>
        public static Action<Form> OnDialog;

        static Ui()
        {
            var thread = new Thread(() => { foreach (var action in Work.GetConsumingEnumerable()) action(); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>A fresh working folder with ConfigData.mdb and Config.mdb, the SQL Server and ERP stores beside them.</summary>
        public static string NewFolder()
        {
            Folder = Path.Combine(Path.GetTempPath(), "k3test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            foreach (var name in new[] { "ConfigData", "Config" })
                Sql(Path.Combine(Folder, name + ".mdb"), File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name + ".sql")));
            Directory.SetCurrentDirectory(Folder);
            Environment.SetEnvironmentVariable("K3_SQLSERVER_DIR", Folder);
            Environment.SetEnvironmentVariable("K3_ERP_STORE", Path.Combine(Folder, "k3cloud-store.db"));
            Dialogs.Clear();
            OnDialog = null;
            return Folder;
        }

        /// <summary>Runs SQL on a SQLite file (the stand-in databases are SQLite files).</summary>
        public static void Sql(string file, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (var command = connection.CreateCommand()) { command.CommandText = sql; command.ExecuteNonQuery(); }
            }
        }

        public static object Scalar(string file, string sql)
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (var command = connection.CreateCommand()) { command.CommandText = sql; return command.ExecuteScalar(); }
            }
        }

        /// <summary>Runs the function on the UI thread while a timer closes every modal dialog that it opens.</summary>
        public static T Run<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) => CloseDialogs();
                    timer.Start();
                    try { result = function(); }
                    catch (Exception ex) { error = ex; }
                    finally { timer.Dispose(); done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromMinutes(3))) throw new TimeoutException("UI work did not finish");
            }
            if (error != null) throw new Exception("UI work failed", error);
            return result;
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>
        /// Makes the picker (FrmOpenA) answer as it does after a file and a table were chosen: its
        /// connection string, the table's row count, then OK with the table's name. Other dialogs are closed.
        /// </summary>
        public static void PickTable(string connectionString, string table, int rowCount)
        {
            App.Records.SessionState.ServerVersion = connectionString;
            App.Records.SessionState.RowCount = rowCount;
            OnDialog = form =>
            {
                var picker = form as K3Cloud数据接口.FrmOpenA;
                if (picker == null) return;
                Reflect.Get<ComboBox>(picker, "tableComboBox").Text = table;
                picker.BOk_Click(picker, EventArgs.Empty);
            };
        }

        /// <summary>The Jet connection string of a .mdb file in the working folder (the stand-in opens it as SQLite).</summary>
        public static string Jet(string file) => "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(Folder, file);

        private static void CloseDialogs()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || !form.Visible) continue;
                Dialogs.Add(form.GetType().Name + ": " + string.Join(" ", Texts(form)));
                if (OnDialog != null) OnDialog(form);
                if (form.Visible) form.Close();
            }
        }

        private static IEnumerable<string> Texts(Control control)
        {
            yield return control.Text;
            foreach (Control child in control.Controls)
                foreach (var text in Texts(child)) yield return text;
        }
    }
}

namespace K3CloudInterface.Tests
{
    internal static class Reflect
    {
        /// <summary>A field of the form (the controls are private fields), by name.</summary>
        public static T Get<T>(object owner, string name)
        {
            var type = owner.GetType();
            System.Reflection.FieldInfo field = null;
            for (; field == null && type != null; type = type.BaseType)
                field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return (T)field.GetValue(owner);
        }

        /// <summary>Calls a handler of the form by name, as its control's event would.</summary>
        public static void Click(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Invoke(owner, new object[] { owner, EventArgs.Empty });
        }
    }
}
