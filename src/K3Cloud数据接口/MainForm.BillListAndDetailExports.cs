/*
 * Two click handlers on MainForm each export a date-bounded bill query from the K3Cloud Web API to
 * an Excel file through the form's resultGrid. Each builds a fresh K3CloudApiClient from
 * App.Records.SessionState.ServerUrl and validates the login with the stored credentials. It
 * continues only when the parsed response code equals 1. It then packs seven fields, one built
 * from CompanyId and the StartDatePicker and EndDatePicker dates, into a JSON object, runs
 * ExecuteBillQuery, and writes the returned rows under a header row before exporting. The two
 * handlers share resultGrid and the session state, and differ in the keys passed to
 * Resources.StringDecoder.urBtFrITOD and in how row values are placed in columns 19 to 25; nothing
 * here catches exceptions, so network, parse or cast failures leave the handler.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handler for the bill list export. The login is checked again on every click instead of
        /// reusing a client, so each export costs one login round trip before the query.
        /// </summary>
        void OnExportBillListClick(System.Object e, System.EventArgs o)
        {
        // The client is local to this call and its address is read from SessionState each time, so
        // a changed ServerUrl takes effect on the next click.
        Kingdee.BOS.WebApi.Client.K3CloudApiClient api = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
        // ValidateLogin returns the server response as a string; JObject.Parse on the next line
        // throws if that string is not a JSON object.
        var result = api.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
        Newtonsoft.Json.Linq.JObject jr = Newtonsoft.Json.Linq.JObject.Parse(result);//解析返回结果
        // The field named by the key's string is read as an int; only the value 1 leads to the
        // query, and any other code goes to the message box in the else branch.
        int intCode = jr[Resources.StringDecoder.urBtFrITOD(446273902 ^ 446274424)].Value<int>();//解析result成对象
        //如果返回是1 登陆成功，否则显示返回错误信息
        if (intCode == 1)
        {
            string order_no = Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836329739);
            string cost = Resources.StringDecoder.urBtFrITOD(539804118 ^ 539923220);
            // simph joins fixed text with CompanyId and both picker dates; .Date drops the time of
            // day, and ToShortDateString formats with the current culture, so the text sent
            // depends on the machine's regional settings.
            string simph = Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1383847472) + App.Records.SessionState.CompanyId + Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788192643) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623869682) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19530704);
            string remark = Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643158460);
            // total, lot and type are added as integer zeros, so they serialize as JSON numbers,
            // not strings.
            int total = 0;
            int lot = 0;
            int type = 0;
			
			
            // Property names come from Resources.StringDecoder.urBtFrITOD; JObject.Add throws
            // ArgumentException if two calls return the same name.
            Newtonsoft.Json.Linq.JObject jsonObject = new Newtonsoft.Json.Linq.JObject();
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889533437), order_no);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624372), cost);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437443668), simph);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425420400), remark);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149725632), total);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553191791), lot);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025684622), type);
            // Formatting.None writes the object on one line without indentation; P is the only
            // argument ExecuteBillQuery receives.
            string P = jsonObject.ToString(Newtonsoft.Json.Formatting.None);
            //调用ExecuteBillQuery查询数据
            List<List<object>> result0 = api.ExecuteBillQuery(P);
            //创建Grid
            resultGrid.Rows = result0.Count + 1;
            // Row 0 holds the headers, so Rows is the result count plus one: 3 returned rows give
            // Rows = 4 with data in rows 1 to 3, and an empty result leaves only the header row,
            // which is still exported. With 26 columns the indexes run 0 to 25, and the loop
            // starts at column 1.
            resultGrid.Cols = 26;
            //将data绑定到Grid
            if (result0.Count > 0)
            {
                // Indexes up to 23 are read, so every returned row needs at least 24 elements; a
                // shorter row throws ArgumentOutOfRangeException.
                for (int i = 0; i < result0.Count; i++)
                {
                    var ret = result0[i];
                    // A (string) cast passes null through but throws InvalidCastException for any
                    // non-string value, while Convert.ToString formats numbers and turns null into
                    // an empty string.
                    resultGrid.Cell(i + 1, 1).Text = (string)ret[0];
                    // Convert.ToDateTime turns null into DateTime.MinValue and parses strings with
                    // the current culture; only the date part is shown.
                    resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(ret[1]).ToShortDateString();
                    resultGrid.Cell(i + 1, 3).Text = (string)ret[2];
                    resultGrid.Cell(i + 1, 4).Text = (string)ret[3];
                    resultGrid.Cell(i + 1, 5).Text = (string)ret[4];
                    resultGrid.Cell(i + 1, 6).Text = Convert.ToString(ret[5]);
                    resultGrid.Cell(i + 1, 7).Text = (string)ret[6];
                    resultGrid.Cell(i + 1, 8).Text = (string)ret[7];
                    resultGrid.Cell(i + 1, 9).Text = Convert.ToString(ret[8]);
                    // ret[9] to ret[11] and ret[14] call ToString() directly, so a null at any of
                    // these positions throws NullReferenceException.
                    resultGrid.Cell(i + 1, 10).Text = ret[9].ToString();
                    resultGrid.Cell(i + 1, 11).Text = ret[10].ToString();
                    resultGrid.Cell(i + 1, 12).Text = ret[11].ToString();
                    resultGrid.Cell(i + 1, 13).Text = Convert.ToString(ret[12]);
                    resultGrid.Cell(i + 1, 14).Text = (string)ret[13];
                    resultGrid.Cell(i + 1, 15).Text = ret[14].ToString();
                    resultGrid.Cell(i + 1, 16).Text = (string)ret[15];
                    resultGrid.Cell(i + 1, 17).Text = (string)ret[16];
                    resultGrid.Cell(i + 1, 18).Text = Convert.ToString(ret[17]);
                    // Columns 1 to 18 hold ret[0] to ret[17] (column = index + 1); from here the
                    // column is index + 2, e.g. ret[23] lands in column 25. Column 19 gets a
                    // header and a format below but no data in this handler.
                    resultGrid.Cell(i + 1, 20).Text = Convert.ToString(ret[18]);
                    resultGrid.Cell(i + 1, 21).Text = Convert.ToString(ret[19]);
                    resultGrid.Cell(i + 1, 22).Text = Convert.ToString(ret[20]);
                    resultGrid.Cell(i + 1, 23).Text = Convert.ToString(ret[21]);
                    resultGrid.Cell(i + 1, 24).Text = Convert.ToString(ret[22]);
                    resultGrid.Cell(i + 1, 25).Text = Convert.ToString(ret[23]);
                }
            }

            
            // Headers go into row 0, which the loop never writes, so setting them after the data
            // overwrites no values.
            resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570618053);
            resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549454838);
            resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548860453);
            resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120620725);
            resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560347965);
            resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65451874);
            // Columns 6, 9, 10, 11, 12, 19, 23 and 25 get an Integer mask with DecimalLength 6, 2,
            // 0, 6, 2, 0, 4 and 0 respectively, all with General alignment; this handler sets no
            // format on the other columns.
            resultGrid.Column(6).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(6).DecimalLength = 6;
            resultGrid.Column(6).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222198998);
            resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025696588);
            resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631594194);
            resultGrid.Column(9).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(9).DecimalLength = 2;
            resultGrid.Column(9).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74193649);
            resultGrid.Column(10).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(10).DecimalLength = 0;
            resultGrid.Column(10).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833293505);
            resultGrid.Column(11).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(11).DecimalLength = 6;
            resultGrid.Column(11).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222215458);
            resultGrid.Column(12).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(12).DecimalLength = 2;
            resultGrid.Column(12).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140733281);
            resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9385427);
            resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889529159);
            resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651134938);
            resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050511388);
            resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -150384);
            resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560395237);
            resultGrid.Column(19).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(19).DecimalLength = 0;
            resultGrid.Column(19).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204032478);
            resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632115261);
            resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1315005699);
            resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222820636);
            resultGrid.Column(23).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(23).DecimalLength = 4;
            resultGrid.Column(23).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591966019);
            resultGrid.Cell(0, 25).Text = Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262126384);
            resultGrid.Column(25).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(25).DecimalLength = 0;
            resultGrid.Column(25).Alignment = FlexCell.AlignmentEnum.General;
            // Row numbering is switched on after the grid is filled and before the export.
            resultGrid.DisplayRowNumber = true;
            // ExportToExcel gets a fixed file name from Resources.StringDecoder.urBtFrITOD and two
            // flags; the confirmation box appears only when it returns true, and a false result
            // ends the handler without a message.
            if (resultGrid.ExportToExcel(Resources.StringDecoder.urBtFrITOD(564811598 ^ 580164813), true, false))
            {
               System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(245029868 ^ 245273006), Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080017), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }
        else
        {
           // Reached for any login code other than 1; the text is fixed, so the server's own
           // message in jr is not shown.
           System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853076142), Resources.StringDecoder.urBtFrITOD(565976776 ^ 565976812), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
        }

        /// <summary>
        /// Handler for the bill details export; login, query construction and header setup follow
        /// OnExportBillListClick step by step, with other keys for the strings and its own mapping
        /// of values to columns 19 to 25.
        /// </summary>
        void OnExportBillDetailsClick(System.Object e, System.EventArgs o)
        {
        Kingdee.BOS.WebApi.Client.K3CloudApiClient api = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
        var result = api.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
        Newtonsoft.Json.Linq.JObject jr = Newtonsoft.Json.Linq.JObject.Parse(result);//解析返回结果
        // As in the list export, only a code of 1 continues; the key for the code field is a
        // different expression.
        int intCode = jr[Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889501615)].Value<int>();//解析result成对象
        //如果返回是1 登陆成功，否则显示返回错误信息
        if (intCode == 1)
        {
            string order_no = Resources.StringDecoder.urBtFrITOD(586015962 ^ 585930288);
            string cost = Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120490603);
            // The company id and both picker dates are joined into simph in the same order as the
            // list export, with culture-dependent date text.
            string simph = Resources.StringDecoder.urBtFrITOD(672908641 ^ 673156925) + App.Records.SessionState.CompanyId + Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12559703) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12560379) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845766198);
            string remark = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222192848);
            int total = 0;
            int lot = 0;
            int type = 0;
            // The seven properties are added in the same order as the list export; values total,
            // lot and type stay integer zeros.
            Newtonsoft.Json.Linq.JObject jsonObject = new Newtonsoft.Json.Linq.JObject();
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787205719), order_no);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247466168), cost);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535332522), simph);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908100841), remark);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836348511), total);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643160500), lot);
            jsonObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005624494), type);
            // The compact JSON string is the whole query sent to ExecuteBillQuery.
            string P = jsonObject.ToString(Newtonsoft.Json.Formatting.None);
            //调用ExecuteBillQuery查询数据
            List<List<object>> result0 = api.ExecuteBillQuery(P);
            //创建Grid
            resultGrid.Rows = result0.Count + 1;
            // Rows is again the result count plus one for the header row; 26 columns are kept,
            // although column 25 receives nothing in this handler.
            resultGrid.Cols = 26;
            //将data绑定到Grid
            if (result0.Count > 0)
            {
                // Each row again needs at least 24 elements, since ret[23] is read for column 24.
                for (int i = 0; i < result0.Count; i++)
                {
                    var ret = result0[i];
                    resultGrid.Cell(i + 1, 1).Text = (string)ret[0];
                    resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(ret[1]).ToShortDateString();
                    resultGrid.Cell(i + 1, 3).Text = (string)ret[2];
                    resultGrid.Cell(i + 1, 4).Text = (string)ret[3];
                    resultGrid.Cell(i + 1, 5).Text = (string)ret[4];
                    resultGrid.Cell(i + 1, 6).Text = Convert.ToString(ret[5]);
                    resultGrid.Cell(i + 1, 7).Text = (string)ret[6];
                    resultGrid.Cell(i + 1, 8).Text = (string)ret[7];
                    resultGrid.Cell(i + 1, 9).Text = Convert.ToString(ret[8]);
                    resultGrid.Cell(i + 1, 10).Text = ret[9].ToString();
                    resultGrid.Cell(i + 1, 11).Text = ret[10].ToString();
                    resultGrid.Cell(i + 1, 12).Text = ret[11].ToString();
                    // Here ret[12] is cast with (string), so a non-string value at that position
                    // throws InvalidCastException, whereas the list export converts the same index
                    // with Convert.ToString.
                    resultGrid.Cell(i + 1, 13).Text = (string)ret[12];
                    resultGrid.Cell(i + 1, 14).Text = (string)ret[13];
                    resultGrid.Cell(i + 1, 15).Text = ret[14].ToString();
                    resultGrid.Cell(i + 1, 16).Text = (string)ret[15];
                    resultGrid.Cell(i + 1, 17).Text = (string)ret[16];
                    resultGrid.Cell(i + 1, 18).Text = Convert.ToString(ret[17]);
                    // Column 19 takes ret[22] in this handler, so ret[18] to ret[21] move to
                    // columns 20 to 23 and ret[23] to column 24, e.g. ret[22] appears before
                    // ret[18] when reading left to right.
                    resultGrid.Cell(i + 1, 19).Text = Convert.ToString(ret[22]);
                    // ret[18] and ret[19] are cast with (string) here, so they must be strings or
                    // null, unlike the Convert.ToString calls in the list export.
                    resultGrid.Cell(i + 1, 20).Text = (string)ret[18];
                    resultGrid.Cell(i + 1, 21).Text = (string)ret[19];
                    resultGrid.Cell(i + 1, 22).Text = Convert.ToString(ret[20]);
                    resultGrid.Cell(i + 1, 23).Text = Convert.ToString(ret[21]);
                    resultGrid.Cell(i + 1, 24).Text = Convert.ToString(ret[23]);
                }
            }

            
            // Headers are written into row 0 after the data; column 25 gets no header in this
            // handler.
            resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513735268);

            resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007032746);
            resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708810);
            resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411223822);
            resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025640480);
            resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(565976776 ^ 566014458);
            // Columns 6, 9, 10, 11, 12, 19, 23 and 24 get an Integer mask with DecimalLength 6, 2,
            // 0, 6, 2, 0, 4 and 0 respectively, with General alignment; column 24 takes the place
            // column 25 has in the list export.
            resultGrid.Column(6).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(6).DecimalLength = 6;
            resultGrid.Column(6).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014913330);
            resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958330902);
            resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140733197);
            resultGrid.Column(9).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(9).DecimalLength = 2;
            resultGrid.Column(9).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222182202);
            resultGrid.Column(10).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(10).DecimalLength = 0;
            resultGrid.Column(10).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454489786);
            resultGrid.Column(11).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(11).DecimalLength = 6;
            resultGrid.Column(11).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15515085);
            resultGrid.Column(12).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(12).DecimalLength = 2;
            resultGrid.Column(12).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15498311);
            resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952933949);
            resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506976884);
            resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551307135);
            resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516868373);
            resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511282772);
            resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557274308);
            resultGrid.Column(19).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(19).DecimalLength = 0;
            resultGrid.Column(19).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845486994);
            resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65435458);
            resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1507043728);
            resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314950993);
            resultGrid.Column(23).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(23).DecimalLength = 4;
            resultGrid.Column(23).Alignment = FlexCell.AlignmentEnum.General;
            resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33198367);
            resultGrid.Column(24).Mask = FlexCell.MaskEnum.Integer;
            resultGrid.Column(24).DecimalLength = 0;
            resultGrid.Column(24).Alignment = FlexCell.AlignmentEnum.General;
            // Row numbering is turned on just before the export, as in the list export.
            resultGrid.DisplayRowNumber = true;
            // The export file name comes from its own key; the success box is shown only when
            // ExportToExcel returns true.
            if (resultGrid.ExportToExcel(Resources.StringDecoder.urBtFrITOD(1621396171 ^ 2106352727), true, false))
            {
               System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(751647727 ^ 751790401), Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259705426), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }
        else
        {
           // Any login code other than 1 ends here with a fixed warning, and no query is run.
           System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548892899), Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551428671), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
        }
    }
}
