/*
 * Shows a dialog with ten flag checkboxes and ten text fields, fills them from the first row read
 * from a database in the working directory, and on OK writes them back. The constructor opens an
 * OLE DB connection, runs a decoded query and copies named columns onto the controls. OK copies
 * the checkbox states into FlagSettings2 statics, builds a command from decoded fragments, the
 * boolean values and quote-doubled text, and runs it. It then sets SessionState.Cancelled to false
 * and closes; Cancel sets it to true and closes. The static Default property hands out one shared
 * instance, which is cleared when a Default-created form closes.
 */
using App.FlagSettings;
using App.Records;
using Resources;
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;

namespace  K3Cloud数据接口
{
	public class FrmDefFlex : Form
	{
		/// <summary>
		/// Shared instance behind Default; the first constructed form stores itself here if the
		/// field is empty, and OnDefaultFormClosed resets it to null.
		/// </summary>
		private static FrmDefFlex defaultInstance;

		private System.ComponentModel.IContainer components;

		private CheckBox chkEnableAudit;

		private CheckBox chkEnableCache;

		private CheckBox chkEnableTrace;

		private CheckBox chkAllowRetry;

		private CheckBox chkUseProxy;

		private CheckBox chkVerifySsl;

		private CheckBox chkSkipValidation;

		private CheckBox chkShowHints;

		private CheckBox chkKeepAlive;

		private CheckBox chkCompressPayload;

		private TextBox txtValue1;

		private TextBox txtValue2;

		private TextBox txtValue3;

		private TextBox txtValue4;

		private TextBox txtValue5;

		private TextBox txtValue6;

		private TextBox txtValue7;

		private TextBox txtValue8;

		private TextBox txtValue9;

		private TextBox txtValue10;

		private Label lblShow;

		private Label lblValue;

		private Button btnOk;

		private Button btnCancel;

