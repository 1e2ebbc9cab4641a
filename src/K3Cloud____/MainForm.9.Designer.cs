namespace K3Cloud数据接口
{
    partial class MainForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.btnConnectDB = new System.Windows.Forms.Button();
            this.Lb = new System.Windows.Forms.TextBox();
            this.txtlog = new System.Windows.Forms.TextBox();
            this.Btnend = new System.Windows.Forms.Button();
            this.StatusStrip1 = new System.Windows.Forms.StatusStrip();
            this.TSSLbl11 = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSLbl13 = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSSLbl12 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressIndicator = new System.Windows.Forms.ProgressBar();
            this.Txterr = new System.Windows.Forms.TextBox();
            this.UTimer = new System.Windows.Forms.Timer(this.components);
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.TabControl2 = new System.Windows.Forms.TabControl();
            this.TabPage1 = new System.Windows.Forms.TabPage();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.TabPage3 = new System.Windows.Forms.TabPage();
            this.TxtAbort = new System.Windows.Forms.TextBox();
            this.ADODB_Connection2 = new System.Data.OleDb.OleDbConnection();
            this.tsslbl21 = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStrip1.SuspendLayout();
            this.TabControl2.SuspendLayout();
            this.TabPage1.SuspendLayout();
            this.TabPage2.SuspendLayout();
            this.TabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnConnectDB
            // 
            this.btnConnectDB.BackColor = System.Drawing.Color.White;
            this.btnConnectDB.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnConnectDB.Location = new System.Drawing.Point(29, 354);
            this.btnConnectDB.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnConnectDB.Name = "btnConnectDB";
            this.btnConnectDB.Size = new System.Drawing.Size(63, 40);
            this.btnConnectDB.TabIndex = 3;
            this.btnConnectDB.Text = "转换";
            this.btnConnectDB.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnConnectDB.UseVisualStyleBackColor = false;
            this.btnConnectDB.Click += new System.EventHandler(this.BtnConnectDB_Click);
            // 
            // Lb
            // 
            this.Lb.AutoSize = true;
            this.Lb.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.Lb.ForeColor = System.Drawing.Color.Red;
            this.Lb.Location = new System.Drawing.Point(29, 342);
            this.Lb.Name = "Lb";
            this.Lb.Size = new System.Drawing.Size(53, 17);
            this.Lb.TabIndex = 23;
            this.Lb.Text = "作业状态：";
            this.Lb.Visible = false;
            // 
            // txtlog
            // 
            this.txtlog.BackColor = System.Drawing.SystemColors.Window;
            this.txtlog.Location = new System.Drawing.Point(29, 34);
            this.txtlog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtlog.Multiline = true;
            this.txtlog.Name = "txtlog";
            this.txtlog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtlog.Size = new System.Drawing.Size(845, 403);
            this.txtlog.TabIndex = 26;
            // 
            // Btnend
            // 
            this.Btnend.BackColor = System.Drawing.Color.White;
            this.Btnend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Btnend.Location = new System.Drawing.Point(821, 354);
            this.Btnend.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Btnend.Name = "Btnend";
            this.Btnend.Size = new System.Drawing.Size(53, 40);
            this.Btnend.TabIndex = 3;
            this.Btnend.Text = "结束";
            this.Btnend.UseVisualStyleBackColor = false;
            this.Btnend.Click += new System.EventHandler(this.Btnend_Click);
            // 
            // StatusStrip1
            // 
            this.StatusStrip1.ImageScalingSize = new System.Drawing.Size(34, 34);
            this.StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSSLbl11,
            this.TSSLbl13,
            this.StatusLabel,
            this.TSSLbl12,
            this.tsslbl21});
            this.StatusStrip1.Location = new System.Drawing.Point(0, 424);
            this.StatusStrip1.Name = "StatusStrip1";
            this.StatusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.StatusStrip1.Size = new System.Drawing.Size(925, 24);
            this.StatusStrip1.TabIndex = 28;
            // 
            // TSSLbl11
            // 
            this.TSSLbl11.Name = "TSSLbl11";
            this.TSSLbl11.Size = new System.Drawing.Size(12, 15);
            this.TSSLbl11.Text = "  ";
            // 
            // TSSLbl13
            // 
            this.TSSLbl13.Name = "TSSLbl13";
            this.TSSLbl13.Size = new System.Drawing.Size(68, 19);
            this.TSSLbl13.Text = "记录总数：";
            // 
            // StatusLabel
            // 
            this.StatusLabel.ForeColor = System.Drawing.Color.Red;
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(79, 19);
            this.StatusLabel.Text = "作业用时：";
            // 
            // TSSLbl12
            // 
            this.TSSLbl12.AutoSize = false;
            this.TSSLbl12.Name = "TSSLbl12";
            this.TSSLbl12.Size = new System.Drawing.Size(95, 19);
            this.TSSLbl12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressIndicator
            // 
            this.ProgressIndicator.Location = new System.Drawing.Point(110, 362);
            this.ProgressIndicator.Name = "ProgressIndicator";
            this.ProgressIndicator.Size = new System.Drawing.Size(690, 24);
            this.ProgressIndicator.TabIndex = 27;
            this.ProgressIndicator.Visible = false;
            // 
            // Txterr
            // 
            this.Txterr.BackColor = System.Drawing.SystemColors.Window;
            this.Txterr.Location = new System.Drawing.Point(-7, 0);
            this.Txterr.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Txterr.Multiline = true;
            this.Txterr.Name = "Txterr";
            this.Txterr.ReadOnly = true;
            this.Txterr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Txterr.Size = new System.Drawing.Size(896, 352);
            this.Txterr.TabIndex = 30;
            // 
            // UTimer
            // 
            this.UTimer.Interval = 1000;
            this.UTimer.Tick += new System.EventHandler(this.UTimer_Tick);
            // 
            // ToolTip1
            // 
            this.ToolTip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.ToolTip1.ForeColor = System.Drawing.Color.Red;
            this.ToolTip1.SetToolTip(this.Btnend, "系统在【程序日志】中给予提示！");
            this.ToolTip1.SetToolTip(this.Txterr, "出现错误的话，错误在这里报告数据库或抓取网页出错！");
            this.ToolTip1.SetToolTip(this.btnConnectDB, "打开数据库！");
            this.ToolTip1.SetToolTip(this.ProgressIndicator, "数据转换进度");
            // 
            // TabControl2
            // 
            this.TabControl2.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.TabControl2.Controls.Add(this.TabPage1);
            this.TabControl2.Controls.Add(this.TabPage2);
            this.TabControl2.Controls.Add(this.TabPage3);
            this.TabControl2.Location = new System.Drawing.Point(4, 4);
            this.TabControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabControl2.Name = "TabControl2";
            this.TabControl2.SelectedIndex = 0;
            this.TabControl2.Size = new System.Drawing.Size(921, 428);
            this.TabControl2.TabIndex = 31;
            // 
            // TabPage1
            // 
            this.TabPage1.Controls.Add(this.txtlog);
            this.TabPage1.Controls.Add(this.btnConnectDB);
            this.TabPage1.Controls.Add(this.ProgressIndicator);
            this.TabPage1.Controls.Add(this.Btnend);
            this.TabPage1.Controls.Add(this.Lb);
            this.TabPage1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.TabPage1.Location = new System.Drawing.Point(4, 4);
            this.TabPage1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage1.Name = "TabPage1";
            this.TabPage1.Padding = new System.Windows.Forms.Padding(4);
            this.TabPage1.Size = new System.Drawing.Size(913, 400);
            this.TabPage1.TabIndex = 0;
            this.TabPage1.Text = "程序日志";
            this.TabPage1.UseVisualStyleBackColor = true;
            // 
            // TabPage2
            // 
            this.TabPage2.Controls.Add(this.Txterr);
            this.TabPage2.Location = new System.Drawing.Point(4, 4);
            this.TabPage2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage2.Size = new System.Drawing.Size(913, 400);
            this.TabPage2.TabIndex = 1;
            this.TabPage2.Text = "错误报告";
            this.TabPage2.UseVisualStyleBackColor = true;
            // 
            // TabPage3
            // 
            this.TabPage3.Controls.Add(this.TxtAbort);
            this.TabPage3.Location = new System.Drawing.Point(4, 4);
            this.TabPage3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage3.Name = "TabPage3";
            this.TabPage3.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TabPage3.Size = new System.Drawing.Size(913, 400);
            this.TabPage3.TabIndex = 2;
            this.TabPage3.Text = "转换终止表";
            this.TabPage3.UseVisualStyleBackColor = true;
            // 
            // TxtAbort
            // 
            this.TxtAbort.BackColor = System.Drawing.SystemColors.Window;
            this.TxtAbort.Location = new System.Drawing.Point(0, 0);
            this.TxtAbort.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TxtAbort.Multiline = true;
            this.TxtAbort.Name = "TxtAbort";
            this.TxtAbort.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TxtAbort.Size = new System.Drawing.Size(896, 352);
            this.TxtAbort.TabIndex = 31;
            // 
            // tsslbl21
            // 
            this.tsslbl21.Name = "tsslbl21";
            this.tsslbl21.Size = new System.Drawing.Size(0, 19);
            // 
            // MainForm
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(925, 448);
            this.Controls.Add(this.TabControl2);
            this.Controls.Add(this.StatusStrip1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "K3Cloud数据接口";
            this.StatusStrip1.ResumeLayout(false);
            this.StatusStrip1.PerformLayout();
            this.TabControl2.ResumeLayout(false);
            this.TabPage1.ResumeLayout(false);
            this.TabPage1.PerformLayout();
            this.TabPage2.ResumeLayout(false);
            this.TabPage2.PerformLayout();
            this.TabPage3.ResumeLayout(false);
            this.TabPage3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnConnectDB;
        private System.Windows.Forms.Button Btnend;
        private System.Windows.Forms.StatusStrip StatusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl11;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl13;
        private System.Windows.Forms.ToolStripStatusLabel TSSLbl12;
        private System.Windows.Forms.Timer UTimer;
        private System.Windows.Forms.ToolTip ToolTip1;
        public System.Windows.Forms.TabPage TabPage2;
        private System.Windows.Forms.TabPage TabPage3;
        private System.Data.OleDb.OleDbConnection ADODB_Connection2;
        private System.Windows.Forms.ToolStripStatusLabel tsslbl21;
    }
}
