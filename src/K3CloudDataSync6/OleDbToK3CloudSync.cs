namespace K3CloudDataSync6
{
    internal sealed class OleDbToK3CloudSync
    {
        /// <summary>
        /// 窗体
        /// </summary>
        public K3Cloud数据接口.MainForm Host;

        public void RunSync()
        {
            int total = 0;
            double elapsedSeconds = 0;
            System.DateTime startTime = default(System.DateTime);
            bool isValid;
            bool[] columnFound = new bool[35];

            if ((App.Records.SessionState.RowCount > 10 && App.Records.SessionState.ValidFlags[1] == false))
            {
                System.Windows.Forms.MessageBox.Show("此程序未授权，请联系开发者!", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            else
            {
                startTime = System.DateTime.Now;
                Host.Lb.Visible = true;
                Host.Lb.Text = "数据检查中...";
                Host.Txterr.Text = "";
                Host.txtlog.Text = "";
                Host.Txterr.Text = Host.Txterr.Text + "数据检查开始..." + ("!" + "!").Substring(0, 1);
                Host.Txterr.Text = Host.Txterr.Text + "数据检查开始..." + ("!" + "!").Substring(0, 1);
                Host.Txterr.Refresh();
                Host.txtlog.Text = Host.txtlog.Text + "数据检查开始..." + ("!" + "!").Substring(0, 1);
                Host.txtlog.Text = Host.txtlog.Text + "数据检查开始..." + ("!" + "!").Substring(0, 1);
                Host.txtlog.Refresh();
                isValid = true;

                Host.Lb.Refresh();
                Host.Refresh();
                using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
                {
                    connection.Open();

                    string sql = "select * from [" + App.Records.SessionState.ClientVersion + "$]";
                    System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
                    command.CommandTimeout = 0;
                    System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                    System.Data.DataTable table = new System.Data.DataTable();
                    table.Load(reader);
                    for (int i = 0; i <= table.Columns.Count - 1; i++)
                    {
                        switch (table.Columns[i].ColumnName)
                        {
                            case "会计年度": columnFound[0] = true; break;
                            case "期间": columnFound[1] = true; break;
                            case "批次": columnFound[2] = true; break;
                            case "需求类型": columnFound[3] = true; break;
                            case "物料内码": columnFound[4] = true; break;
                            case "库存组织": columnFound[5] = true; break;
                            case "数量": columnFound[6] = true; break;
                            case "计划开始日期": columnFound[7] = true; break;
                            case "计划完成日期": columnFound[8] = true; break;
                            case "采购申请单编码": columnFound[9] = true; break;
                            case "采购申请单行号": columnFound[10] = true; break;
                            case "采购订单编码": columnFound[11] = true; break;
                            case "采购订单行号": columnFound[12] = true; break;
                            case "采购申请单交货时间约束方式": columnFound[13] = true; break;
                            case "采购申请单供应提前期": columnFound[14] = true; break;
                            case "采购订单供应提前期": columnFound[15] = true; break;
                            case "供应方式": columnFound[16] = true; break;
                            case "ATP规则": columnFound[17] = true; break;
                            case "工单编码": columnFound[18] = true; break;
                            case "工单行号": columnFound[19] = true; break;
                            case "工单客户内码": columnFound[20] = true; break;
                            case "工单产品类型": columnFound[21] = true; break;
                            case "工单订单内码": columnFound[22] = true; break;
                            case "工单订单行号": columnFound[23] = true; break;
                            case "工单库存组织": columnFound[24] = true; break;
                            case "工单销售订单内码": columnFound[25] = true; break;
                            case "工单销售订单行号": columnFound[26] = true; break;
                            case "计划订单编码": columnFound[27] = true; break;
                            case "计划订单行号": columnFound[28] = true; break;
                            case "计划订单客户内码": columnFound[29] = true; break;
                            case "计划订单产品类型": columnFound[30] = true; break;
                            case "计划订单销售订单编码": columnFound[31] = true; break;
                        }
                    }
                    for (int i = 0; i <= columnFound.Length - 1; i++)
                    {
                        if (!columnFound[i])
                        {
                            switch (i)
                            {
                                case 0:
                                    Host.Txterr.Text = Host.Txterr.Text + "会计年度列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 1:
                                    Host.Txterr.Text = Host.Txterr.Text + "期间列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 2:
                                    Host.Txterr.Text = Host.Txterr.Text + "批次列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 3:
                                    Host.Txterr.Text = Host.Txterr.Text + "需求类型列不正确!输入:a$-701=采购单  b$-702=工单 c$-901=计划订单" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 4:
                                    Host.Txterr.Text = Host.Txterr.Text + "物料内码列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 5:
                                    Host.Txterr.Text = Host.Txterr.Text + "库存组织列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 6:
                                    Host.Txterr.Text = Host.Txterr.Text + "数量列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 7:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划开始日期列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 8:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划完成日期列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 9:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购申请单编码列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 10:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购申请单行号列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 11:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购订单编码列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 12:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购订单行号列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;
                                case 14:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购申请单供应提前期!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 15:
                                    Host.Txterr.Text = Host.Txterr.Text + "采购订单供应提前期不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 16:
                                    Host.Txterr.Text = Host.Txterr.Text + "供应方式!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 17:
                                    Host.Txterr.Text = Host.Txterr.Text + "ATP规则!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 18:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单编码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 19:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单行号不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 20:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单客户内码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 21:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单产品类型不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 22:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划开始日期列不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 23:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单订单内码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 24:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单销售订单内码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 25:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单销售订单行号不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 26:
                                    Host.Txterr.Text = Host.Txterr.Text + "工单库存组织不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 27:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划订单编码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 28:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划订单行号不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 29:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划订单客户内码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 30:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划订单产品类型不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;

                                case 31:
                                    Host.Txterr.Text = Host.Txterr.Text + "计划订单销售订单编码不正确!" + ("!" + "!").Substring(0, 1);
                                    isValid = false;
                                    break;
                            }
                        }
                    }

                    table.Dispose();
                    reader.Close();
                }


                if (isValid == false)
                {
                    Microsoft.VisualBasic.Interaction.MsgBox("数据检查失败!", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, "正式物料");
                    Host.Lb.Text = "";
                    Host.Lb.Refresh();
                    Host.MainTabControl.SelectedIndex = 2;
                    Host.Refresh();
                }
                else
                {
                    isValid = true;

                    if (App.Records.SessionState.IsApproved == true)
                    {
                        using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
                        {
                            connection.Open();

                            bool isMatch;
                            bool isFound;
                            string value;

                            string sql = "select * from [" + App.Records.SessionState.ClientVersion + "$] where (批次='')";
                            System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
                            System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                            Host.Lb.Text = "批次规范性检查中...";
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isMatch = K3Cloud.Integration.ErpGateway.TryLoadBill2("批次", System.Convert.ToString(reader["批次"]), System.Convert.ToString(reader["物料内码"]), App.IntSettings.IntSettings2.MaxRetryCount);
                                if (isMatch == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19547204) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508513246)]) + Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516886559);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = "select * from [" + App.Records.SessionState.ClientVersion + "$] where (库存组织='')";
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = "库存组织不存在检查中...";
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isMatch = K3Cloud.Integration.ErpGateway.TryLoadBill2("FOrgUnitID", System.Convert.ToString(reader["库存组织"]), System.Convert.ToString(reader["物料内码"]), 1);
                                if (isMatch == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(308656770 ^ 308655970) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668881438)]) + Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891448993);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = "select * from [" + App.Records.SessionState.ClientVersion + "$] where (数量='')";
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = "需求数量范围检查中...";
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadBill2("nzCount", System.Convert.ToString(reader["数量"]), System.Convert.ToString(reader["物料内码"]), 1);
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845773504)]) + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232580550);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = "select * from [" + App.Records.SessionState.ClientVersion + "$] where (计划完成日期='')";
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadBill2("拥有库存组织", System.Convert.ToString(reader["库存组织"]), System.Convert.ToString(reader["物料内码"]), App.IntSettings.IntSettings2.TimeoutSeconds);
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264229577) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549427176)]) + Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560346997);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = "select * from [" + App.Records.SessionState.ClientVersion + "$] where (计划完成日期='')";
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = "计划完成日期检查中...";
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadBill2("计划完成日期", System.Convert.ToString(reader["计划完成日期"]), System.Convert.ToString(reader["物料内码"]), App.IntSettings.IntSettings2.TimeoutSeconds);
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845408038) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247519744)]) + Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643109774);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643507337);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140708587) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557308154);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                value = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(308656770 ^ 308639978)]), Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487531456), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879493327)]));
                                if (value == "")
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626391053) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321758092)]) + Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087908184);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958273028);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770646556) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(149741408 ^ 149711760);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223411471);
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                value = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836336599)]), Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788240907), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735762832)]));
                                if (value == "")
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411224140) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136641591)]) + Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971503678);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247509430);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548836313) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(951930285 ^ 951925183);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474752305);
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36378580), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222179116)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186421371)]), App.IntSettings.IntSettings2.aurp2kQuyg);
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758619014) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411228410)]) + Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456902900);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149382967);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578887283) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824276357);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247464518);
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804368935), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908120935)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735762832)]), App.IntSettings.IntSettings2.PollIntervalMs);
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836360479) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138875266)]) + Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456930318);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            sql = Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718731556);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454465244) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140758503);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            Host.Lb.Text = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513630460);
                            Host.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                isFound = K3Cloud.Integration.ErpGateway.TryLoadInventory(reader[Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958273894)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922561494)]), reader[Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401187034)].ToString());
                                if (isFound == false)
                                {
                                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241972407) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(751647727 ^ 751694743)]) + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944630377) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74251041)]) + Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651146736);
                                    Host.Txterr.Refresh();
                                    Host.MainTabControl.SelectedIndex = 2;
                                    Host.Txterr.Focus();
                                    Host.Txterr.Select(Host.Txterr.TextLength, 0);
                                    Host.Txterr.ScrollToCaret();
                                    isValid = false;
                                }
                            }
                            reader.Close();

                            if (isValid == false)
                            {
                                Host.Lb.Text = "";
                                Host.Txterr.Text = Host.Txterr.Text + "数据检查失败!" + ("!" + "!").Substring(0, 1);
                                Host.Txterr.Refresh();
                                Microsoft.VisualBasic.Interaction.MsgBox("数据检查失败!", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, "正式物料");
                                Host.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            command.Dispose();
                        }
                    }
                    Host.TxtAbort.Text = "物料=-" + ("!" + "!").Substring(0, 1);
                    Host.MainTabControl.SelectedIndex = 1;

                    using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion))
                    {
                        connection.Open();

                        string sql = "select * from [" + App.Records.SessionState.ClientVersion + "$]";
                        sql += " where 会计年度 || 期间 || 批次  in (";
                        sql += Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787204457);
                        sql += Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138932650);
                        System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, connection);
                        System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                        System.Data.DataTable table = new System.Data.DataTable();
                        table.Load(reader);
                        total = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        if (total > 0)
                        {
                            Host.ProgressIndicator.Maximum = total;
                            Host.ProgressIndicator.Visible = true;
                            Host.Lb.Visible = true;
                        }

                        App.Records.SessionState.IsDirty = false;
                        int index = 1;
                        while (reader.Read())
                        {
                            Host.Lb.Text = "数据传输中..." + System.Convert.ToString(index) + "/" + System.Convert.ToString(total) + "条";
                            Host.Lb.Refresh();
                            Host.ProgressIndicator.Value = index;
                            Host.ProgressIndicator.Refresh();

                            if (SubmitBill(System.Convert.ToString(reader["会计年度"]), System.Convert.ToString(reader["期间"]), System.Convert.ToString(reader["批次"]), System.Convert.ToString(reader["需求类型"]), System.Convert.ToString(reader["工单编码"])) == false)
                            {
                                System.Windows.Forms.Application.DoEvents();
                                Host.Txterr.Text = Host.Txterr.Text + "第" + System.Convert.ToString(reader["序号"]) + "行数据提交失败!" + ("!" + "!").Substring(0, 1);
                                Host.Txterr.Refresh();
                            }
                            Host.Refresh();
                            index++;
                        }
                        elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Second, startTime, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                        Host.StatusLabel.Text = "数据导入完成,耗时:" + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, "0.00") + "分钟";
                        Host.ProgressIndicator.Visible = false;
                        Host.Lb.Text = "数据检查中...";
                        reader.Close();
                    }

                    elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Second, startTime, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                    Host.StatusLabel.Text = "数据处理完成:" + Microsoft.VisualBasic.Strings.Format(elapsedSeconds / 60d, "0.00") + "分钟";
                    Host.Lb.Refresh();
                }
            }
        }

        private bool SubmitBill(string year, string period, string batch, string billType, string orderNo)
        {
            Host.txtlog.Text = Host.txtlog.Text + System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129088) + batch + Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213039);

            using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion))
            {
                connection.Open();

                string sql = Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644709848);
                sql = sql + Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65405326) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718689050);
                sql = sql + Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810043816) + EscapeSql(period) + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035374304) + EscapeSql(year) + Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247464124) + EscapeSql(batch) + Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321736326) + EscapeSql(billType) + Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275180819);
                sql += Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19562548);
                System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, connection);
                System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();

                Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
                int resultType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437883)]);
                if (resultType == 1)
                {
                    string formId = Resources.StringDecoder.urBtFrITOD(564799343 ^ 564850369);
                    Newtonsoft.Json.Linq.JArray needUpdateFields = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JArray needReturnFields = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JObject returnField = new Newtonsoft.Json.Linq.JObject();
                    returnField.Add(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321774516), Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262149826));
                    needReturnFields.Add(returnField);
                    string isDeleteEntry = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15470835);
                    string subSystemId = "";
                    string isVerifyBaseDataField = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087958490);
                    string isEntryBatchFill = Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845747748);
                    string validateFlag = Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578886477);
                    string numberSearch = Resources.StringDecoder.urBtFrITOD(751647727 ^ 751647117);
                    string isAutoAdjustField = Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259705880);
                    string interationFlags = "";
                    string ignoreInterationFlag = "";
                    Newtonsoft.Json.Linq.JObject payload = new Newtonsoft.Json.Linq.JObject();
                    payload.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147126), needUpdateFields);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12473685), needReturnFields);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758617250), isDeleteEntry);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982309798), subSystemId);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74199369), isVerifyBaseDataField);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651178988), isEntryBatchFill);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217440073), validateFlag);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224897435), numberSearch);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516920307), isAutoAdjustField);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275199179), interationFlags);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217440201), ignoreInterationFlag);

                    Newtonsoft.Json.Linq.JObject model = new Newtonsoft.Json.Linq.JObject();
                    int billId = 0;
                    model.Add(Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014905998), billId);
                    if (App.Records.SessionState.Priority == 0)
                    {
                        model.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564809795), batch);
                    }
                    string periodValue = period;
                    model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591897467), periodValue);
                    Newtonsoft.Json.Linq.JObject yearRef = new Newtonsoft.Json.Linq.JObject();
                    string text = year;
                    yearRef.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086190203), text);
                    model.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307831954), yearRef);
                    Newtonsoft.Json.Linq.JObject header = new Newtonsoft.Json.Linq.JObject();
                    Newtonsoft.Json.Linq.JArray entries = new Newtonsoft.Json.Linq.JArray();
                    short rowIndex = 0;
                    while (reader.Read())
                    {
                        rowIndex++;
                        Newtonsoft.Json.Linq.JObject entry = new Newtonsoft.Json.Linq.JObject();
                        if (rowIndex == 1)
                        {
                            Newtonsoft.Json.Linq.JObject headRef1 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623791210)]);
                            headRef1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149432491), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269460019), headRef1);
                            Newtonsoft.Json.Linq.JObject headRef2 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307794152)]);
                            headRef2.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549444962), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518616897), headRef2);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144102359), Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958307710));
                            model.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308661508), headRef2);
                            Newtonsoft.Json.Linq.JObject headRef3 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853109722)]);
                            headRef3.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632109859), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9392471), headRef3);
                            Newtonsoft.Json.Linq.JObject headRef4 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718732388)]);
                            headRef4.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718681830), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549429104), headRef4);
                            Newtonsoft.Json.Linq.JObject headRef5 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506937058)]);
                            headRef5.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632109859), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845799012), headRef5);
                            Newtonsoft.Json.Linq.JObject headRef6 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845367770)]);
                            headRef6.Add(Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644714526), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952911675), headRef6);
                            Newtonsoft.Json.Linq.JObject headRef7 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889479825)]);
                            headRef7.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224898813), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487528204), headRef7);
                            Newtonsoft.Json.Linq.JObject orderRef = new Newtonsoft.Json.Linq.JObject();
                            int orderId = K3Cloud.Integration.ErpGateway.QueryFirstInt(orderNo);
                            orderRef.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275193219), orderId);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516917891), orderRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087960230), orderRef);
                            Newtonsoft.Json.Linq.JObject typeRef = new Newtonsoft.Json.Linq.JObject();
                            text = billType;
                            typeRef.Add(Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340945964), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853100590), typeRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456881866), typeRef);
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025640480)]);
                            Newtonsoft.Json.Linq.JObject headerRef1 = new Newtonsoft.Json.Linq.JObject();
                            headerRef1.Add(Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506987654), text);
                            header.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967457186), headerRef1);
                            header.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734166518), true);
                            header.Add(Resources.StringDecoder.urBtFrITOD(672908641 ^ 672862185), Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007014472));
                            text = K3Cloud.Integration.ErpGateway.FindBillNumber(year);
                            Newtonsoft.Json.Linq.JObject headerRef2 = new Newtonsoft.Json.Linq.JObject();
                            headerRef2.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355038), text);
                            header.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190037524), headerRef2);
                            Newtonsoft.Json.Linq.JObject headerRef3 = new Newtonsoft.Json.Linq.JObject();
                            headerRef3.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066785237), Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952894379));
                            header.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508561144), headerRef3);
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895256188)]);
                            Newtonsoft.Json.Linq.JObject headerRef4 = new Newtonsoft.Json.Linq.JObject();
                            headerRef4.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138886278), text);
                            header.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735764960), headerRef4);
                            header.Add(Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810030650), headRef2);
                            double headerAmount = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967471242)]);
                            header.Add(Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93305882), headerAmount);
                            bool headerFlag = true;
                            header.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836322293), headerFlag);
                            model.Add(Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314966813), header);
                            model.Add(Resources.StringDecoder.urBtFrITOD(539804118 ^ 539757256), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411210498)]));
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string fieldName = reader.GetName(i);
                                if (fieldName.Length >= 2 && fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144102639))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Length >= 2 && fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087936470))
                                {
                                    Newtonsoft.Json.Linq.JObject fieldRef = new Newtonsoft.Json.Linq.JObject();
                                    string refKey = Resources.StringDecoder.urBtFrITOD(586015962 ^ 586014934);
                                    string refValue = System.Convert.ToString(reader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                            }
                        }
                        string rowType = Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638976031);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164379034), rowType);
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591034992)]);
                        Newtonsoft.Json.Linq.JObject entryRef1 = new Newtonsoft.Json.Linq.JObject();
                        entryRef1.Add(Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891465709), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308658932), entryRef1);
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33221805)]);
                        if (text != "")
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36403002), text);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144102491), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100561869)]));
                        }
                        string entryText = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976629969)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853090120), entryText);
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275150301)]);
                        Newtonsoft.Json.Linq.JObject entryRef2 = new Newtonsoft.Json.Linq.JObject();
                        entryRef2.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757397), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908079423), entryRef2);
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518619233)]);
                        Newtonsoft.Json.Linq.JObject entryRef3 = new Newtonsoft.Json.Linq.JObject();
                        entryRef3.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651178186), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513644176), entryRef3);
                        K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936247850), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33205079)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035371780)]), App.IntSettings.IntSettings2.PollIntervalMs);
                        text = ApiModel.StringSettings.ChannelName;
                        Newtonsoft.Json.Linq.JObject channelRef = new Newtonsoft.Json.Linq.JObject();
                        channelRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695262412), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259728102), channelRef);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668892302), channelRef);
                        text = ApiModel.StringSettings.EndpointUrl;
                        Newtonsoft.Json.Linq.JObject endpointRef = new Newtonsoft.Json.Linq.JObject();
                        endpointRef.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516920441), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33176349), endpointRef);
                        text = ApiModel.StringSettings.RegionCode;
                        Newtonsoft.Json.Linq.JObject regionRef = new Newtonsoft.Json.Linq.JObject();
                        regionRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224898813), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222222832), regionRef);
                        double quantityA = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578862997)]);
                        double quantityB = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164381222)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321746404), quantityA);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612431381), quantityB);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275147977), quantityB);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845799302), quantityA);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836312865), quantityB);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066769241), quantityA);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508545110), quantityB);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437415538), quantityA);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014954998), 100);
                        double netPrice = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967471234)]) / (1d + System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136607323)]) / 100d);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33225457), netPrice);
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922519956)]);
                        if (text != "")
                        {
                            Newtonsoft.Json.Linq.JObject optionalRef = new Newtonsoft.Json.Linq.JObject();
                            optionalRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757397), text);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217425251), optionalRef);
                        }
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976625343)]);
                        Newtonsoft.Json.Linq.JObject entryRef4 = new Newtonsoft.Json.Linq.JObject();
                        entryRef4.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513664488), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551375107), entryRef4);
                        text = Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190007874);
                        Newtonsoft.Json.Linq.JObject entryRef5 = new Newtonsoft.Json.Linq.JObject();
                        entryRef5.Add(Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508634949), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982259144), entryRef5);
                        string entryMode = Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138900714);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(378943817 ^ 378992105), entryMode);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952910265), false);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604913203), quantityA);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563710774), quantityB);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138933658), quantityB);
                        double price = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36413650)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936302888), price);
                        if (price == 0d)
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518618083), true);
                        }
                        else
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651127170), false);
                        }
                        short taxPercent = System.Convert.ToInt16(reader[Resources.StringDecoder.urBtFrITOD(751647727 ^ 751637163)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446256180), taxPercent);
                        Newtonsoft.Json.Linq.JObject entryRef6 = new Newtonsoft.Json.Linq.JObject();
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891447671)]);
                        entryRef6.Add(Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971458822), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727797451), entryRef6);
                        App.Records.SessionState.Weight = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224855499)]) / (1d + System.Convert.ToInt16(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232598138)]) / 100d);
                        App.Records.SessionState.Tolerance = App.Records.SessionState.Weight * System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(672908641 ^ 672902107)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883778447), App.Records.SessionState.Weight);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217387427), App.Records.SessionState.Tolerance);
                        K3Cloud.Integration.ErpGateway.TryLoadInventory(reader[Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454484978)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824295297)]), reader[Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879449937)].ToString());
                        if (App.Records.SessionState.StartTicks != 0L)
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204031672), Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513627112));
                            entry.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604959839), reader[Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836310669)].ToString());
                            entry.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604913423), reader[Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936302204)].ToString());
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516906377), App.Records.SessionState.StartTicks);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508588357), App.Records.SessionState.EndTicks);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140757905), App.Records.SessionState.EndTicks);
                            Newtonsoft.Json.Linq.JArray links = new Newtonsoft.Json.Linq.JArray();
                            Newtonsoft.Json.Linq.JObject link = new Newtonsoft.Json.Linq.JObject();
                            LoadPrices(App.Records.SessionState.StartTicks, App.Records.SessionState.EndTicks);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375041243), App.Records.SessionState.UnitPrice);
                            link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511261300), Resources.StringDecoder.urBtFrITOD(672908641 ^ 672861169));
                            link.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516906659), Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976678143));
                            link.Add(Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895259550), App.Records.SessionState.StartTicks);
                            link.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631618834), App.Records.SessionState.EndTicks);
                            link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511261568), App.Records.SessionState.DiscountRate);
                            link.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241969459), System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36397394)]));
                            link.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836306117), App.Records.SessionState.TaxRate);
                            link.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384075078), quantityB);
                            links.Add(link);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718362230), links);
                        }
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string fieldName = reader.GetName(i);
                            if (fieldName.Length >= 2 && fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740492085))
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                            }
                            if (fieldName.Length >= 2 && fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560394339))
                            {
                                Newtonsoft.Json.Linq.JObject fieldRef = new Newtonsoft.Json.Linq.JObject();
                                string refKey = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493560);
                                string refValue = System.Convert.ToString(reader[fieldName]);
                                fieldRef[refKey] = refValue;
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                            }
                        }
                        entries.Add(entry);
                    }
                    model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883779311), entries);
                    payload.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375059771), model);
                    string json = payload.ToString(Newtonsoft.Json.Formatting.None);
                    json = json.Replace(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307829620), Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570683131));
                    string saveResult = client.Save(formId, json);
                    Newtonsoft.Json.Linq.JObject saveResponse = Newtonsoft.Json.Linq.JObject.Parse(saveResult);
                    bool isSuccess = Newtonsoft.Json.Linq.Extensions.Value<bool>(saveResponse[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241922347)][Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129550)][Resources.StringDecoder.urBtFrITOD(539804118 ^ 539806152)]);
                    if (isSuccess)
                    {
                        int savedId = Newtonsoft.Json.Linq.Extensions.Value<int>(saveResponse[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591025290)][Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553219471)]);
                        Newtonsoft.Json.Linq.JArray savedEntities = Newtonsoft.Json.Linq.JArray.Parse(saveResponse[Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549444228)][Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12470345)].ToString());
                        string billNumber = savedEntities[0][Resources.StringDecoder.urBtFrITOD(951930285 ^ 951925377)].ToString();
                        Newtonsoft.Json.Linq.JObject stepResponse = Newtonsoft.Json.Linq.JObject.Parse(client.Submit(formId, Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9383599) + billNumber + Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535321666)));
                        if (Newtonsoft.Json.Linq.Extensions.Value<bool>(stepResponse[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241922347)][Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129550)][Resources.StringDecoder.urBtFrITOD(539804118 ^ 539806152)]))
                        {
                            stepResponse = Newtonsoft.Json.Linq.JObject.Parse(client.Audit(formId, Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340947044) + billNumber + Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262127532)));
                        }
                        if (!Newtonsoft.Json.Linq.Extensions.Value<bool>(stepResponse[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241922347)][Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129550)][Resources.StringDecoder.urBtFrITOD(539804118 ^ 539806152)]))
                        {
                            Host.TxtAbort.Text = Host.TxtAbort.Text + batch + Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513662954);
                            Host.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        Host.txtlog.Text = Host.txtlog.Text + Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563694814) + savedId + Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186436061) + billNumber + Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632110369);
                        if (App.Records.SessionState.IsPosted)
                        {
                            Host.txtlog.Focus();
                            Host.txtlog.Select(Host.txtlog.TextLength, 0);
                            Host.txtlog.ScrollToCaret();
                            Host.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    Host.TxtAbort.Text = Host.TxtAbort.Text + batch + Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513662954);
                    Newtonsoft.Json.Linq.JArray errors = Newtonsoft.Json.Linq.JArray.Parse(saveResponse[Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740486177)][Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845747136)][Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623805688)].ToString());
                    string message = errors[0][Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144082593)].ToString();
                    Host.Txterr.Text = Host.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506994778) + message + Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727810493);
                    Host.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                return false;
            }
        }

        private void LoadPrices(long startTicks, long endTicks)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int resultType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213047)]);
            App.Records.SessionState.UnitPrice = 0d;
            App.Records.SessionState.DiscountRate = 0d;
            App.Records.SessionState.TaxRate = 0d;
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005605996);
                string fieldKeys = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456888754);
                string filter = Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982271164) + startTicks + Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259689274) + endTicks;
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
                query.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549168144), formId);
                query.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557273108), fieldKeys);
                query.Add(Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982296366), filter);
                query.Add(Resources.StringDecoder.urBtFrITOD(565976776 ^ 565993550), orderString);
                query.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217424551), topRowCount);
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136596901), startRow);
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624494), limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None);
                System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
                if (rows.Count == 1)
                {
                    System.Collections.Generic.List<object> row = rows[0];
                    App.Records.SessionState.UnitPrice = System.Convert.ToDouble(row[0]);
                    App.Records.SessionState.DiscountRate = System.Convert.ToDouble(row[1]);
                    App.Records.SessionState.TaxRate = System.Convert.ToDouble(row[2]);
                }
                else
                {
                    App.Records.SessionState.UnitPrice = 0d;
                    App.Records.SessionState.DiscountRate = 0d;
                    App.Records.SessionState.TaxRate = 0d;
                }
            }
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