		public static FrmDefFlex Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new FrmDefFlex();
					// The close handler is attached only here, so an instance stored by the
					// constructor or the setter is not subscribed.
					defaultInstance.FormClosed += OnDefaultFormClosed;
				}
				return defaultInstance;
			}
			set
			{
				defaultInstance = value;
			}
		}

		public FrmDefFlex()
		{
			components = null;
			// This must run before the loading below, because it creates every control that the
			// loading assigns.
			InitializeComponent();
			if (defaultInstance == null)
			{
				defaultInstance = this;
			}
			// The database path follows the process working directory rather than the executable
			// folder, so changing the directory first changes which file is read.
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(-1461891257 ^ -1461975581) + currentDirectory + StringDecoder.Decode(-908130927 ^ -908177771);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string commandText = StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895225738);
				OleDbCommand oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// Only the first row is used, and the result of Read is not checked; with no rows,
				// the column lookups below throw InvalidOperationException.
				oleDbDataReader.Read();
				// Convert.ToBoolean accepts a bool, a number (any nonzero value gives true) or a
				// "True"/"False" string; a DBNull column throws InvalidCastException.
				chkEnableAudit.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136534115)]);
				chkEnableCache.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(586015962 ^ 585936714)]);
				chkEnableTrace.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(-1576200930 >> 6 ^ -24543248)]);
				chkAllowRetry.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(-74199989 ^ -74283021)]);
				chkUseProxy.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(unchecked(-(247494372)) ^ -247545136)]);
				chkVerifySsl.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(1411227564 ^ 1411175500)]);
				chkSkipValidation.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144164673)]);
				chkShowHints.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(-553220053 ^ -553139165)]);
				chkKeepAlive.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275113851)]);
				chkCompressPayload.Checked = Convert.ToBoolean(oleDbDataReader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643099450)]);
				// ToString turns a DBNull column into an empty string, so a missing value shows as
				// an empty box instead of throwing.
				txtValue1.Text = oleDbDataReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005694500)].ToString();
				txtValue2.Text = oleDbDataReader[StringDecoder.Decode(1824279551 ^ 1824327583)].ToString();
				txtValue3.Text = oleDbDataReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005694492)].ToString();
				txtValue4.Text = oleDbDataReader[StringDecoder.Decode(unchecked(-(247494372)) ^ -247544444)].ToString();
				txtValue5.Text = oleDbDataReader[StringDecoder.Decode(1295153676 ^ 1295201976)].ToString();
				txtValue6.Text = oleDbDataReader[StringDecoder.Decode(1604961519 ^ 1604880447)].ToString();
				txtValue7.Text = oleDbDataReader[StringDecoder.Decode(-1529850518 >> 1 ^ -764844455)].ToString();
				txtValue8.Text = oleDbDataReader[StringDecoder.Decode(-549623992 << 4 ^ -203998840)].ToString();
				txtValue9.Text = oleDbDataReader[StringDecoder.Decode(1889502137 ^ 1889455773)].ToString();
				txtValue10.Text = oleDbDataReader[StringDecoder.Decode(-140707255 ^ -140658935)].ToString();
			}
		}

		private static void OnDefaultFormClosed(object sender, FormClosedEventArgs e)
		{
			// Clearing the field makes the next Default access build a new form instead of
			// returning this closed one.
			defaultInstance = null;
		}

		private static string EscapeSqlText(string value)
		{
			// Doubles each single quote so the text can sit inside a quoted SQL literal, e.g.
			// O'Neil becomes O''Neil; null is returned as is and adds nothing when concatenated.
			return value == null ? value : value.Replace("'", "''");
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The statics are set before the database write, so they keep the new values even if
			// the write below throws.
			FlagSettings2.EnableAudit = chkEnableAudit.Checked;
			FlagSettings2.EnableCache = chkEnableCache.Checked;
			FlagSettings2.EnableTrace = chkEnableTrace.Checked;
			FlagSettings2.AllowRetry = chkAllowRetry.Checked;
			FlagSettings2.UseProxy = chkUseProxy.Checked;
			FlagSettings2.VerifySsl = chkVerifySsl.Checked;
			FlagSettings2.SkipValidation = chkSkipValidation.Checked;
			FlagSettings2.ShowHints = chkShowHints.Checked;
			FlagSettings2.KeepAlive = chkKeepAlive.Checked;
			FlagSettings2.CompressPayload = chkCompressPayload.Checked;
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883876007) + currentDirectory + StringDecoder.Decode(420268606 << 5 ^ 563612868);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				// Each bool concatenates as "True" or "False"; the fragments take the ten checkbox
				// values, then the ten escaped text values, in control order.
				string str = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639009407) + chkEnableAudit.Checked + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591077110) + chkEnableCache.Checked + StringDecoder.Decode(-1461891257 ^ -1461976341) + chkEnableTrace.Checked + StringDecoder.Decode(-599119846 ^ -148132951 ^ 727764597) + chkAllowRetry.Checked + StringDecoder.Decode(446273902 ^ 446223502) + chkUseProxy.Checked + StringDecoder.Decode(-1576200930 >> 6 ^ -24544850) + chkVerifySsl.Checked + StringDecoder.Decode(unchecked(-(643147530)) ^ -643098910) + chkSkipValidation.Checked + StringDecoder.Decode(1050486580 ^ 1050437914) + chkShowHints.Checked + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639010155) + chkKeepAlive.Checked + StringDecoder.Decode(1879443545 ^ 1879524923) + chkCompressPayload.Checked + StringDecoder.Decode(-1461891257 ^ -1461976773) + EscapeSqlText(txtValue1.Text) + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551315115) + EscapeSqlText(txtValue2.Text) + StringDecoder.Decode(308656770 ^ 308606020) + EscapeSqlText(txtValue3.Text) + StringDecoder.Decode(420268606 << 5 ^ 563611948) + EscapeSqlText(txtValue4.Text) + StringDecoder.Decode(-74199989 ^ -74284199) + EscapeSqlText(txtValue5.Text) + StringDecoder.Decode(1411227564 ^ 1411174548) + EscapeSqlText(txtValue6.Text) + StringDecoder.Decode(-1770644296 ^ -1770564634) + EscapeSqlText(txtValue7.Text) + StringDecoder.Decode(437428798 ^ 437513658) + EscapeSqlText(txtValue8.Text) + StringDecoder.Decode(-976626665 ^ -976710723) + EscapeSqlText(txtValue9.Text) + StringDecoder.Decode(-810081490 ^ -810128130) + EscapeSqlText(txtValue10.Text) + StringDecoder.Decode(1508635977 ^ 1508622141);
				OleDbCommand oleDbCommand = new OleDbCommand(str, oleDbConnection);
				// The affected-row count is discarded, so a command that matches no row passes
				// silently.
				oleDbCommand.ExecuteNonQuery();
			}
			// Reached only after a successful write; an exception leaves Cancelled unchanged and
			// the form open.
			SessionState.Cancelled = false;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Callers read SessionState.Cancelled after the form closes to tell which button ended
			// it.
			SessionState.Cancelled = true;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			// components is set to null in the constructor and never assigned, so only the base
			// disposal does any work here.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out checkboxes at x=22 and text boxes at x=135, with rows about 22 pixels apart,
		/// and wires the OK and Cancel click handlers; every caption and name comes from
		/// StringDecoder.
		/// </summary>
		private void InitializeComponent()
		{
			chkEnableAudit = new CheckBox();
			chkEnableCache = new CheckBox();
			chkEnableTrace = new CheckBox();
			chkAllowRetry = new CheckBox();
			chkUseProxy = new CheckBox();
			chkVerifySsl = new CheckBox();
			chkSkipValidation = new CheckBox();
			chkShowHints = new CheckBox();
			chkKeepAlive = new CheckBox();
			chkCompressPayload = new CheckBox();
			txtValue1 = new TextBox();
			txtValue2 = new TextBox();
			txtValue3 = new TextBox();
			txtValue4 = new TextBox();
			txtValue5 = new TextBox();
			txtValue6 = new TextBox();
			txtValue7 = new TextBox();
			txtValue8 = new TextBox();
			txtValue9 = new TextBox();
			txtValue10 = new TextBox();
			lblShow = new Label();
			lblValue = new Label();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			chkEnableAudit.AutoSize = true;
			chkEnableAudit.Location = new System.Drawing.Point(22, 24);
			chkEnableAudit.Name = StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218814396);
			chkEnableAudit.Size = new System.Drawing.Size(72, 16);
			chkEnableAudit.TabIndex = 0;
			chkEnableAudit.Text = StringDecoder.Decode(-976626665 ^ -976709781);
			chkEnableAudit.UseVisualStyleBackColor = true;
			chkEnableCache.AutoSize = true;
			chkEnableCache.Location = new System.Drawing.Point(22, 46);
			chkEnableCache.Name = StringDecoder.Decode(1897733698 << 4 ^ 298890284);
			chkEnableCache.Size = new System.Drawing.Size(72, 16);
			chkEnableCache.TabIndex = 1;
			chkEnableCache.Text = StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149484343);
			chkEnableCache.UseVisualStyleBackColor = true;
			chkEnableTrace.AutoSize = true;
			chkEnableTrace.Location = new System.Drawing.Point(22, 68);
			chkEnableTrace.Name = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718637772);
			chkEnableTrace.Size = new System.Drawing.Size(72, 16);
			chkEnableTrace.TabIndex = 2;
			chkEnableTrace.Text = StringDecoder.Decode(-891464673 ^ -891543621);
			chkEnableTrace.UseVisualStyleBackColor = true;
			chkAllowRetry.AutoSize = true;
			chkAllowRetry.Location = new System.Drawing.Point(22, 90);
			chkAllowRetry.Name = StringDecoder.Decode(437428798 ^ 437514758);
			chkAllowRetry.Size = new System.Drawing.Size(72, 16);
			chkAllowRetry.TabIndex = 3;
			chkAllowRetry.Text = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005693400);
			chkAllowRetry.UseVisualStyleBackColor = true;
			chkUseProxy.AutoSize = true;
			chkUseProxy.Location = new System.Drawing.Point(22, 112);
			chkUseProxy.Name = StringDecoder.Decode(-549623992 << 4 ^ -204004146);
			chkUseProxy.Size = new System.Drawing.Size(72, 16);
			chkUseProxy.TabIndex = 4;
			chkUseProxy.Text = StringDecoder.Decode(437428798 ^ 437512690);
			chkUseProxy.UseVisualStyleBackColor = true;
			chkVerifySsl.AutoSize = true;
			chkVerifySsl.Location = new System.Drawing.Point(22, 134);
			chkVerifySsl.Name = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100600537);
			chkVerifySsl.Size = new System.Drawing.Size(72, 16);
			chkVerifySsl.TabIndex = 5;
			chkVerifySsl.Text = StringDecoder.Decode(672908641 ^ 672829057);
			chkVerifySsl.UseVisualStyleBackColor = true;
			chkSkipValidation.AutoSize = true;
			chkSkipValidation.Location = new System.Drawing.Point(22, 156);
			chkSkipValidation.Name = StringDecoder.Decode(990159936 >> 6 ^ 15549163);
			chkSkipValidation.Size = new System.Drawing.Size(72, 16);
			chkSkipValidation.TabIndex = 6;
			chkSkipValidation.Text = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262214532);
			chkSkipValidation.UseVisualStyleBackColor = true;
			chkShowHints.AutoSize = true;
			chkShowHints.Location = new System.Drawing.Point(22, 178);
			chkShowHints.Name = StringDecoder.Decode(unchecked(-(718374578)) ^ -718329378);
			chkShowHints.Size = new System.Drawing.Size(72, 16);
			chkShowHints.TabIndex = 7;
			chkShowHints.Text = StringDecoder.Decode(-459297281 ^ -459349513);
			chkShowHints.UseVisualStyleBackColor = true;
			chkKeepAlive.AutoSize = true;
			chkKeepAlive.Location = new System.Drawing.Point(22, 200);
			chkKeepAlive.Name = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551319725);
			chkKeepAlive.Size = new System.Drawing.Size(72, 16);
			chkKeepAlive.TabIndex = 8;
			chkKeepAlive.Text = StringDecoder.Decode(-9192908 >> 6 ^ -228620);
			chkKeepAlive.UseVisualStyleBackColor = true;
			chkCompressPayload.AutoSize = true;
			chkCompressPayload.Location = new System.Drawing.Point(22, 222);
			chkCompressPayload.Name = StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36331352);
			chkCompressPayload.Size = new System.Drawing.Size(72, 16);
			chkCompressPayload.TabIndex = 9;
			chkCompressPayload.Text = StringDecoder.Decode(unchecked(-(718374578)) ^ -718326402);
			chkCompressPayload.UseVisualStyleBackColor = true;
			txtValue1.Location = new System.Drawing.Point(135, 26);
			txtValue1.Name = StringDecoder.Decode(-15295715 ^ -15217719);
			txtValue1.Size = new System.Drawing.Size(132, 21);
			txtValue1.TabIndex = 10;
			txtValue1.Text = StringDecoder.Decode(1314915865 ^ 1314999653);
			txtValue2.Location = new System.Drawing.Point(135, 48);
			txtValue2.Name = StringDecoder.Decode(-976626665 ^ -976712449);
			txtValue2.Size = new System.Drawing.Size(132, 21);
			txtValue2.TabIndex = 11;
			txtValue2.Text = StringDecoder.Decode(565976776 ^ 566056280);
			txtValue3.Location = new System.Drawing.Point(135, 68);
			txtValue3.Name = StringDecoder.Decode(-1066751833 ^ -1066665893);
			txtValue3.Size = new System.Drawing.Size(132, 21);
			txtValue3.TabIndex = 12;
			txtValue3.Text = StringDecoder.Decode(-1770644296 ^ -1770563812);
			txtValue4.Location = new System.Drawing.Point(135, 90);
			txtValue4.Name = StringDecoder.Decode(1897733698 << 4 ^ 298890544);
			txtValue4.Size = new System.Drawing.Size(132, 21);
			txtValue4.TabIndex = 13;
			txtValue4.Text = StringDecoder.Decode(300211582 >> 5 ^ 9334099);
			txtValue5.Location = new System.Drawing.Point(135, 112);
			txtValue5.Name = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718638030);
			txtValue5.Size = new System.Drawing.Size(132, 21);
			txtValue5.TabIndex = 14;
			txtValue5.Text = StringDecoder.Decode(-1549443950 ^ -1549527202);
			txtValue6.Location = new System.Drawing.Point(135, 134);
			txtValue6.Name = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222699884);
			txtValue6.Size = new System.Drawing.Size(132, 21);
			txtValue6.TabIndex = 15;
			txtValue6.Text = StringDecoder.Decode(751647727 ^ 751595535);
			txtValue7.Location = new System.Drawing.Point(135, 156);
			txtValue7.Name = StringDecoder.Decode(1612404971 ^ 1612319143);
			txtValue7.Size = new System.Drawing.Size(132, 21);
			txtValue7.TabIndex = 16;
			txtValue7.Text = StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275115155);
			txtValue8.Location = new System.Drawing.Point(135, 176);
			txtValue8.Name = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718637962);
			txtValue8.Size = new System.Drawing.Size(132, 21);
			txtValue8.TabIndex = 17;
			txtValue8.Text = StringDecoder.Decode(420268606 << 5 ^ 563612616);
			txtValue9.Location = new System.Drawing.Point(135, 198);
			txtValue9.Name = StringDecoder.Decode(-549623992 << 4 ^ -204003852);
			txtValue9.Size = new System.Drawing.Size(132, 21);
			txtValue9.TabIndex = 18;
			txtValue9.Text = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535271648);
			txtValue10.Location = new System.Drawing.Point(135, 221);
			txtValue10.Name = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138832130);
			txtValue10.Size = new System.Drawing.Size(132, 21);
			txtValue10.TabIndex = 19;
			txtValue10.Text = StringDecoder.Decode(-1461891257 ^ -1461976201);
			lblShow.AutoSize = true;
			lblShow.Location = new System.Drawing.Point(20, 9);
			lblShow.Name = StringDecoder.Decode(-1014904730 ^ -1014988580);
			lblShow.Size = new System.Drawing.Size(29, 12);
			lblShow.TabIndex = 20;
			lblShow.Text = StringDecoder.Decode(1456900792 ^ 1456986918);
			lblValue.AutoSize = true;
			lblValue.Location = new System.Drawing.Point(133, 9);
			lblValue.Name = StringDecoder.Decode(586015962 ^ 585938300);
			lblValue.Size = new System.Drawing.Size(53, 12);
			lblValue.TabIndex = 21;
			lblValue.Text = StringDecoder.Decode(-1482642865 ^ -1482556423);
			btnOk.Location = new System.Drawing.Point(29, 254);
			btnOk.Name = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718745370);
			btnOk.Size = new System.Drawing.Size(96, 26);
			btnOk.TabIndex = 22;
			btnOk.Text = StringDecoder.Decode(-570659787 ^ -570606089);
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += btnOk_Click;
			btnCancel.Location = new System.Drawing.Point(171, 253);
			btnCancel.Name = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735761104);
			btnCancel.Size = new System.Drawing.Size(96, 26);
			btnCancel.TabIndex = 23;
			btnCancel.Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035385466);
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(307, 291);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(lblValue);
			Controls.Add(lblShow);
			Controls.Add(txtValue10);
			Controls.Add(txtValue9);
			Controls.Add(txtValue8);
			Controls.Add(txtValue7);
			Controls.Add(txtValue6);
			Controls.Add(txtValue5);
			Controls.Add(txtValue4);
			Controls.Add(txtValue3);
			Controls.Add(txtValue2);
			Controls.Add(txtValue1);
			Controls.Add(chkCompressPayload);
			Controls.Add(chkKeepAlive);
			Controls.Add(chkShowHints);
			Controls.Add(chkSkipValidation);
			Controls.Add(chkVerifySsl);
			Controls.Add(chkUseProxy);
			Controls.Add(chkAllowRetry);
			Controls.Add(chkEnableTrace);
			Controls.Add(chkEnableCache);
			Controls.Add(chkEnableAudit);
			Name = StringDecoder.Decode(-891464673 ^ -891550251);
			StartPosition = FormStartPosition.CenterScreen;
			Text = StringDecoder.Decode(271989741 << 2 ^ 1088011862);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
