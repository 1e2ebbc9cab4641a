using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using K3Cloud数据接口;
using Xunit;

namespace K3CloudInterface.Tests
{
    public class FormLoginTests
    {
        [Fact]
        public void AccountLoginOpensFromTheMainWindowAndOpensThePasswordChange()
        {
            string folder = Ui.NewFolder();
            Ui.Sql(Path.Combine(folder, "master.db"), "create table t_blog (skey text, svalue text); insert into t_blog values ('ɳɳyœ', 'k3data');");
            Ui.Sql(Path.Combine(folder, "k3data.db"), "create table T_ACCOUNTS (FACCTNO text, FCHN text, FIP text, FDB text); insert into T_ACCOUNTS values ('001', 'Book', '127.0.0.1', 'AIS001');");
            var handled = new HashSet<Form>();
            Exception connectError = null;
            Ui.OnDialog = dialog =>
            {
                if (!(dialog is FormLogin) || !handled.Add(dialog)) return;
                // Connecting reads t_blog through ADODB, then stops at the field whose name is hidden.
                try { Reflect.Click(dialog, "Btn_ConnectServer_Click"); }
                catch (TargetInvocationException ex) { connectError = ex.InnerException; }
            };
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                    Reflect.Click(form, "FormLoginClick");
                // A double click on the password box opens the password change.
                using (var login = new FormLogin())
                    login.GetType().GetMethod("Txb_Password_DoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, new object[] { login, EventArgs.Empty });
            });
            Assert.Contains(Ui.Dialogs, text => text.StartsWith("FormLogin:"));
            Assert.Contains(Ui.Dialogs, text => text.StartsWith("FrmChangePassWord:"));
            Assert.Contains("does not belong to table", connectError.Message);
            Assert.False(FormLogin.Default.LoginSucceeded);
        }
    }
}
