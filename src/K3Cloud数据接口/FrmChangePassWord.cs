/*
 * Windows Forms dialog that changes the password stored for the session's module code. The submit
 * handler opens one connection to read the stored value and compare it with the old-password box.
 * After that connection is disposed, it checks that the new and confirm boxes match, then opens a
 * second connection to write the new value. A static default instance is shared: Default creates
 * it lazily, and closing that form clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using App.Records;

namespace K3Cloud数据接口
{
    public class FrmChangePassWord : Form
    {
        /// <summary>
        /// Holds the form that Default returns. The constructor stores the first instance created,
        /// and the closed handler resets it so the next Default read builds a fresh form.
        /// </summary>
        private static FrmChangePassWord defaultInstance;
        private IContainer components;
        public FrmChangePassWord()
        {
            components = null;
            this.InitializeComponent();
            if (defaultInstance == null)
            {
                defaultInstance = this;
            }
        }

        public static FrmChangePassWord Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FrmChangePassWord();
                    // Only forms created here get this handler, so an instance supplied through
                    // the setter or the constructor stays referenced after it closes.
                    defaultInstance.FormClosed += OnDefaultFormClosed;
                }
                return defaultInstance;
            }
            set
            {
                defaultInstance = value;
            }
        }

        private static void OnDefaultFormClosed(object e, FormClosedEventArgs o)
        {
            defaultInstance = null;
        }

        private void FrmChangePassWord_Load(object e, EventArgs o)
        {
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void SubmitButton_Click(object e, EventArgs o)
        {
            SqlConnection conn;

            conn = new SqlConnection(SessionState.BarcodeValue);
            try
            {
                conn.Open();
                string sql;

                // The query text is assembled from decoded fragments around the escaped module
                // code, and the first row it returns is read below.
                sql = Resources.StringDecoder.Decode(62024) + Resources.StringDecoder.Decode(62106) + EscapeSql(SessionState.ModuleCode) + Resources.StringDecoder.Decode(62182);
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataReader dr;

                dr = cmd.ExecuteReader();
                dr.Read();
                // On a mismatch the handler warns and returns before any update, and the finally
                // block still disposes the connection.
                if (this.OldPasswordBox.Text != Convert.ToString(dr[Resources.StringDecoder.Decode(62190)]))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(65154), Resources.StringDecoder.Decode(36), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    dr.Close();
                    return;
                }
                dr.Close();
                cmd.Dispose();

            }
            finally
            {
                if (conn != null) ((IDisposable)conn).Dispose();
            }
            // This comparison runs only after the old password has passed; on a mismatch nothing
            // is written.
            if (NewPasswordBox.Text != ConfirmPasswordBox.Text)
            {
                MessageBox.Show(Resources.StringDecoder.Decode(65180), Resources.StringDecoder.Decode(36), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            conn = new SqlConnection(SessionState.BarcodeValue);
            try
            {
                conn.Open();
                string sql;

                sql = Resources.StringDecoder.Decode(65216);
                // The new password and the module code are escaped and spliced into the update
                // text between decoded fragments.
                sql = sql + EscapeSql(NewPasswordBox.Text) + Resources.StringDecoder.Decode(65296) + EscapeSql(SessionState.ModuleCode) + Resources.StringDecoder.Decode(19060);
                SqlCommand cmd = new SqlCommand(sql, conn);

                cmd.ExecuteNonQuery();

            }
            finally
            {
                if (conn != null) ((IDisposable)conn).Dispose();
            }
            // The dialog closes only when the update returned without throwing.
            this.Close();
        }

        private void ExitButton_Click(object e, EventArgs o)
        {
            this.Close();
        }


        /// <summary>
        /// 微软通用代码
        /// </summary>
        /// <param name="disposing">释放标志</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);

        }

        /// <summary>
        /// Lays out three masked text boxes with labels and two buttons, and wires their click
        /// handlers and the load handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager e = new ComponentResourceManager(typeof(FrmChangePassWord));
            this.ExitButton = new Button();
            this.SubmitButton = new Button();
            this.ConfirmPasswordBox = new TextBox();
            this.NewPasswordBox = new TextBox();
            this.ConfirmPasswordLabel = new Label();
            this.NewPasswordLabel = new Label();
            this.OldPasswordBox = new TextBox();
            this.OldPasswordLabel = new Label();
            base.SuspendLayout();
            this.ExitButton.Location = new Point(169, 153);
            this.ExitButton.Name = Resources.StringDecoder.Decode(64982);
            this.ExitButton.Size = new Size(83, 26);
            this.ExitButton.TabIndex = 15;
            this.ExitButton.Text = Resources.StringDecoder.Decode(65332);
            this.ExitButton.UseVisualStyleBackColor = true;
            this.ExitButton.Click += this.ExitButton_Click;
            this.SubmitButton.Location = new Point(43, 153);
            this.SubmitButton.Name = Resources.StringDecoder.Decode(65008);
            this.SubmitButton.Size = new Size(83, 26);
            this.SubmitButton.TabIndex = 14;
            this.SubmitButton.Text = Resources.StringDecoder.Decode(65342);
            this.SubmitButton.UseVisualStyleBackColor = true;
            this.SubmitButton.Click += this.SubmitButton_Click;
            this.ConfirmPasswordBox.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ConfirmPasswordBox.Location = new Point(117, 99);
            this.ConfirmPasswordBox.Name = Resources.StringDecoder.Decode(65360);
            this.ConfirmPasswordBox.PasswordChar = '*';
            this.ConfirmPasswordBox.Size = new Size(149, 26);
            this.ConfirmPasswordBox.TabIndex = 13;
            this.NewPasswordBox.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.NewPasswordBox.Location = new Point(117, 60);
            this.NewPasswordBox.Name = Resources.StringDecoder.Decode(65388);
            this.NewPasswordBox.PasswordChar = '*';
            this.NewPasswordBox.Size = new Size(149, 26);
            this.NewPasswordBox.TabIndex = 12;
            this.ConfirmPasswordLabel.AutoSize = true;
            this.ConfirmPasswordLabel.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ConfirmPasswordLabel.Location = new Point(7, 109);
            this.ConfirmPasswordLabel.Name = Resources.StringDecoder.Decode(64930);
            this.ConfirmPasswordLabel.Size = new Size(104, 16);
            this.ConfirmPasswordLabel.TabIndex = 11;
            this.ConfirmPasswordLabel.Text = Resources.StringDecoder.Decode(65412);
            this.NewPasswordLabel.AutoSize = true;
            this.NewPasswordLabel.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.NewPasswordLabel.Location = new Point(39, 70);
            this.NewPasswordLabel.Name = Resources.StringDecoder.Decode(65034);
            this.NewPasswordLabel.Size = new Size(72, 16);
            this.NewPasswordLabel.TabIndex = 10;
            this.NewPasswordLabel.Text = Resources.StringDecoder.Decode(65428);
            this.OldPasswordBox.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.OldPasswordBox.Location = new Point(117, 21);
            this.OldPasswordBox.Name = Resources.StringDecoder.Decode(65440);
            this.OldPasswordBox.PasswordChar = '*';
            this.OldPasswordBox.Size = new Size(149, 26);
            this.OldPasswordBox.TabIndex = 9;
            this.OldPasswordLabel.AutoSize = true;
            this.OldPasswordLabel.Font = new Font(Resources.StringDecoder.Decode(65352), 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.OldPasswordLabel.Location = new Point(39, 31);
            this.OldPasswordLabel.Name = Resources.StringDecoder.Decode(64768);
            this.OldPasswordLabel.Size = new Size(72, 16);
            this.OldPasswordLabel.TabIndex = 8;
            this.OldPasswordLabel.Text = Resources.StringDecoder.Decode(65464);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(292, 212);
            base.Controls.Add(this.ExitButton);
            base.Controls.Add(this.SubmitButton);
            base.Controls.Add(this.ConfirmPasswordBox);
            base.Controls.Add(this.NewPasswordBox);
            base.Controls.Add(this.ConfirmPasswordLabel);
            base.Controls.Add(this.NewPasswordLabel);
            base.Controls.Add(this.OldPasswordBox);
            base.Controls.Add(this.OldPasswordLabel);
            base.Icon = (Icon)e.GetObject(Resources.StringDecoder.Decode(65096));
            base.Name = Resources.StringDecoder.Decode(65476);
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Resources.StringDecoder.Decode(65514);
            base.Load += this.FrmChangePassWord_Load;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        internal Button ExitButton;

        internal Button SubmitButton;

        internal TextBox ConfirmPasswordBox;

        internal TextBox NewPasswordBox;

        internal Label ConfirmPasswordLabel;

        internal Label NewPasswordLabel;

        internal TextBox OldPasswordBox;

        internal Label OldPasswordLabel;

    }
}
