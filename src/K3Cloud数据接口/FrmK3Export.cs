using App.Records;
using FlexCell;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace K3Cloud数据接口
{
	/// <summary>
	/// Export dialog that the report handlers open without arguments: on load it runs the query they left in
	/// SessionState.PostalCode on the SQL Server login they left in SessionState.FilterCondition (built from the
	/// four server/catalog/user/password boxes), shows the rows, and the export button writes them to Excel.
	/// </summary>
	public class FrmK3Export : Form
	{
		private System.ComponentModel.IContainer components;

		private Grid exportGrid;

		private Button btnExport;

		public FrmK3Export()
		{
			components = null;
			InitializeComponent();
		}

		private void FrmK3Export_Load(object sender, EventArgs e)
		{
			try
			{
				using (SqlConnection connection = new SqlConnection(SessionState.FilterCondition))
				{
					connection.Open();
					SqlCommand command = new SqlCommand(SessionState.PostalCode, connection);
					DataTable table = new DataTable();
					table.Load(command.ExecuteReader());
					// Row 0 holds the column names and column 0 the row numbers.
					exportGrid.Rows = table.Rows.Count + 1;
					exportGrid.Cols = table.Columns.Count + 1;
					for (int j = 0; j < table.Columns.Count; j++)
					{
						exportGrid.Cell(0, j + 1).Text = table.Columns[j].ColumnName;
					}
					for (int i = 0; i < table.Rows.Count; i++)
					{
						for (int j = 0; j < table.Columns.Count; j++)
						{
							exportGrid.Cell(i + 1, j + 1).Text = Convert.ToString(table.Rows[i][j]);
						}
					}
					exportGrid.DisplayRowNumber = true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void btnExport_Click(object sender, EventArgs e)
		{
			if (exportGrid.ExportToExcel("", true, false))
			{
				MessageBox.Show("导出成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			exportGrid = new Grid();
			btnExport = new Button();
			SuspendLayout();
			exportGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			exportGrid.Location = new System.Drawing.Point(12, 12);
			exportGrid.Name = "exportGrid";
			exportGrid.Size = new System.Drawing.Size(1001, 530);
			exportGrid.TabIndex = 0;
			btnExport.Anchor = AnchorStyles.Bottom;
			btnExport.Location = new System.Drawing.Point(465, 555);
			btnExport.Name = "btnExport";
			btnExport.Size = new System.Drawing.Size(96, 26);
			btnExport.TabIndex = 1;
			btnExport.Text = "导出";
			btnExport.UseVisualStyleBackColor = true;
			btnExport.Click += btnExport_Click;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(1025, 596);
			Controls.Add(btnExport);
			Controls.Add(exportGrid);
			Name = "FrmK3Export";
			StartPosition = FormStartPosition.CenterParent;
			Text = "导出";
			Load += FrmK3Export_Load;
			ResumeLayout(false);
		}
	}
}
